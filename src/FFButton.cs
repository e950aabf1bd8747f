/*
 * Sets GameManager.FFButtonPressed while the pointer is held on this button. It clears the flag
 * again when the button is enabled or disabled.
 */
using UnityEngine;
using VelnoLia.TunnelRush;


public class FFButton : MonoBehaviour
{
    void OnEnable()
    {
        GameManager.instance.FFButtonPressed = false;
    }
    void OnDisable()
    {
        GameManager.instance.FFButtonPressed = false;
    }
    public void PointerDown()
    {
        GameManager.instance.FFButtonPressed = true;
    }
    public void PointerUp()
    {
        GameManager.instance.FFButtonPressed = false;
    }
}
