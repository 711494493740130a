/*
 * Fills one labelled row: the title goes to a UI Text and the value to TextMeshPro.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class ProfilePopupValueView : MonoBehaviour
{
    public Text ValueTitle;
    public TextMeshProUGUI ValueText;
    
    public void SetValue(string title, string text)
    {
        ValueTitle.text = title;
        ValueText.text = text;
    }
}
