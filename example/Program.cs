// The start of the game: the part the Unity player plays, and no more. It creates the root
// objects that the game's first scene holds (and the objects of the game scene that GameLoader
// adds to it), then runs the engine stand-in's frame loop until Application.Quit or --seconds N.
using System;
using System.Globalization;
using BranoVex.Auth;
using EatMe.Auth;
using EatMe.InAppPurchase;
using EatMe.UI.Loading;
using UnityEngine;
using UnityStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        var seconds = double.PositiveInfinity;
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seconds" && i + 1 < args.Length)
            {
                seconds = double.Parse(args[++i], CultureInfo.InvariantCulture);
            }
        }
        Engine.LoadScene(CreateScene);
        Engine.Run(seconds);
        return 0;
    }

    /// <summary>The first scene's root objects; Engine.LoadScene runs their Awake calls once all exist.</summary>
    public static void CreateScene()
    {
        var canvas = new GameObject("Canvas", typeof(Canvas)) { tag = "Canvas" };
        var ui = new GameObject("DefaultInterface") { tag = "DefaultInterface" };
        ui.transform.SetParent(canvas.transform, false);
        new GameObject("LoadingView", typeof(LoadingView)).transform.SetParent(canvas.transform, false);
        new GameObject("WebSocketWrapper", typeof(WebSocketWrapper));
        new GameObject("EatMeIAPService", typeof(EatMeIAPService));
        new GameObject("EatMeGameLauncher", typeof(EatMeGameLauncher));
        new GameObject("GameLoader", typeof(GameLoader));
        new GameObject("EatMeAuthService", typeof(EatMeAuthService));
    }
}
