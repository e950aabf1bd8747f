/*
 * A ship model that swaps its renderer between a locked material and its own. Awake caches the
 * first child Renderer and its starting material, and DisplayShip puts back either lockedMat or
 * that cached material.
 */
using UnityEngine;

public class Ship : MonoBehaviour {


    public int UniqueId;

    [SerializeField] Material lockedMat;

    public int priceGems;
    public int priceGold;

    public bool isFacebookUnlock;
    public string FacebookPageId;

    Material defaultMat;
    Renderer myRend;


    void Awake()
    {
        myRend = GetComponentInChildren<Renderer>();
        defaultMat = myRend.material;
    }

    public void DisplayShip(bool isLocked)
    {
        // Setting sharedMaterial to the cached default brings back the look a locked display
        // replaced.
        myRend.sharedMaterial = isLocked ? lockedMat : defaultMat;
    }
}
