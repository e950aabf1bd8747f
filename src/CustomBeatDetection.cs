/*
 * Turns BeatDetection callbacks into visuals. An energy event sets the bloom intensity to
 * maxBloom, and Update then lowers it by lowerBloomPerSeconds within the minBloom–maxBloom range
 * that BloomManager.ApplyConfig sets. Kick and snare events swap the global emission colour and
 * the directional light colour, with a 0.15 s lockout. Update also cycles the global diffuse
 * colour along colorGrad.
 */
using System.Collections;
using System.Collections.Generic;
using AmplifyBloom;
using UnityEngine;

public class CustomBeatDetection : MonoBehaviour
{
    #region INSPECTOR VARIABLES

    [HideInInspector]public float maxBloom = 2.5f;
    [HideInInspector] public float minBloom = 0.5f;
    public float lowerBloomPerSeconds=4f;
    public Color[] colors;
    private bool cr_diffuse;
    private bool cr_emission;
    [SerializeField]
    private AmplifyBloomEffect bloom;
    public Gradient colorGrad;
    public Color diffuseColor;
    [SerializeField]
    private Light directionalLight;
    private int material_DiffuseColor;
    private int material_EmissionColor;
    #endregion

    void Awake()
    {
       
        material_DiffuseColor = Shader.PropertyToID("_DiffuseColor");
        material_EmissionColor=Shader.PropertyToID("_EmissionColor");
    }
    // Use this for initialization
    void Start()
    {
        // Assigned rather than added, so this replaces any handler set earlier; it needs
        // BeatDetection on the same GameObject.
        GetComponent<BeatDetection>().CallBackFunction = MyCallbackEventHandler;
        changeEmissionColor();

    }

    public void MyCallbackEventHandler(BeatDetection.EventInfo eventInfo)
    {
        switch (eventInfo.messageInfo)
        {
            case BeatDetection.EventType.Energy:
                raiseBloomIntensity();
                break;
            case BeatDetection.EventType.HitHat:
                break;
            case BeatDetection.EventType.Kick:
               changeEmissionColor();
                break;
            case BeatDetection.EventType.Snare:
                changeEmissionColor();
                break;
        }
    }

    void Update()
    {
        // Decay example: at 4 per second, High's 4.8 falls to its 2.8 floor in 0.5 s.
        bloom.OverallIntensity -= lowerBloomPerSeconds * Time.deltaTime;
        bloom.OverallIntensity = Mathf.Clamp(bloom.OverallIntensity, minBloom, maxBloom);
        // The gradient position repeats every 10 seconds.
        diffuseColor = colorGrad.Evaluate((Time.time*0.1f) % 1);
        Shader.SetGlobalColor(material_DiffuseColor, diffuseColor);
    }

    [ContextMenu("Change emission")]
    void changeEmissionColor()
    {
        if (!cr_emission)
            StartCoroutine(cr_changeEmissionColor());

    }
    IEnumerator cr_changeEmissionColor()
    {
        cr_emission = true;
        // Integer Range excludes the maximum, so slot 0, which holds the current colour, is never
        // picked; the swap then puts the new colour there. This needs at least two colours.
        int newColorID = Random.Range(1, colors.Length);
        var newColor = colors[newColorID];
        Shader.SetGlobalColor(material_EmissionColor, newColor);
        directionalLight.color = newColor;

        var tmp = colors[0];
        colors[0] = newColor;
        colors[newColorID] = tmp;
        yield return new WaitForSeconds(0.15f);
        cr_emission = false;

    }

    [ContextMenu("RaiseBloomIntensity")]
    void raiseBloomIntensity()
    {
        bloom.OverallIntensity = maxBloom;
    }
}
