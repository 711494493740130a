/*
 * Seaweed behaviour modes: dangerous or harmless.
 */
using UnityEngine;
using EatMe.Skills;

namespace EatMe.SeaWeed
{
    public enum SeaWeedMode
    {
        Danger,
        Harmless,
    }
}
