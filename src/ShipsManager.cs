/*
 * Runs the ship picker: slides ships in and out, tracks which are unlocked and which is selected,
 * and unlocks the shown ship after payment. Start reads "SelectedShipId" and the comma-separated
 * "UnlockedShips" from PlayerPrefs and shows the selected ship. nextShip and previousShip wrap
 * around the array and go through displayShip, which runs the two slide coroutines and shows one
 * payment button for a locked ship. The OnPaid events of the payment buttons lead to
 * unlockDisplayedShip, which saves the list again.
 */
using System.Collections.Generic;
using UnityEngine;
using VelnoLia.TunnelRush;
using System;
using UnityEngine.Analytics;

public class ShipsManager : MonoBehaviour
{

    public static ShipsManager instance;

    [SerializeField] GoldGemPaymentButton paymentButton;
    [SerializeField] PaymentButtonFacebookLike paymentButtonFacebook;
    [SerializeField] Ship[] ships;

    /// <summary>
    /// Both positions are indices into ships, not UniqueIds.
    /// </summary>
    int selectedShipPosition;
    int displayedShipPos;

    /// <summary>
    /// Holds UniqueIds, not array positions.
    /// </summary>
    List<int> unlockedShips;

    Vector3 hiddenPos = new Vector3(0, -2, 0);
    Vector3 DisplayedPos = Vector3.zero;

    Coroutine CR_displayShip;
    Coroutine CR_hideShip;

    /// <summary>
    /// Index of the ship whose hide coroutine is running, so a new display can stop that coroutine
    /// and deactivate the ship at once.
    /// </summary>
    int currentlyHidding;

    void Awake()
    {
        instance = this;
        paymentButton.OnPaid += unlockDisplayedShip;
        paymentButtonFacebook.OnPaid += PaidFacebookShip;
        foreach(Ship s in ships)
        {
            // Every ship starts inactive; DisplayShipCR activates only the one being shown.
            s.gameObject.SetActive(false);
        }
        
    }

    void Start()
    {
        //selected ship position
        int selectedShipId = PlayerPrefs.GetInt("SelectedShipId", 1);
        // If no ship has the saved id, selectedShipPosition stays 0 and the first ship is shown.
        for(int i = 0; i < ships.Length;i++)
        {
            if(ships[i].UniqueId == selectedShipId)
            {
                selectedShipPosition = i;
            }
        }

        //unlocked ships
        string[] unlockedShipsString = PlayerPrefs.GetString("UnlockedShips", "1").Split(',');
        // Each comma-separated entry is parsed as an int; a missing key gives "1", so only ship 1
        // is unlocked.
        unlockedShips = new List<int>(Array.ConvertAll(unlockedShipsString, int.Parse));

        //display the ship
        displaySelectedShip();

        //achievement
        AchievementsManager.ReportShipUnlocked();
    }

    public void nextShip()
    {
        // Example: with 4 ships, position 3 wraps to (3 + 1) % 4 = 0.
        int newShipPos = (displayedShipPos + 1) % ships.Length;
        displayShip(newShipPos);
    }

    public void previousShip()
    {
        // C# % keeps the sign, so from position 0 with 4 ships this gives -1, and the next line
        // turns it into 3.
        int newShipPos = (displayedShipPos - 1) % ships.Length;
        newShipPos = newShipPos < 0 ? newShipPos + ships.Length : newShipPos;
        displayShip(newShipPos);
    }

    void displayShip(int newShipPos)
    {
        // A hide still in progress is cut short and its ship is turned off at once, so it does not
        // stay half-hidden.
        if(CR_hideShip != null)
        {
            StopCoroutine(CR_hideShip);
            ships[currentlyHidding].gameObject.SetActive(false);
        }
        if(CR_displayShip != null)
            StopCoroutine(CR_displayShip);

        // Showing the ship already on display, as on the first call from Start, starts no hide
        // coroutine.
        if(displayedShipPos != newShipPos)
        {
            CR_hideShip = StartCoroutine(HideShipCR(displayedShipPos));     
        }

        CR_displayShip = StartCoroutine(DisplayShipCR(newShipPos));

        // The old position is recorded as hiding before displayedShipPos is overwritten.
        currentlyHidding = displayedShipPos;
        displayedShipPos = newShipPos;

        // Both buttons are turned off first, then at most one is turned back on below.
        paymentButton.gameObject.SetActive(false);
        paymentButtonFacebook.gameObject.SetActive(false);

        // Only an unlocked ship becomes the selection and is saved; a locked one is only shown.
        bool isLocked = !(unlockedShips.Contains(ships[newShipPos].UniqueId));
        if (!isLocked)
        {
            selectedShipPosition = newShipPos;
            PlayerPrefsManager.SetInt("SelectedShipId", ships[newShipPos].UniqueId);            
        }
        else if(ships[newShipPos].isFacebookUnlock)
        {
            paymentButtonFacebook.PageId = ships[newShipPos].FacebookPageId;
            paymentButtonFacebook.gameObject.SetActive(true);
        }
        else
        {
            paymentButton.PriceGems = ships[newShipPos].priceGems;
            paymentButton.PriceGold = ships[newShipPos].priceGold;
            paymentButton.gameObject.SetActive(true);
        }

        // A locked ship is shown with lockedMat, an unlocked one with its own material.
        ships[newShipPos].DisplayShip(isLocked);
    }

    public void displaySelectedShip()
    {
        displayShip(selectedShipPosition);
    }

    /// <summary>
    /// Unlocks only when the shown ship is a Facebook-unlock ship, so an OnPaid from
    /// paymentButtonFacebook cannot unlock a ship priced in gold or gems.
    /// </summary>
    void PaidFacebookShip()
    {
        //security check
        if (ships[displayedShipPos].isFacebookUnlock)
            unlockDisplayedShip();
    }

    public void unlockDisplayedShip()
    {

        //security check
        if (unlockedShips.Contains(ships[displayedShipPos].UniqueId))
            return;

        // Adding the id first means the displaySelectedShip call below finds the ship unlocked and
        // saves it as SelectedShipId.
        unlockedShips.Add(ships[displayedShipPos].UniqueId);
        selectedShipPosition = displayedShipPos;
        displaySelectedShip();

        GameManager.FlashScreen(0.5f);
       

        // Saved comma-joined, e.g. ids 1 and 3 become "1,3", the format Start splits and parses.
        PlayerPrefsManager.SetString("UnlockedShips", String.Join(",", Array.ConvertAll(unlockedShips.ToArray(), x => x.ToString())));
        AchievementsManager.ReportShipUnlocked();

        //analytics
        Analytics.CustomEvent("ShipUnlocked", new Dictionary<string, object>
                {
                    { "ShipId", ships[displayedShipPos].UniqueId }                    
                }
        );

    }

    System.Collections.IEnumerator DisplayShipCR(int shipPos)
    {
        Ship theShip = ships[shipPos];
        theShip.transform.localPosition = hiddenPos;
        ships[shipPos].gameObject.SetActive(true);
        // Each frame covers 20% of the remaining distance; e.g. starting at y = -2, one frame
        // brings it to -1.6, and the loop stops within 0.01 of the shown position.
        while(Vector3.Distance(theShip.transform.localPosition, DisplayedPos) > 0.01f)
        {            
            theShip.transform.localPosition = Vector3.Lerp(theShip.transform.localPosition, DisplayedPos, 0.2f);
            yield return new WaitForEndOfFrame();
        }
    }

    System.Collections.IEnumerator HideShipCR(int shipPos)
    {
        Ship theShip = ships[shipPos];
        while (Vector3.Distance(theShip.transform.localPosition, hiddenPos) > 0.01f)
        {           
            // A factor of 0.1 moves 10% per frame, so hiding is slower than showing.
            theShip.transform.localPosition = Vector3.Lerp(theShip.transform.localPosition, hiddenPos, 0.1f);
            yield return new WaitForEndOfFrame();
        }
        ships[shipPos].gameObject.SetActive(false);
        yield return null;
    }
}
