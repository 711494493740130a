/*
 * Keeps a singleton handle on the particle camera's transform and switches the whole object on
 * only in the LOBBY and TABLE game states.
 */
using BranoVex.Util;
using UnityEngine;
using Calleza.Enums;
using EatMe.Scripts.Util;

public class ControllerParticleCamera : MonoSingleton<ControllerParticleCamera>
{
    public Transform CameraTransform;

    protected override void Awake()
    {
        base.Awake();
        CameraTransform = transform;
    }

    private void Start()
    {
        // The handler stays subscribed while the object is inactive, because OnDestroy does not
        // run on deactivation, so a later LOBBY or TABLE update can switch it back on.
        Singleton<EatMe.GameState.GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
    }

    private void OnDestroy()
    {
        Singleton<EatMe.GameState.GameStateService>.Instance.OnGameStateUpdated -= OnGameStateUpdated;
    }

    void OnGameStateUpdated(GameState state)
    {
        gameObject.SetActive(state == GameState.LOBBY || state == GameState.TABLE);
    }
}
