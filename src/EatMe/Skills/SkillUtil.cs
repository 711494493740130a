/*
 * Extension methods that translate skill identifiers between the server enums in Calleza.Enums and
 * the client's Skills.SkillType, and that map server abnormal states to the skill they represent.
 * Unknown values are logged as errors and given a fallback instead of throwing: NONE going to the
 * client, POO going to the server. Several names differ across the boundary, so a new skill needs
 * a case in both conversion switches to make the round trip.
 */
using UnityEngine;
using EatMe.Character;
using Calleza.Enums;
using BranoVex.Util;

namespace EatMe.Skills
{
    public static class SkillUtil
    {
        /// <summary>
        /// These three name strings are not read by any method in this class.
        /// </summary>
        public static string CONFUSED_FISH = "ConfusedFish";
        public static string DANCING_FISH = "DancingFish";
        public static string SOLAR_FLARED_FISH = "SolarFlaredFish";        

        /// <summary>
        /// Called as serverType.ServerToClientSkillType(). Six pairs are renamed: ELECTRIC_BOMB to
        /// POO_ELECTRIC_BOMB, POO_EXPLOSION to POO_EXPLOSION_BOMB, HERE_IM to PULL_HOOK, FOOD_TIME
        /// to FOOD_SPAWNER, SHRINK_DOWN to SHRINK and AREA_DMG to AREA_DAMAGE. The rest keep the
        /// same name.
        /// </summary>
        public static Skills.SkillType ServerToClientSkillType(this Calleza.Enums.SkillType type)
        {
            switch (type)
            {
                case Calleza.Enums.SkillType.POO:
                    return Skills.SkillType.POO;

                case Calleza.Enums.SkillType.CONFUSION:
                    return Skills.SkillType.CONFUSION;

                case Calleza.Enums.SkillType.ELECTRIC_BOMB:
                    return Skills.SkillType.POO_ELECTRIC_BOMB;

                case Calleza.Enums.SkillType.POO_EXPLOSION:
                    return Skills.SkillType.POO_EXPLOSION_BOMB;

                case Calleza.Enums.SkillType.INVISIBLE:
                    return Skills.SkillType.INVISIBLE;

                case Calleza.Enums.SkillType.SHELL:
                    return Skills.SkillType.SHELL;

                case Calleza.Enums.SkillType.HERE_IM:
                    return Skills.SkillType.PULL_HOOK;

                case Calleza.Enums.SkillType.FOOD_TIME:
                    return Skills.SkillType.FOOD_SPAWNER;

                case Calleza.Enums.SkillType.LIVING_SHADOW:
                    return Skills.SkillType.LIVING_SHADOW;

                case Calleza.Enums.SkillType.SPEED_UP:
                    return Skills.SkillType.SPEED_UP;

                case Calleza.Enums.SkillType.BLOW_UP:
                    return Skills.SkillType.BLOW_UP;

                case Calleza.Enums.SkillType.DANCE_PARTY:
                    return Skills.SkillType.DANCE_PARTY;

                case Calleza.Enums.SkillType.SOLAR_FLARE:
                    return Skills.SkillType.SOLAR_FLARE;

                case Calleza.Enums.SkillType.SUICIDE_ATTACK:
                    return Skills.SkillType.SUICIDE_ATTACK;

                case Calleza.Enums.SkillType.TELEPORTATION:
                    return Skills.SkillType.TELEPORTATION;

                case Calleza.Enums.SkillType.SHRINK_DOWN:
                    return Skills.SkillType.SHRINK;

                case Calleza.Enums.SkillType.AREA_DMG:
                    return Skills.SkillType.AREA_DAMAGE;
                   
                case Calleza.Enums.SkillType.SMOKE:
                    return Skills.SkillType.SMOKE;
                   
                case Calleza.Enums.SkillType.DASH_ATTACK:
                    return Skills.SkillType.DASH_ATTACK;

                case Calleza.Enums.SkillType.LURE:
                    return Skills.SkillType.LURE;

                // Callers must expect NONE here for any server value without a case.
                default:
                    BranoVex.Util.Debug.LogErrorFormat("Skill type from server: {0} not supported", type);
                    return Skills.SkillType.NONE;
            }
        }

        /// <summary>
        /// Several states collapse into one skill: both INVISIBLE states become INVISIBLE, all
        /// three SHELL states become SHELL, STUN becomes DANCE_PARTY and TELEPORTING becomes
        /// TELEPORTATION. The original state therefore cannot be recovered from the result.
        /// </summary>
        public static Skills.SkillType AbnormalStateToSkill(this Calleza.Enums.AbnormalStateType type)
        {
            switch (type)
            {
                case Calleza.Enums.AbnormalStateType.CONFUSION:
                    return Skills.SkillType.CONFUSION;

                case Calleza.Enums.AbnormalStateType.INVISIBLE:
                case Calleza.Enums.AbnormalStateType.INVISIBLE_EAT_ALL:
                    return Skills.SkillType.INVISIBLE;

                case Calleza.Enums.AbnormalStateType.SHELL:
                case Calleza.Enums.AbnormalStateType.SHELL_EAT_ALL:
                case Calleza.Enums.AbnormalStateType.SHELL_EAT_FOOD:
                    return Skills.SkillType.SHELL;

                case Calleza.Enums.AbnormalStateType.SPEED_UP:
                    return Skills.SkillType.SPEED_UP;

                case Calleza.Enums.AbnormalStateType.TELEPORTING:
                    return Skills.SkillType.TELEPORTATION;

                case Calleza.Enums.AbnormalStateType.STUN:
                    return Skills.SkillType.DANCE_PARTY;

                case Calleza.Enums.AbnormalStateType.BLOW_UP:
                    return Skills.SkillType.BLOW_UP;

                case Calleza.Enums.AbnormalStateType.SOLAR_FLARE:
                    return Skills.SkillType.SOLAR_FLARE;

                case Calleza.Enums.AbnormalStateType.SHRINK_DOWN:
                    return Skills.SkillType.SHRINK;

                case Calleza.Enums.AbnormalStateType.DASH_ATTACK:
                    return Skills.SkillType.DASH_ATTACK;

                case Calleza.Enums.AbnormalStateType.LURE:
                    return Skills.SkillType.LURE;

                default:
                    BranoVex.Util.Debug.LogErrorFormat("Abnormal state from server: {0} not supported", type);
                    return SkillType.NONE;
            }
        }

        /// <summary>
        /// Covers the same 20 skills as ServerToClientSkillType in reverse. For example, PULL_HOOK
        /// becomes HERE_IM, and converting that back gives PULL_HOOK again.
        /// </summary>
        public static Calleza.Enums.SkillType ClientToServerSkillType(this Skills.SkillType type)
        {
            switch (type)
            {
                case Skills.SkillType.BLOW_UP:
                    return Calleza.Enums.SkillType.BLOW_UP;

                case Skills.SkillType.POO:
                    return Calleza.Enums.SkillType.POO;

                case Skills.SkillType.POO_ELECTRIC_BOMB:
                    return Calleza.Enums.SkillType.ELECTRIC_BOMB;

                case Skills.SkillType.POO_EXPLOSION_BOMB:
                    return Calleza.Enums.SkillType.POO_EXPLOSION;

                case Skills.SkillType.PULL_HOOK:
                    return Calleza.Enums.SkillType.HERE_IM;
                    
                case Skills.SkillType.CONFUSION:
                    return Calleza.Enums.SkillType.CONFUSION;
                    
                case Skills.SkillType.SHELL:
                    return Calleza.Enums.SkillType.SHELL;
                    
                case Skills.SkillType.SHRINK:
                    return Calleza.Enums.SkillType.SHRINK_DOWN;

                case Skills.SkillType.SOLAR_FLARE:
                    return Calleza.Enums.SkillType.SOLAR_FLARE;

                case Skills.SkillType.SPEED_UP:
                    return Calleza.Enums.SkillType.SPEED_UP;

                case Skills.SkillType.SUICIDE_ATTACK:
                    return Calleza.Enums.SkillType.SUICIDE_ATTACK;

                case Skills.SkillType.TELEPORTATION:
                    return Calleza.Enums.SkillType.TELEPORTATION;

                case Skills.SkillType.AREA_DAMAGE:
                    return Calleza.Enums.SkillType.AREA_DMG;

                case Skills.SkillType.DANCE_PARTY:
                    return Calleza.Enums.SkillType.DANCE_PARTY;

                case Skills.SkillType.FOOD_SPAWNER:
                    return Calleza.Enums.SkillType.FOOD_TIME;

                case Skills.SkillType.INVISIBLE:
                    return Calleza.Enums.SkillType.INVISIBLE;

                case Skills.SkillType.LIVING_SHADOW:
                    return Calleza.Enums.SkillType.LIVING_SHADOW;

                case Skills.SkillType.SMOKE:
                    return Calleza.Enums.SkillType.SMOKE;

                case Skills.SkillType.DASH_ATTACK:
                    return Calleza.Enums.SkillType.DASH_ATTACK;

                case Skills.SkillType.LURE:
                    return Calleza.Enums.SkillType.LURE;

                // NONE and any unmapped value log an error and come out as POO, so a packet built
                // from them names POO.
                case Skills.SkillType.NONE:
                default:
                    BranoVex.Util.Debug.LogErrorFormat("Client skill: {0} not supported", type);
                    return Calleza.Enums.SkillType.POO;
            }
        }
    }
}
