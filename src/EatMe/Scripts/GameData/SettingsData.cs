using UnityEngine;

namespace EatMe.Scripts.GameData
{
    /// <summary>
    /// Client-side tuning of the match (Resources/Config/SettingsData): how a fish grows with the
    /// food it has eaten, how the camera zooms out with it and with splits, and the split limit.
    /// </summary>
    public class SettingsData : ScriptableObject
    {
        /// <summary>
        /// Fish scale: ScaleConstant1 + ScaleConstant2 * (1 - ScaleConstant3 ^ (food / ScaleConstant4)).
        /// </summary>
        public float ScaleConstant1;
        public float ScaleConstant2;
        public float ScaleConstant3;
        public float ScaleConstant4;

        /// <summary>
        /// Camera size: DefaultCamSize + (1 - (1 / CamConstant1) ^ ((food - 1) / CamConstant2)) * CamConstant3.
        /// </summary>
        public float DefaultCamSize;
        public float CamConstant1;
        public float CamConstant2;
        public float CamConstant3;

        /// <summary>
        /// Camera size multiplier for 1 to 8 split pieces.
        /// </summary>
        public float SplistCamMult1;
        public float SplistCamMult2;
        public float SplistCamMult3;
        public float SplistCamMult4;
        public float SplistCamMult5;
        public float SplistCamMult6;
        public float SplistCamMult7;
        public float SplistCamMult8;

        public int maxSplicCount;
    }
}
