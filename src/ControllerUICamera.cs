/*
 * Singleton that takes the Camera component from its own object in Awake, so Camera is null until
 * Awake has run.
 */
using EatMe.Scripts.Util;
using UnityEngine;

public class ControllerUICamera : MonoSingleton<ControllerUICamera>
{
    [HideInInspector]
    public Camera Camera;

    protected override void Awake()
    {
        base.Awake();

        Camera = GetComponent<Camera>();
    }
}
