/*
 * A spawn point that hides its first child on wake, registers with ItemSpawnerManager on Start
 * and, when asked, creates a prefab at its own position and rotation as its child.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class ItemSpawner : MonoBehaviour {

	private void Awake(){
		// The spawner needs at least one child; only the first one is hidden.
		transform.GetChild (0).gameObject.SetActive (false);
	}

	private void Start () {
		ItemSpawnerManager.instance.ReportSpawner (this);
	}

	public void Spawn(GameObject prefab){
		GameObject itemSpawned = Instantiate (prefab, this.transform.position, this.transform.rotation);
		itemSpawned.transform.SetParent (this.transform);
	}
}
