/*
 * Shows or hides the stats panel by fading its canvas group and toggling input, while keeping the
 * GameObject active.
 */
using UnityEngine;

namespace EatMe.GameOver {
    public class GameStatsSubView : MonoBehaviour {

        public CanvasGroup canvasGroup;

        public void SetActive(bool flag) {
            this.canvasGroup.alpha = flag ? 1 : 0;
            this.canvasGroup.interactable = flag;
            this.canvasGroup.blocksRaycasts = flag;
        }
    }
    
}
