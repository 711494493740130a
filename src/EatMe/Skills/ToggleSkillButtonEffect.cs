/*
 * Makes a skill button's overlay pulse in scale between 0 and 1 for as long as its toggle is on,
 * and hides the overlay at scale zero when the toggle is off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EatMe.Skills
{
    public class ToggleSkillButtonEffect : MonoBehaviour
    {
        private const float minScale = 0;
        private const float maxScale = 1;

        private bool isToggleActive = false;

        public bool IsToggleActive {
            get {
                return isToggleActive;
            }
        }

        private void Awake()
        {
            Reset();
            // The toggle starts off, so the overlay begins hidden.
            gameObject.SetActive(isToggleActive);
        }

        // Update is called once per frame
        private void Update()
        {
            if (isToggleActive)
            {
                // Abs(Sin(t)) stays between 0 and 1 and repeats every π seconds. For example, at
                // Time.time ≈ 1.57 the scale is near 1, and at ≈ 3.14 it is near 0.
                var newScale = Mathf.Lerp(minScale, maxScale, Mathf.Abs(Mathf.Sin(Time.time)));
                transform.localScale = new Vector2(newScale, newScale);
            }
        }

        public void Reset()
        {
            transform.localScale = Vector3.zero;
        }

        public void StartEffect()
        {
            isToggleActive = true;
            gameObject.SetActive(isToggleActive);
        }

        public void StopEffect()
        {
            isToggleActive = false;
            gameObject.SetActive(isToggleActive);
            // Resetting to zero scale means the next StartEffect grows the overlay from nothing.
            Reset();
        }
    }
}
