/*
 * Player movement control schemes: joystick or tap.
 */
using UnityEngine;

namespace EatMe.Movement
{
    public enum MovementType
    {
        JOYSTICK,
        TAP,
    }
}
