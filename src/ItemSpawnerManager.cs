/*
 * Uses one random roll per reporting ItemSpawner to decide which item, if any, it spawns, and
 * spawns nothing unless the game state is Playing.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class ItemSpawnerManager : MonoBehaviour {

	public static ItemSpawnerManager instance;

	[SerializeField]
	private GameObject PREFAB_spacegem;
	[SerializeField]
	private GameObject PREFAB_gold;
	[SerializeField]
	private GameObject PREFAB_goldBag;

	private void Awake(){
		instance = this;
	}

	public void ReportSpawner(ItemSpawner _spawner){
		if (GameManager.CurrentState != GameManager.GameState.Playing) {
			return;
		}

		// The bands add up from zero: below 0.015 a spacegem, below 0.115 a gold bag, below 0.515
		// gold. For example, a roll of 0.3 gives gold, and the top 48.5% of rolls spawns nothing.
		float value = Random.value;

		float spaceGemChance = 0.015f;
		float goldBagChance = 0.1f;
		float goldChance = 0.4f;

		if (value < spaceGemChance) {
			_spawner.Spawn (PREFAB_spacegem);
		} else if (value < spaceGemChance + goldBagChance) {
			_spawner.Spawn (PREFAB_goldBag);
		} else if (value < spaceGemChance + goldBagChance + goldChance) {
			_spawner.Spawn (PREFAB_gold);
		}
	}

}
