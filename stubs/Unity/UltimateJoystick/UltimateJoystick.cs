// Stand-in for the Ultimate Joystick asset (headless stand-in): the joystick's state as plain
// fields (anchor side, touch-based positioning, pointer held, stick position), reset and the
// pointer-up event; no touch input of its own.
using System;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    public enum Anchor
    {
        LEFT,
        RIGHT
    }

    /// <summary>The screen side the joystick sits on.</summary>
    public Anchor anchor = Anchor.LEFT;

    /// <summary>When true the joystick appears where the finger lands.</summary>
    public bool touchBasedPositioning = true;

    /// <summary>True while a pointer holds the joystick.</summary>
    public bool isPointerDown;

    /// <summary>Raised when the holding pointer is released.</summary>
    public event Action OnPointerUpEvent;

    private Vector2 joystickPosition = Vector2.zero;

    /// <summary>The stick's offset from its centre, each axis in -1..1.</summary>
    public Vector2 JoystickPosition
    {
        get { return joystickPosition; }
    }

    /// <summary>Puts the stick back at its centre with no pointer holding it.</summary>
    public void ResetPosition()
    {
        joystickPosition = Vector2.zero;
        isPointerDown = false;
    }
}
