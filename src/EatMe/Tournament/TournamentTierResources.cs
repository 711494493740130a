/*
 * Maps each tournament tier to its icon sprite through an inspector-filled array. ResourcesService
 * loads this component from a prefab and calls GetTierIconSprite.
 */
using System;
using System.Linq;
using UnityEngine;

using EatMe.GameData;

namespace EatMe.Tournament
{
    [System.Serializable]
    public class TournamentTierIcon
    {
        public TournamentTier tierType;
        public Sprite tierIcon;
    }

    public class TournamentTierResources : MonoBehaviour
    {
        public TournamentTierIcon[] tierIcons;

        public Sprite GetTierIconSprite(TournamentTier tierType)
        {
            // The first matching row wins, so any later rows for the same tier are ignored; no
            // match gives null, which is logged.
            TournamentTierIcon iconSource = tierIcons.FirstOrDefault(tier => tier.tierType == tierType);

            if (iconSource != null)
            {
                return iconSource.tierIcon;
            }

            Debug.LogWarningFormat("==== GetTierIconSprite TournamentTier {0} not found ! returning null ! ====", tierType);
            return null;
        }
    }
}
