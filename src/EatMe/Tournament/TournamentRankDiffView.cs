/*
 * Shows a rank change as an arrow, a colour and a number: a positive difference uses the up sprite
 * and colour, a negative one the down ones, and zero hides the arrow and shows "--" in the still
 * colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace EatMe.Tournament
{
    public class TournamentRankDiffView : MonoBehaviour
    {
        private const string RANK_STILL_TEXT = "--";

        public Image arrowIcon;
        public TextMeshProUGUI rankDiffText;
        public Sprite rankUpSprite;
        public Sprite rankDownSprite;
        public Color rankUpColor;
        public Color rankDownColor;
        public Color rankStillColor;

        public void SetRankDiff(int rankDiff)
        {
            arrowIcon.gameObject.SetActive(rankDiff != 0);
            // Zero also gets the down sprite here, but the arrow is hidden in that case.
            arrowIcon.sprite = rankDiff > 0 ? rankUpSprite : rankDownSprite;
            rankDiffText.color = rankDiff == 0 ? rankStillColor : rankDiff > 0 ? rankUpColor : rankDownColor;
            // For -3 this shows the down arrow, the down colour and the text 3.
            rankDiffText.text = rankDiff == 0 ? RANK_STILL_TEXT : Mathf.Abs(rankDiff).ToString();
        }
    }
}
