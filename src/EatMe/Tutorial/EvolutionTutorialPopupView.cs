/*
 * Plays an animated four-page evolution tutorial as one coroutine chain. Show fills the progress
 * bar and the required-item grid from the fish set and starts ShowPage. After each page, ShowPage
 * waits a fixed 0.5 s, then up to 2.5 s more that a tap ends early, and at the end it reveals the
 * OK button. Every page starts from ResetPage, so panels, the bar and the OK button left by an
 * earlier page are cleared. OK raises the close request and unloads the icon; Hide stops the chain
 * and destroys any iTween components still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using BranoVex.Util;
using SmartLocalization;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.UI;
using EatMe.Scripts.Util;
using BranoVex.Audio;

namespace EatMe.Tutorial
{
    public class EvolutionTutorialPopupView : MonoBehaviour, IEvolutionTutorialPopupView
    {
        /// <summary>
        /// Page numbers 1 to 4 are formatted into localization keys; for example, page 3 gives
        /// EvolutionTutorial_3.
        /// </summary>
        const string TITLE_FORMAT = "EvolutionTutorial_{0}";
		/// <summary>
		/// Fixed pause before each skippable wait; taps during it have no effect.
		/// </summary>
		const float FORCE_BREAK_DURUTION = 0.5f;
        /// <summary>
        /// Longest wait per page when nobody taps. It also sets Page2's slide delays: 2.5 × 0.2 =
        /// 0.5 s.
        /// </summary>
        const float SKIPABLE_BREAK_DURATION = 2.5f;

        public event Action OnRequestClosePopupEvent;

        public Text TitleText;
        public Transform fishIconPos1;
        public Transform fishIconPos2;
        public Transform fishIconPos3;
        public FishIcon fishIcon;
        public GameObject Page2_EqualEvolution;
        public RectTransform Page2_Equal;
        public RectTransform Page2_Items;
        public RectTransform Page3_Food;
        public Button OkBtn;
        public Vector2 EqualPosXFromTo;
        public Vector2 ItemsPosXFromTo;
		public EvolutionTutorialItemGridView itemGrid;
		public EvolutionProgressBarView evoProgressBar;
		public CanvasGroup evoProgressBarCanvasGroup;

        void Awake()
        {
            OkBtn.onClick.AddListener(OnOkClicked);
        }

        void OnOkClicked()
        {
            // The icon is unloaded only when a listener exists to receive the close request.
            if (OnRequestClosePopupEvent != null)
            {
                OnRequestClosePopupEvent();
				fishIcon.UnloadFishIcon();
            }
        }

        IEnumerator ShowPage()
        {
            Page1();
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
			yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));
            yield return StartCoroutine(Page2());
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
			yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));
            yield return StartCoroutine(Page3());
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
			yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));
            Page4();
            yield return new WaitForSeconds(FORCE_BREAK_DURUTION);
            yield return StartCoroutine(TapOrWaitForSecond(SKIPABLE_BREAK_DURATION));
            ShowOKButton(true);
        }

		/// <summary>
		/// Ends after sec seconds of accumulated frame time or on the first frame that reports a
		/// mouse button 0 press, whichever comes first. The press is checked before the timer
		/// grows, so a press in the starting frame ends it at once. With a time scale of 0 only a
		/// tap ends it.
		/// </summary>
		IEnumerator TapOrWaitForSecond(float sec)
		{            
			float timer = 0.0f;
			while(timer < sec && !Input.GetMouseButtonDown(0)) {
				timer += Time.deltaTime;
				yield return null;
			}
		}

        /// <summary>
        /// Restores the base layout every page builds on: OK hidden, page 2 and page 3 panels off,
        /// progress bar invisible and emptied.
        /// </summary>
        void ResetPage()
        {
            ShowOKButton(false);
            Page2_EqualEvolution.SetActive(false);
            Page3_Food.gameObject.SetActive(false);
            evoProgressBarCanvasGroup.alpha = 0;
            evoProgressBar.ResetProgressBar();
        }

        void Page1()
        {
            ResetPage();
            UpdateText(1);
            fishIcon.SetFish(FishType.Piranha, 1, 0);
            // Page 1 snaps the icon to slot 1 with no tween.
            fishIcon.transform.localPosition = fishIconPos1.localPosition;
            fishIcon.transform.localScale = fishIconPos1.localScale;
        }

        IEnumerator Page2()
        {
            ResetPage();
            UpdateText(2);
            // Both page-2 rows start at the x of their Vector2 and later slide to its y, which
            // holds the target x.
            Page2_Equal.anchoredPosition = new Vector2(EqualPosXFromTo.x, 0);
            Page2_Items.anchoredPosition = new Vector2(ItemsPosXFromTo.x, 0);
            Page2_EqualEvolution.SetActive(true);
            fishIcon.SetFish(FishType.Piranha, 1, 0);
            // The icon eases to slot 2 with an overshoot while both rows stay at their start
            // positions.
            iTween.MoveTo(fishIcon.gameObject, iTween.Hash("position", fishIconPos2.localPosition, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", fishIconPos2.localScale, "easetype", iTween.EaseType.easeOutBack));
            // After 1 s the equals row slides in; 0.5 s later the items row follows, and another
            // 0.5 s passes before ShowPage's pause begins.
            yield return new WaitForSeconds(1.0f);
            iTween.MoveTo(Page2_Equal.gameObject, iTween.Hash("x", EqualPosXFromTo.y, "islocal", true));
            yield return new WaitForSeconds(SKIPABLE_BREAK_DURATION * 0.2f);
            iTween.MoveTo(Page2_Items.gameObject, iTween.Hash("x", ItemsPosXFromTo.y, "islocal", true));
            yield return new WaitForSeconds(SKIPABLE_BREAK_DURATION * 0.2f);
        }

        IEnumerator Page3()
        {
            ResetPage();
            UpdateText(3);
            fishIcon.SetFish(FishType.Piranha);
            Page3_Food.gameObject.SetActive(true);
            // The food strip starts one width to the right and moves linearly over 4 s to one
            // width to the left.
            Page3_Food.anchoredPosition = new Vector2(Page3_Food.rect.width, 0);
			evoProgressBarCanvasGroup.alpha = 1;

            iTween.MoveTo(fishIcon.gameObject, iTween.Hash("position", fishIconPos3.localPosition, "islocal", true));
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", fishIconPos3.localScale));
            yield return new WaitForSeconds(1.0f);            
            iTween.MoveTo(Page3_Food.gameObject, iTween.Hash("x", -Page3_Food.rect.width, "islocal", true, "time", 4, "easetype", iTween.EaseType.linear));
            // Eating starts 2 s into the 4 s food slide.
            yield return new WaitForSeconds(2.0f);

            // Four bites of 0.5 s each. The bar ratio goes 0, 1/3, 2/3, then 1, so it is full on
            // the last bite, and the icon grows by 0.25 per axis each bite, 1.0 in total.
            int count = 0;
            while (count < 4)
            {
                fishIcon.PlayEatAnimation();
                evoProgressBar.UpdateProgressBarByRatio(count / 3.0f);
                yield return new WaitForSeconds(0.25f);
                fishIcon.transform.localScale += Vector3.one* 0.25f;
                yield return new WaitForSeconds(0.25f);
                ++count;
            }
			// After the bar fills, the evolution sound and animation get 1 s. Then the bar hides
			// and the icon eases back to slot 1, and the coroutine returns while those tweens
			// still run.
			MonoSingleton<AudioService>.Instance.PlaySound(Sound.Evo1);
			fishIcon.PlayEvoAnimation(1);
            yield return new WaitForSeconds(1.0f);

            evoProgressBarCanvasGroup.alpha = 0;
		    iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", fishIconPos1.localScale, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
            iTween.MoveTo(fishIcon.gameObject, iTween.Hash("position", fishIconPos1.localPosition, "islocal", true));
        }

        void Page4()
        {
            ResetPage();
            UpdateText(4);
			fishIcon.SetFish(FishType.Piranha, 1, 0);
        }

        void UpdateText(int page_id)
        {
            TitleText.text = LanguageManager.Instance.GetTextValue(string.Format(TITLE_FORMAT, page_id)); 
        }

        void ShowOKButton(bool flag)
        {
            OkBtn.gameObject.SetActive(flag);
        }

        /// <summary>
        /// The bar and grid are filled from the fish set, using evolution step 1's required items,
        /// before the chain starts. A second call without Hide starts another chain next to the
        /// first.
        /// </summary>
        public void Show(FishSet fishSet)
        {
			evoProgressBar.SetFishData (fishSet, true);
			itemGrid.UpdateItems(fishSet.GetEvolutionInfo(1).ItemsRequiredStatus);
            StartCoroutine(ShowPage());
        }

        /// <summary>
        /// Stopping the coroutines does not stop tweens already started, so every iTween on this
        /// object and its children is destroyed as well.
        /// </summary>
        public void Hide()
        {            
            StopAllCoroutines();
            iTween[] arr = GetComponentsInChildren<iTween>();
            Array.ForEach<iTween>(arr, (iTween tween) => { Destroy(tween); });
        }
    }
}
