/*
 * Fills the start menu's mode panel from GameManager.CurrentMode each time the menu is enabled,
 * using child objects looked up once in Awake.
 */
using UnityEngine;
using VelnoLia.TunnelRush;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour {

    private Text ModeName;
    private Image Image;
    private Text Record;
    private Text Desc;

    void Awake()
    {
        ModeName = transform.Find("ModeName").GetComponent<Text>();
        Image = transform.Find("Image_GameMode").GetComponent<Image>();
        Record = transform.Find("Record").GetComponent<Text>();
        Desc = transform.Find("Desc").GetComponent<Text>();
    }

    void OnEnable()
    {
        Debug.Log("StartMenu enabled");
        // Until a mode is set, the labels keep their previous contents. The record shows one
        // decimal place, so 1234.56 reads as 1234.6m.
        if (GameManager.CurrentMode == null) { return; }
        ModeName.text = GameManager.CurrentMode.modeName;
        Image.sprite = GameManager.CurrentMode.image;
        Record.text = string.Format("Personal best: <color=#3EFF00FF>{0:0.0}m</color>", GameManager.CurrentMode.RecordDistance);
        Desc.text = GameManager.CurrentMode.description;
    }
}
