/*
 * Keeps the seven mode buttons of the menu in step with GameManager's current mode. Start wires
 * each button's click to SelectMode, sets started, runs the OnEnable refresh and then selects
 * TouchMode without effects. Each later enable re-initialises every button from its mode data and
 * reselects GameManager.CurrentMode. SelectMode clears all highlights, highlights the matching
 * button, stores the mode as current and raises GameModeChanged.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class GameModeSelector : MonoBehaviour {

	public static GameModeSelector instance;

	public GameModeButton gmb_TouchMode;
	public GameModeButton gmb_GyroMode;
	public GameModeButton gmb_LeftMode;
	public GameModeButton gmb_RightMode;
	public GameModeButton gmb_SwitchMode;
	public GameModeButton gmb_ReverseMode;
	public GameModeButton gmb_HardMode;
	/// <summary>
	/// Unity calls OnEnable before the first Start, before the click listeners exist, so this flag
	/// makes that early call return; Start then calls OnEnable itself.
	/// </summary>
	private bool started=false;

	private void Awake(){
		instance = this;
	}

	void Start () {
		gmb_TouchMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.TouchMode); });
		gmb_GyroMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.Gyromode); });
		gmb_LeftMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.LeftMode); });
		gmb_RightMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.RightMode); });
		gmb_SwitchMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.SwitchMode); });
		gmb_ReverseMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.ReverseMode); });
		gmb_HardMode.GetComponentInChildren<UnityEngine.UI.Button> ().onClick.AddListener(() => { SelectMode(GameManager.HardMode); });

		started = true;
		OnEnable ();
		// This runs after OnEnable has reselected CurrentMode and overrides it, so the first Start
		// always leaves TouchMode selected and stored as current.
		SelectMode (GameManager.TouchMode,false);
	}

	public void OnEnable(){
		if (!started) {
			return;
		}

		gmb_TouchMode.Init (GameManager.TouchMode);
		gmb_GyroMode.Init (GameManager.Gyromode);
		gmb_LeftMode.Init (GameManager.LeftMode);
		gmb_RightMode.Init (GameManager.RightMode);
		gmb_SwitchMode.Init (GameManager.SwitchMode);
		gmb_ReverseMode.Init (GameManager.ReverseMode);
		gmb_HardMode.Init (GameManager.HardMode);
		SelectMode (GameManager.CurrentMode, false);
	}

	/// <summary>
	/// setSelected(false) plays no tween or sound here, because effects only run when the value is
	/// true.
	/// </summary>
	private void unselectAll(){
		gmb_TouchMode.setSelected (false);
		gmb_GyroMode.setSelected (false);
		gmb_LeftMode.setSelected (false);
		gmb_RightMode.setSelected (false);
		gmb_SwitchMode.setSelected (false);
		gmb_ReverseMode.setSelected (false);
		gmb_HardMode.setSelected (false);
	}

	private void SelectMode(GameManager.GameMode gameMode, bool playFX = true){
		unselectAll ();

		// If the mode matches none of the seven, the touch button is highlighted, yet CurrentMode
		// is still set to the mode passed in. Matching uses ==, so GameMode's equality decides the
		// result.
		GameModeButton gmb = gmb_TouchMode;

		if (gameMode == GameManager.TouchMode) {
			gmb = gmb_TouchMode;
		} else if (gameMode == GameManager.Gyromode) {
			gmb = gmb_GyroMode;
		} else if (gameMode == GameManager.LeftMode) {
			gmb = gmb_LeftMode;
		} else if (gameMode == GameManager.RightMode) {
			gmb = gmb_RightMode;
		} else if (gameMode == GameManager.SwitchMode) {
			gmb = gmb_SwitchMode;
		} else if (gameMode == GameManager.ReverseMode) {
			gmb = gmb_ReverseMode;
		} else if (gameMode == GameManager.HardMode) {
			gmb = gmb_HardMode;
		}

		gmb.setSelected (true, playFX);

		GameManager.CurrentMode = gameMode;
		EventsManager.TriggerEvent (EventsManager.Events.GameModeChanged);
	}
}
