/*
 * Pairs one experience source with its gained amount and builds a localized, highlighted line
 * describing it.
 */
using UnityEngine;
using Calleza.Enums;
using SmartLocalization;

namespace EatMe.GameOver {
    public class PlayerStatsExpData {
        const string EXP_GAIN_DESC_FORMAT = "{0} <color=yellow>+{1}</color>";
        const string EXP_TYPE_FORMAT = "PlayerStatsExpType_{0}";
        public PlayerStatsExpType expType;
        public float expGain;


        public PlayerStatsExpData(PlayerStatsExpType type, float exp) {
            this.expType = type;
            this.expGain = exp;
        }

        public string expGainDesc
        {
            get
            {
                // Looks up the localization key built from the enum name, then appends the gain in
                // yellow; for example, a gain of 15 gives "<text> <color=yellow>+15</color>".
                return string.Format(EXP_GAIN_DESC_FORMAT, LanguageManager.Instance.GetTextValue(string.Format(EXP_TYPE_FORMAT, expType)), expGain);
            }
        }

    }
}
