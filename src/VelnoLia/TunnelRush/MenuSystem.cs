using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Holds the menu screens and the HUD that sit under it, and shows one screen at a time.
    /// </summary>
    public class MenuSystem : MonoBehaviour
    {
        MenuScreen[] screens;

        public HUD HUD { get; private set; }

        void Awake()
        {
            // Inactive screens count too: they are switched on when shown.
            screens = GetComponentsInChildren<MenuScreen>(true);
            HUD = GetComponentInChildren<HUD>(true);
        }

        public MenuScreen GetScreen(string screenName)
        {
            foreach (MenuScreen screen in screens)
            {
                if (screen.name == screenName)
                    return screen;
            }
            Debug.LogWarning("MenuSystem: no screen named " + screenName);
            return null;
        }

        /// <summary>
        /// Hides every other screen that is up and shows this one.
        /// </summary>
        public void ShowScreen(MenuScreen screen, float fadeTime)
        {
            foreach (MenuScreen other in screens)
            {
                if (other != screen && other.gameObject.activeSelf)
                    other.Hide(fadeTime);
            }
            screen.Show(fadeTime);
        }

        public void ExitAll(float fadeTime)
        {
            foreach (MenuScreen screen in screens)
            {
                if (screen.gameObject.activeSelf)
                    screen.Hide(fadeTime);
            }
        }
    }
}
