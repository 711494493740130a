/*
 * Marked Obsolete; its values are implicit, with COMMON 0, RARE 1 and EPIC 2.
 */
using System;

namespace Calleza.Enums
{
    [Obsolete()]
    public enum FishRarity
    {
        COMMON,
        RARE,
        EPIC
    }
}
