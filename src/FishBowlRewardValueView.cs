/*
 * Holds an icon, a title text and a value text, with setters for the two texts and for the
 * object's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FishBowlRewardValueView : MonoBehaviour
{
    [SerializeField]
    public Image Icon;
    [SerializeField]
    public Text TitleText;
    [SerializeField]
    public TextMeshProUGUI ValueText;

    public void SetActive(bool flag)
    {
        gameObject.SetActive(flag);
    }

    public void SetTitle(string title)
    {
        TitleText.text = title;
    }

    public void SetValue(string value)
    {
        ValueText.text = value;
    }
}
