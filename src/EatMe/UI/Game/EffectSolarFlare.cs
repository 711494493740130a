using System.Collections;
using UnityEngine;

namespace EatMe.UI.Game
{
    /// <summary>
    /// The white glare over the game screen while the player's fish is blinded by a solar flare:
    /// it fades in when it starts and fades out when it is removed.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class EffectSolarFlare : MonoBehaviour
    {
        private CanvasGroup canvasGroup;
        private Coroutine fade;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;
        }

        public void StartEffect(float duration)
        {
            gameObject.SetActive(true);
            FadeTo(1, duration);
        }

        /// <summary>
        /// With a duration of zero the glare is gone at once.
        /// </summary>
        public void RemoveEffect(float duration)
        {
            FadeTo(0, duration);
        }

        private void FadeTo(float alpha, float duration)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
                fade = null;
            }

            if (duration > 0 && isActiveAndEnabled)
            {
                fade = StartCoroutine(Fade(alpha, duration));
            }
            else
            {
                canvasGroup.alpha = alpha;
            }
        }

        private IEnumerator Fade(float alpha, float duration)
        {
            float startAlpha = canvasGroup.alpha;
            float time = 0;
            while (time < duration)
            {
                canvasGroup.alpha = Mathf.Lerp(startAlpha, alpha, time / duration);
                yield return null;
                time += Time.deltaTime;
            }
            canvasGroup.alpha = alpha;
            fade = null;
        }
    }
}
