// The start of the game: the part the Unity player plays, and no more. It creates the root
// objects that the game's first scene holds (and the objects of the game scene that GameLoader
// adds to it), then runs the engine stand-in's frame loop until Application.Quit or --seconds N.
using System;
using System.Globalization;
using BranoVex.Auth;
using Com.LuisPedroFonseca.ProCamera2D;
using EatMe.Auth;
using EatMe.CameraSystem;
using EatMe.Character;
using EatMe.InAppPurchase;
using EatMe.PingPong;
using EatMe.Scripts.Util;
using EatMe.UI.Loading;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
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
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("AudioService")).name = "AudioService";
        new GameObject("WebSocketWrapper", typeof(WebSocketWrapper));
        new GameObject("EatMeIAPService", typeof(EatMeIAPService));
        new GameObject("TapjoyPlacement", typeof(Assets.EatMe.Scripts.Tapjoy.TapjoyPlacement));
        new GameObject("EatMeGameLauncher", typeof(EatMeGameLauncher));
        new GameObject("GameLoader", typeof(GameLoader));
        new GameObject("EatMeAuthService", typeof(EatMeAuthService));
        new GameObject("PingPongService", typeof(PingPongService));
        new GameObject("ParticleCamera", typeof(Camera), typeof(ControllerParticleCamera));

        // The game scene: the world camera and the match's services that listen for the world's
        // packets from the start.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(ProCamera2D), typeof(BloomOptimized),
            typeof(VignetteAndChromaticAberration), typeof(ControllerCamera)) { tag = "MainCamera" }.GetComponent<ControllerCamera>();
        // The scene leaves the followed character unassigned.
        UnityEngine.Object.DestroyImmediate(camera.followingCharacter.gameObject);
        camera.followingCharacter = null;
        new GameObject("WorldService", typeof(WorldService));
        new GameObject("CharacterManager", typeof(CharacterManager));
        new GameObject("TimerMode", typeof(TimerMode));
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("FoodSpawner")).name = "FoodSpawner";
    }
}
