// The start: the host's part and no more. Registers the two scenes and the "Interactable" layer,
// loads the splash scene and runs the typed commands read from standard input (shared/design.md).
using System;
using UnityEngine;
using VelnoLia.TunnelRush;

public static class Program
{
    public static void Register()
    {
        Host.RegisterLayer("Interactable");
        Host.RegisterScene(SplashScene.Name, SplashScene.Build);
        Host.RegisterScene(GameScene.Name, GameScene.Build);
    }

    public static void Main()
    {
        Register();
        Host.LoadScene(SplashScene.Name);
        Host.Run(Console.In);
    }
}
