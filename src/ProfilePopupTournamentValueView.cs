/*
 * Shows five tier counts as decimal text, with each SetValue argument going to the TextMeshPro
 * field of the same number; all five fields must be assigned before SetValue runs.
 */
using EatMe.FishCollection;
using Calleza.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfilePopupTournamentValueView : MonoBehaviour
{
    public TextMeshProUGUI ValueText1;
    public TextMeshProUGUI ValueText2;
    public TextMeshProUGUI ValueText3;
    public TextMeshProUGUI ValueText4;
    public TextMeshProUGUI ValueText5;

    public void SetValue(int tier1Count, int tier2Count, int tier3Count, int tier4Count, int tier5Count)
    {
        ValueText1.text = tier1Count.ToString();
        ValueText2.text = tier2Count.ToString();
        ValueText3.text = tier3Count.ToString();
        ValueText4.text = tier4Count.ToString();
        ValueText5.text = tier5Count.ToString();
    }
}
