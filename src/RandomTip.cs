/*
 * Puts one tip, picked at random from the serialized list, into this object's Text when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomTip : MonoBehaviour {
    [SerializeField] string[] tips;

	// Use this for initialization
	void Start () {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        string tip = tips[Random.Range(0,tips.Length)];
        this.GetComponent<Text>().text = tip;
	}
}
