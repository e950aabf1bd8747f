/*
 * Reports whether the device counts as an Android TV; the answer is always false.
 */
using UnityEngine;

public class Toolbox : MonoBehaviour {

    public static bool isAndroidTV()
    {
        return false;
    }
}
