/*
 * A collectable spacegem sprite that turns toward the main camera around its own up axis. Apply
 * adds one spacegem, plays a sound and destroys the object.
 */
using VelnoLia.TunnelRush;
using UnityEngine;

public class SpacegemSprite : Interactable
{

    Transform cameraToLookAt;

    void Awake()
    {
        cameraToLookAt = Camera.main.transform;        
    }

    private void Update()
    {
        // Subtracting the part of the camera offset that lies along up leaves the camera's point
        // in the plane through the object, so LookAt turns the sprite only around up.
        float amountToFaceForward = Vector3.Dot(transform.up, cameraToLookAt.position - transform.position);
        Vector3 pos = cameraToLookAt.position - transform.up * amountToFaceForward;
        transform.LookAt(pos, transform.up);
    }

    protected override void Apply()
    {
        CurrencyManager.addSpacegems(1);
        SoundManager.PlaySfx("Collectable");
        Destroy(gameObject);
    }
}
