/*
 * Fish skill kinds; NONE is 0, the default for an unset field. Members are numbered by position,
 * so inserting one renumbers every member after it.
 */
using UnityEngine;

namespace EatMe.Skills
{
    public enum SkillType
    {
        NONE,
        POO,
        CONFUSION,
        POO_EXPLOSION_BOMB,
        POO_ELECTRIC_BOMB,
        SHELL,
        INVISIBLE,
        PULL_HOOK,
        SPEED_UP,
        FOOD_SPAWNER,
        LIVING_SHADOW,
        SUICIDE_ATTACK,
        TELEPORTATION,
        DANCE_PARTY,
        SOLAR_FLARE,
        BLOW_UP,
        AREA_DAMAGE,
        SHRINK,
        SMOKE,
        DASH_ATTACK,
        LURE,
    }
}
