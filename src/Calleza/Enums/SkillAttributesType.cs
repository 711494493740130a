/*
 * Implicit codes: COOLDOWN 0, FOODCOST 1 and SPLIT 2; order sets the values.
 */
namespace Calleza.Enums
{
    public enum SkillAttributesType
    {
        COOLDOWN,
        FOODCOST,
        SPLIT
    }
}
