/*
 * Values run in declaration order, from CONFUSION at 0 to LURE at 13.
 */
namespace Calleza.Enums
{
    public enum AbnormalStateType
    {
        CONFUSION,
        INVISIBLE,
        INVISIBLE_EAT_ALL,
        SHELL,
        SHELL_EAT_ALL,
        SHELL_EAT_FOOD,
        SPEED_UP,
        TELEPORTING,
        STUN,
        BLOW_UP,
        SOLAR_FLARE,
        SHRINK_DOWN,
        DASH_ATTACK,
        LURE
    }
}
