using BranoVex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Character;
using SmartLocalization;

namespace EatMe.Tutorial
{
    /// <summary>
    /// Teaches the split button in four phases, 0 to 3: a fish too far from its prey, a tap on the
    /// split button, the half that shoots forward eating the prey, and the halves joining again.
    /// Each tap skips to the next phase, and passing phase 3 closes the popup.
    /// </summary>
    public class SplitTutorialPopupView : MonoBehaviour, IView
    {
        private const int MAX_ANIMATION_ID = 4;
        /// <summary>
        /// The key is built from animationId, so it needs entries for 0 to 3, for example
        /// "SplitTutorial_Footer_2".
        /// </summary>
        private const string FOOTER_KEY_FORMAT = "SplitTutorial_Footer_{0}";

        public Button panelBtn;
        public Button bgBtn;

        public Image splitGlow;
        public Image splitHand;

        /// <summary>
        /// Holds the marker positions; every child must be named after a TransformName value.
        /// </summary>
        public Transform animationTransform;

        public Text footer;

        public FishIcon player;
        public FishIcon playerSplit;
        public FishIcon computer;

        private Dictionary<TransformName, Transform> transDict;

        private int animationId = 0;

        public event Action OnRequestCloseEvent;

        void Awake()
        {
            transDict = new Dictionary<TransformName, Transform>();
            for (int i = 0; i < animationTransform.childCount; i++)
            {
                var trans = animationTransform.GetChild(i);
                transDict.Add((TransformName)Enum.Parse(typeof(TransformName), trans.name), trans);
            }

            player.SetFish(FishType.Piranha);
            playerSplit.SetFish(FishType.Piranha);
            computer.SetFish(FishType.PufferFish);

            panelBtn.onClick.AddListener(Skip);
            bgBtn.onClick.AddListener(Skip);
        }

        public void ShowPopup()
        {
            animationId = 0;
            StartAnimation();
        }

        void StopAllAnimation()
        {
            StopAllCoroutines();
            var list = gameObject.GetComponentsInChildren<iTween>();
            Array.ForEach(list, (iTween tween) => {
                DestroyImmediate(tween);
            });
        }

        void OnRequestClose()
        {
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        }

        void Skip()
        {
            StopAllAnimation();
            Next();
        }

        void Next()
        {
            animationId++;
            if (animationId < MAX_ANIMATION_ID)
            {
                StartAnimation();
            }
            else
            {
                OnRequestClose();
            }
        }

        void StartAnimation()
        {
            footer.text = LanguageManager.Instance.GetTextValue(string.Format(FOOTER_KEY_FORMAT, animationId));

            // Each phase first puts the scene where the earlier phases leave it, so a skipped phase
            // leaves nothing halfway.
            if (animationId == 0)
            {
                ResetAnimation();
                StartCoroutine(Phase1());
            }
            else if (animationId == 1)
            {
                ResetAnimation2();
                StartCoroutine(Phase2());
            }
            else if (animationId == 2)
            {
                ResetAnimation3();
                StartCoroutine(Phase3(1f));
            }
            else if (animationId == 3)
            {
                ResetAnimation4();
                StartCoroutine(Phase4(1f));
            }
        }

        void ResetAnimation()
        {
            splitHand.enabled = false;
            splitGlow.enabled = false;
            playerSplit.gameObject.SetActive(false);
            computer.gameObject.SetActive(true);
            PlaceAt(player.transform, TransformName.PlayerStart);
            PlaceAt(playerSplit.transform, TransformName.PlayerStart);
            PlaceAt(computer.transform, TransformName.ComputerStart);
        }

        void ResetAnimation2()
        {
            splitGlow.enabled = true;
        }

        void ResetAnimation3()
        {
            splitHand.enabled = false;
            splitGlow.enabled = false;
            playerSplit.gameObject.SetActive(true);
            PlaceAt(playerSplit.transform, TransformName.PlayerStart);
        }

        void ResetAnimation4()
        {
            computer.gameObject.SetActive(false);
            playerSplit.gameObject.SetActive(true);
            PlaceAt(playerSplit.transform, TransformName.SplitEnd);
        }

        /// <summary>
        /// A marker missing from the prefab leaves the fish where it is.
        /// </summary>
        void PlaceAt(Transform target, TransformName marker)
        {
            Transform markerTransform;
            if (transDict.TryGetValue(marker, out markerTransform))
            {
                target.localPosition = markerTransform.localPosition;
            }
        }

        void MoveTo(Transform target, TransformName toKey, float time)
        {
            Transform markerTransform;
            if (!transDict.TryGetValue(toKey, out markerTransform))
            {
                return;
            }
            iTween.MoveTo(target.gameObject, iTween.Hash
                (
                "islocal", true,
                "time", time,
                "easetype", iTween.EaseType.easeOutQuad,
                "position", markerTransform.localPosition
                ));
        }

        enum TransformName
        {
            PlayerStart,
            ComputerStart,
            SplitEnd,
        };

        IEnumerator Phase1()
        {
            yield return new WaitForSeconds(1);
            Next();
        }

        /// <summary>
        /// The hand taps the glowing split button.
        /// </summary>
        IEnumerator Phase2()
        {
            yield return new WaitForSeconds(0.5f);
            splitHand.enabled = true;
            splitHand.transform.localEulerAngles = Vector3.forward * 40;
            yield return new WaitForSeconds(0.5f);
            splitHand.transform.localEulerAngles = Vector3.zero;
            Next();
        }

        /// <summary>
        /// The split half shoots forward onto the prey and eats it as it lands.
        /// </summary>
        IEnumerator Phase3(float time)
        {
            MoveTo(playerSplit.transform, TransformName.SplitEnd, time);
            yield return new WaitForSeconds(time);
            playerSplit.PlayEatAnimation();
            computer.gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
            Next();
        }

        /// <summary>
        /// The halves swim back together. Phase 4 never calls Next; the player must tap to close.
        /// </summary>
        IEnumerator Phase4(float time)
        {
            MoveTo(playerSplit.transform, TransformName.PlayerStart, time);
            yield return new WaitForSeconds(time);
            playerSplit.gameObject.SetActive(false);
        }
    }
}
