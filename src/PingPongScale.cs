/*
 * Pulses the object's uniform scale between minScale and maxScale; at speed 1, one second goes
 * from min to max.
 */
using UnityEngine;

public class PingPongScale : MonoBehaviour
{
    public float minScale = 1f;
    public float maxScale = 1.2f;
    public float speed = 1f;

    // Update is called once per frame
    void Update ()
    {
        float scale = Mathf.PingPong(Time.time * speed, 1) * (maxScale - minScale) + minScale;

        transform.localScale = Vector3.one * scale;
	}
}
