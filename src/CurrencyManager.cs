/*
 * Keeps two balances, Spacegems and Gold, in PlayerPrefs, reading 20 and 250 when no value is
 * stored. It raises the matching changed event after every add and every successful remove.
 */
using UnityEngine;

public static class CurrencyManager {

    const int defaultSpacegems = 20;
    const int defaultGold = 250;

    public static void addSpacegems(int qte)
    {
        PlayerPrefsManager.AddInt("Spacegems", qte,0,int.MaxValue,defaultSpacegems);
        EventsManager.TriggerEvent(EventsManager.Events.SpacegemsQteChanged);
    }
    public static bool  removeSpavegems(int qte)
    {
        // A remove that exceeds the balance is refused before any write: with 20 gems, removing 30
        // returns false and fires no event.
        if (getSpacegems() < qte)
            return false;

        PlayerPrefsManager.AddInt("Spacegems", -qte, 0, int.MaxValue, defaultSpacegems);
        EventsManager.TriggerEvent(EventsManager.Events.SpacegemsQteChanged);
        return true;
    }
    public static int getSpacegems()
    {
        return PlayerPrefs.GetInt("Spacegems",defaultSpacegems);
    }

    public static void addGold(int qte)
    {
        PlayerPrefsManager.AddInt("Gold", qte, 0, int.MaxValue, defaultGold);
        EventsManager.TriggerEvent(EventsManager.Events.GoldQteChanged);

    }
    public static bool removeGold(int qte)
    {
        if (getGold() < qte)
            return false;
        PlayerPrefsManager.AddInt("Gold", -qte, 0, int.MaxValue, defaultGold);
        EventsManager.TriggerEvent(EventsManager.Events.GoldQteChanged);
        return true;
    }
    public static int getGold()
    {
        return PlayerPrefs.GetInt("Gold", defaultGold);
    }
}
