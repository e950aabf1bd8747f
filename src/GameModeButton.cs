/*
 * Shows one game mode as a menu button. Awake caches the button's default sprite and finds its
 * child objects by name. Init fills those children from a GameMode: it shows either the locked
 * view or the record view, sets the description text and shows the "unlocked" badge. setSelected
 * then switches the highlight. Init must run after Awake and before setSelected, because
 * setSelected reads the recordDistance and isLocked values that Init stores. Each time Init runs
 * on a mode that needs some distance to unlock, is now open and has no record yet, it raises
 * GameModeUnlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;
using VelnoLia.TunnelRush;

public class GameModeButton : MonoBehaviour {

	[SerializeField]
	private Sprite selectedSprite;
	private Sprite defaultSprite;

	private Color selectedColor = Color.cyan;
	private Color unselectedColor = Color.white;

	private Tween tween;

	[SerializeField]
	private int unlockRequiredDistance;
	private bool isLocked;
	private float recordDistance;

	private Transform ModeName;
	private Transform Image;
	private Transform Record;
	private Transform Desc;
	private Transform Unlocked;
	private Transform Lock;
	private Transform LockText;

	private void Awake(){
		defaultSprite = GetComponent<Image> ().sprite;

		ModeName = transform.Find ("ModeName");
		Image = transform.Find ("Image");
		Record = transform.Find ("Record");
		Desc = transform.Find ("Desc");
		Unlocked = transform.Find ("Unlocked");
		Lock = transform.Find ("Lock");
		LockText = transform.Find ("LockText");
	}

	public void Init(GameManager.GameMode gameMode){
		recordDistance = gameMode.RecordDistance;

		// The remaining distance is truncated toward zero, so 0.7 m left becomes 0 and the mode
		// counts as unlocked.
		int remainingDistance = (int)gameMode.unlockDistanceRemaining;
		isLocked = (remainingDistance > 0);

		// Only modes with a nonzero unlock requirement qualify as newly unlocked; a record of 0
		// means the mode has not been played since it opened.
		if (gameMode.RecordDistance == 0 && !isLocked && unlockRequiredDistance>0) {
			EventsManager.TriggerEvent (EventsManager.Events.GameModeUnlocked);
		}

		GetComponent<Button> ().interactable = !isLocked;
		ModeName.gameObject.SetActive (!isLocked);
		Image.gameObject.SetActive (!isLocked);
		Record.gameObject.SetActive (!isLocked);
		Desc.GetComponent<Text> ().text = gameMode.description;
		// The description stays hidden until setSelected(true) shows it.
		Desc.gameObject.SetActive (false);
		Unlocked.gameObject.SetActive (gameMode.RecordDistance == 0 && !isLocked && unlockRequiredDistance>0);
		Lock.gameObject.SetActive (isLocked);
		LockText.gameObject.SetActive (isLocked);

		if (isLocked) {
			// The invariant format is cloned so that its group separator can be changed to a
			// space; with "#,#", 12500 remaining prints as "12 500".
			System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
			nfi.NumberGroupSeparator = " ";
			LockText.GetComponent<Text> ().text = string.Format ("Unlocks in <color=#3EFF00FF>{0}</color> meters", remainingDistance.ToString("#,#", nfi));
		} else {
			Record.GetComponent<Text> ().text = string.Format ("Record: <color=#3EFF00FF>{0:0.0}m</color>", gameMode.RecordDistance);
		}
	}

	public void setSelected(bool value, bool playFX=true){
		GetComponent<Image> ().color = (value) ? selectedColor : unselectedColor;
		GetComponent<Image> ().sprite = (value) ? selectedSprite : defaultSprite;
		Desc.gameObject.SetActive (value);
		// The badge hides while the button is selected and comes back on deselect if the mode
		// still counts as newly unlocked.
		Unlocked.gameObject.SetActive (recordDistance == 0 && !isLocked && unlockRequiredDistance>0 && !value);

		if (value && playFX) {
			// A new scale kick starts only when no earlier tween is still running, so fast
			// repeated clicks do not stack tweens on localScale.
			if (tween == null || tween.IsComplete) {
				RectTransform buttonRect = GetComponent<RectTransform> ();

				tween = SimpleTweener.AddTween<Vector3> (
					() => { return buttonRect.localScale; },
					(x) => { buttonRect.localScale = x; },
					0.9f * Vector3.one, 0.2f)
				.Ease (Easing.EaseKick);
			}

			// The sound plays on every selection with effects on, even when the tween is skipped.
			SoundManager.PlaySfx ("Button");
		}
	}
}
