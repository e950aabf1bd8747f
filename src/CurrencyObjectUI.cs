/*
 * Flies a pooled currency icon from a jittered spot below the canvas centre to the canvas position
 * of a target RectTransform. It then raises the gem or gold arrival event and hands itself back to
 * PoolsManager. Update stays idle until Init sets isInit.
 */
using UnityEngine;
using VelnoLia.TunnelRush;

public class CurrencyObjectUI : MonoBehaviour {

    [SerializeField]
    private types type;
    enum types { SpacegemUI, GoldUI }
    private UnityEngine.Vector3 spawnPosition;
    private UnityEngine.Vector3 target;
    private float speed;
    private bool isInit;
    private float journey;
    private RectTransform myRectTransform;
    private RectTransform canvasRect;
    private float travelTime = 0.6f;

    void Awake()
    {
        myRectTransform = GetComponent<RectTransform>();
        canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }
    public void Init(RectTransform _target)
    {
        float rangeX = 30; float rangeY = 20;
         
        // Starts one third of the canvas height below centre, then jitters by up to ±45
        // horizontally and ±30 vertically.
        myRectTransform.localPosition=new Vector3(0,- canvasRect.rect.height/3,0);
        myRectTransform.localPosition += new Vector3(Random.Range(-rangeX*1.5f, rangeX*1.5f), Random.Range(-rangeY*1.5f, rangeY*1.5f), 0);
        spawnPosition = myRectTransform.localPosition;
        target = getTargetScreenPos(_target);
        isInit = true;
        journey = 0f;

        speed = Random.Range(0.7f, 1.3f);
    }
    private Vector3 getTargetScreenPos(RectTransform targetRect)
    {
        Vector2 viewportPosition = GameManager.instance.UICamera.WorldToViewportPoint(targetRect.transform.position);
        // Viewport 0..1 becomes canvas-local coordinates around the centre: viewport x 0.75 on an
        // 800-wide canvas gives 0.75*800 - 400 = 200.
        Vector2 worldObject_ScreenPosition = new Vector2(
        ((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x*0.5f)),
        ((viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));

        return worldObject_ScreenPosition;

    }
    void Update()
    {
        if (!isInit)
            return;


        myRectTransform.localPosition = Vector3.Lerp(spawnPosition, target,journey);
        // The flight lasts travelTime/speed, about 0.46–0.86 s. Lerp clamps journey above 1, so
        // the icon rests on the target.
        journey += Time.deltaTime*(1/ travelTime)*speed;
        if(Vector3.Distance(myRectTransform.localPosition, target)<5)
        {
            if (type == types.SpacegemUI)
                EventsManager.TriggerEvent(EventsManager.Events.SpacegemArrived);
            else if (type == types.GoldUI)
                EventsManager.TriggerEvent(EventsManager.Events.GoldArrived);
            isInit = false;
            PoolsManager.instance.DeSpawn(gameObject);
        }
        
    }
              
}
