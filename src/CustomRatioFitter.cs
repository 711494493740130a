/*
 * Moves and scales a RectTransform to suit the screen's aspect ratio, in LateUpdate both in play
 * mode and in the editor through ExecuteInEditMode. Each frame it sorts the current
 * width-to-height ratio into one of three types. When the type differs from the one last applied,
 * or nothing is cached yet, it looks up the matching setting and copies that setting's position
 * and scale onto the transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RatioSetting
{
    public RatioType ratioType;
    public Vector3 anchoredPosition3D;
    public Vector3 localScale;

    /// <summary>
    /// Only settings with this flag set are applied; an entry without it is found but leaves the
    /// transform as it was.
    /// </summary>
    [HideInInspector]
    public bool isInited;
}

[ExecuteInEditMode]
public class CustomRatioFitter : MonoBehaviour
{
    public List<RatioSetting> settings;
    public RectTransform rectTransform;
    
    public RatioType currentRatioType;
    public RatioSetting currentSetting;
    float currentRatio
    {
        get
        {
            return (((float)Screen.width) / ((float)Screen.height));
        }
    }

    private void UpdateRealTime()
    {
        if (settings != null && settings.Count > 0 && rectTransform != null)
        {
            var type = GetCurrentRatioType();

            // currentRatioType changes only after a setting is applied, so if no entry matches or
            // it isn't inited, the lookup runs again on every frame.
            if (currentSetting == null || currentRatioType != type)
            {
                currentSetting = settings.FirstOrDefault(s => s.ratioType == type);

                if(currentSetting != null && currentSetting.isInited)
                {
                    rectTransform.anchoredPosition3D = currentSetting.anchoredPosition3D;
                    rectTransform.localScale = currentSetting.localScale; 
                    currentRatioType = currentSetting.ratioType;
                }
            }
        }
    }

	private void LateUpdate()
    {
        UpdateRealTime();
    }

    private RatioType GetCurrentRatioType()
    {
        // Example: 1920x1080 gives about 1.78, so sixteen by nine; 1280x800 gives 1.6, so sixteen
        // by ten; 1024x768 gives about 1.33, so four by three.
        if (currentRatio >= 1.7f)
            return RatioType.SIXTEEN_BY_NINE;
        else if (currentRatio > 1.4f)
            return RatioType.SIXTEEN_BY_TEN;
        else
            return RatioType.FOUR_BY_THREE;
    }
}
