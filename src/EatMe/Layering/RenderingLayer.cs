/*
 * Rendering layers by number; only Character, at 0, is defined.
 */
using UnityEngine;

namespace EatMe.Layering
{
    public enum RenderingLayer
    {
        Character = 0,
    }
}
