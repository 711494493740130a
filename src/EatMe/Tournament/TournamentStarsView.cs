/*
 * Fills a row of star images: the first star images get the earned sprite, and the rest get the
 * other sprite and appear only when showDisanledStar is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace EatMe.Tournament
{
    public class TournamentStarsView : MonoBehaviour
    {
        public Image[] stars;
        public Sprite[] starSprites;
        public bool showDisanledStar;

        public void SetStars(int star)
        {            
            for (int i = 0; i < stars.Length; i++)
            {
                // With star 2 and three images, images 0 and 1 use sprite 0 and image 2 uses
                // sprite 1.
                stars[i].sprite = starSprites[i < star ? 0 : 1];
                stars[i].enabled = i < star || showDisanledStar;
            }
        }
    }
}
