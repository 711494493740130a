/*
 * Plays a two-step animated explanation of the basic eating rules, then hands over to the
 * interface tutorial popup. ShowPopup resets the scene and runs Phase1: the puffer fish and the
 * piranha swim across while the piranha eats the food images one by one. Phase1 then calls Next,
 * and ResetAnimation2 snaps everything to the end of that step before Phase2 shows the piranha
 * eating the puffer fish. animationId tracks the step, and a tap on either button moves on by one.
 * The third step shows the interface tutorial, whose close request is passed on through
 * OnRequestCloseEvent.
 */
using BranoVex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;
using EatMe.Character;
using EatMe.Tutorial;

namespace EatMe.Popup
{
    public class FundamentalRulesPopupView : MonoBehaviour, IView
    {
        /// <summary>
        /// Duration in seconds of each phase's tweens, also split evenly across the food images in
        /// Phase1.
        /// </summary>
        private const float ANIMATION_TIME = 3f;

        public Button blackBtn;
        public Button bgBtn;
        public Text headerText;
        public Text footerText;

        public FishIcon computerFish;
        public FishIcon playerFish;
        public Image[] Foods;
        public CanvasGroup exclamationMarks;
        public Image computerFishGlow;

        public Transform computerStart;
        public Transform computerEnd;
        public Transform playerStart;
        public Transform playerReturn;
        public Transform playerEnd;

        public GameInterfaceTutorialPopupView interfaceTutorialView;

        public CanvasGroup popupCanvasGroup;

        /// <summary>
        /// Current step: 0 runs Phase1, 1 runs Phase2, and any higher value leaves for the
        /// interface tutorial. ResetAnimation sets it back to 0.
        /// </summary>
        private int animationId = 0;

        public event Action OnRequestCloseEvent;

        void Awake() {
            // Both the dark overlay and the background count as a tap that skips to the next step.
            blackBtn.onClick.AddListener(OnRequestSkip);
            bgBtn.onClick.AddListener(OnRequestSkip);

            computerFish.SetFish(FishType.PufferFish);
            playerFish.SetFish(FishType.Piranha);
            // The interface tutorial's close request is forwarded as this popup's own close event.
            interfaceTutorialView.OnRequestCloseEvent += OnRequestClose;
        }

        public void ShowPopup()
        {
            SetPopupActive(true);
            ResetAnimation();
            StartAnimation();
        }

        /// <summary>
        /// Only Phase1 advances by itself. Phase2 never calls Next, so its last frame stays until a
        /// tap.
        /// </summary>
        void StartAnimation() {
            if (animationId == 0)
            {
                StartCoroutine(Phase1(ANIMATION_TIME));
            }
            else if(animationId == 1)
            {
                ResetAnimation2();
                StartCoroutine(Phase2(ANIMATION_TIME));
            }
            else {
                SetPopupActive(false);
                interfaceTutorialView.ShowPopup();
                ResetAnimation();
            }
        }

        void Next()
        {
            animationId++;
            StartAnimation();
        }

        /// <summary>
        /// Stops the coroutines first, so a phase that is mid-wait cannot call Next a second time
        /// after the tap has already advanced.
        /// </summary>
        void OnRequestSkip()
        {
            StopAllCoroutines();
            Next();
        }

        void OnRequestClose()
        {
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        }

        /// <summary>
        /// Destroying the iTween components on this object and its children stops moves and scales
        /// at once, instead of letting them keep running over a reset pose.
        /// </summary>
        private void StopAllAnimation()
        {
            StopAllCoroutines();
            var list = gameObject.GetComponentsInChildren<iTween>();
            Array.ForEach(list, (iTween tween) => {
                DestroyImmediate(tween);   
            });
        }

        /// <summary>
        /// Restores the opening pose: both fish at their start markers, every food visible, glow
        /// on, exclamation marks hidden, and the texts for step 1.
        /// </summary>
        private void ResetAnimation() {
            StopAllAnimation();
            computerFish.gameObject.SetActive(true);

            computerFish.transform.localPosition = computerStart.localPosition;
            computerFish.transform.localScale = computerStart.localScale;

            playerFish.transform.localPosition = playerStart.localPosition;
            playerFish.transform.localScale = playerStart.localScale;

            Array.ForEach(Foods, (Image food)=> {
                food.enabled = true;
            });

            exclamationMarks.alpha = 0f;
            computerFishGlow.enabled = true;
            animationId = 0;
            headerText.text = LanguageManager.Instance.GetTextValue("FundamentalRules_Header_1");
            footerText.text = LanguageManager.Instance.GetTextValue("FundamentalRules_Footer_1");
        }

        /// <summary>
        /// Snaps to the pose Phase1 ends in, so skipping part-way looks the same as watching it
        /// through. The player takes playerReturn's position but playerEnd's scale.
        /// </summary>
        private void ResetAnimation2() {
            StopAllAnimation();
            computerFish.gameObject.SetActive(true);

            computerFish.transform.localPosition = computerEnd.localPosition;
            computerFish.transform.localScale = computerEnd.localScale;

            playerFish.transform.localPosition = playerReturn.localPosition;
            playerFish.transform.localScale = playerEnd.localScale;

            Array.ForEach(Foods, (Image food) => {
                food.enabled = false;
            });

            computerFishGlow.enabled = false;
            animationId = 1;
            headerText.text = LanguageManager.Instance.GetTextValue("FundamentalRules_Header_2");
            footerText.text = LanguageManager.Instance.GetTextValue("FundamentalRules_Footer_2");
        }

        /// <summary>
        /// Hides a food a tenth of a second after the piranha's eating animation starts.
        /// </summary>
        IEnumerator HideFood(Image food)
        {
            yield return new WaitForSeconds(0.1f);
            food.enabled = false;
        }

        IEnumerator Phase1(float time)
        {
            yield return new WaitForSeconds(1f);

            iTween.MoveTo(computerFish.gameObject, iTween.Hash
                (
                "islocal", true,
                "position", computerEnd.localPosition,
                "time", time,
                "easetype", iTween.EaseType.linear
                ));

            iTween.MoveTo(playerFish.gameObject, iTween.Hash
                (
                "islocal", true,
                "position", playerReturn.localPosition,
                "time", time,
                "easetype", iTween.EaseType.linear
                ));

            iTween.ScaleTo(playerFish.gameObject, iTween.Hash
                (
                "scale", playerReturn.localScale,
                "time", time,
                "easetype", iTween.EaseType.linear
                ));

            
            // Spaces the bites evenly over the move. With 3 foods and 3 seconds, a food is eaten
            // every second, and the last one as the fish arrive.
            var waitTime = time / Foods.Length;

            foreach (var food in Foods)
            {
                yield return new WaitForSeconds(waitTime);
                StartCoroutine(HideFood(food));
                playerFish.PlayEatingAnimation();
            }
            // Short pause after the last bite before moving on to step 1.
            yield return new WaitForSeconds(0.25f);
            Next();
        }

        IEnumerator Phase2(float time)
        {
            // Blinks the marks for as long as the puffer fish stays active.
            StartCoroutine(ExclamationMarksAnimation());

            iTween.MoveTo(playerFish.gameObject, iTween.Hash
                (
                "islocal", true,
                "position", playerEnd.localPosition,
                "time", time,
                "easetype", iTween.EaseType.linear
                ));

            // At 80% of the move, which is 2.4 seconds with the default 3, the piranha starts its
            // eat animation. 0.1 seconds later the puffer fish disappears.
            yield return new WaitForSeconds(time * 0.8f);
            playerFish.PlayEatAnimation();

            yield return new WaitForSeconds(0.1f);
            computerFish.gameObject.SetActive(false);
            exclamationMarks.alpha = 0f;
            // Ends the blink loop and this coroutine. The scene then waits for a tap to go to the
            // interface tutorial.
            StopAllCoroutines();
        }


        IEnumerator ExclamationMarksAnimation()
        {
            var show = true;
            // Marks are shown for 0.25 seconds and hidden for 0.1, until the puffer fish is
            // deactivated.
            while (computerFish.gameObject.activeSelf)
            {
                exclamationMarks.alpha = show ? 1f : 0f;

                yield return new WaitForSeconds(show ? 0.25f : 0.1f);
                show = !show;
            }
        }


        /// <summary>
        /// Shows this popup and hides the interface tutorial view, or the reverse, so only one of
        /// the two is visible and takes input.
        /// </summary>
        protected void SetPopupActive(bool flag)
        {
            popupCanvasGroup.alpha = flag ? 1f : 0f;
            popupCanvasGroup.interactable = flag;
            popupCanvasGroup.blocksRaycasts = flag;
            interfaceTutorialView.SetActive(!flag);
        }
    }
}
