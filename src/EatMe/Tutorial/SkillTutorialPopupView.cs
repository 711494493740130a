/*
 * Plays a four-step animated demo of a skill: the fish approach, a tapped skill button fires a
 * projectile that the shark eats, and the shark swims away. Awake maps the children of
 * animationTransform to TransformName markers by their object names. animationId selects the step,
 * and StartAnimation sets that step's footer text, reset pose and coroutine. Steps 0 to 2 call
 * Next when done, while step 3 waits for a tap. Next past step 3 raises OnRequestCloseEvent.
 */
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
    public class SkillTutorialPopupView : MonoBehaviour, IView
    {
        /// <summary>
        /// Number of steps. Reaching this value closes the popup.
        /// </summary>
        private const int MAX_ANIMATION_ID = 4;
        /// <summary>
        /// The footer key takes the step number, from 0 to 3.
        /// </summary>
        private const string FOOTER_KEY_FORMAT = "SkillTutoial_Footer_{0}";

        public Button panelBtn;
        public Button bgBtn;


        public CanvasGroup skillImage;
        public Image skillGlow;
        public Image skillMask;
        public Image skillHand;

        public Transform animationTransform;

        public Text footer;

        public FishIcon player;
        public FishIcon computer;
        public Image poo;

        private Dictionary<TransformName, Transform> transDict;

        private int animationId = 0;

        public event Action OnRequestCloseEvent;

        void Awake()
        {
            transDict = new Dictionary<TransformName, Transform>();
            for (int i = 0; i < animationTransform.childCount; i++)
            {
                var trans = animationTransform.GetChild(i);
                // Each child must be named exactly as a TransformName member, or Enum.Parse
                // throws. Two children with the same name make Add throw.
                transDict.Add((TransformName)Enum.Parse(typeof(TransformName), trans.name), trans);
            }

            player.SetFish(FishType.Piranha);
            computer.SetFish(FishType.Shark);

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

        /// <summary>
        /// Stopping the coroutines and tweens before advancing keeps a half-finished step from
        /// calling Next again or moving objects over the next pose.
        /// </summary>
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
            // The footer changes on every step, skipped or not.
            footer.text = LanguageManager.Instance.GetTextValue(string.Format(FOOTER_KEY_FORMAT, animationId));

            if (animationId == 0)
            {
                ResetAnimation();
                StartCoroutine(Phase1());
            }
            else if (animationId == 1)
            {
                ResetAnimation2();
                StartCoroutine(Phase2(3f));
            }
            else if (animationId == 2)
            {
                ResetAnimation3();
                StartCoroutine(Phase3(1f));
            }
            else if (animationId == 3)
            {
                ResetAnimation4();
                StartCoroutine(Phase4(3f));
            }
        }

        void ResetAnimation()
        {
            skillHand.enabled = false;
            skillGlow.enabled = false;
            skillMask.fillAmount = 0f;
            poo.enabled = false;
            player.transform.localPosition = transDict[TransformName.PlayerStart].localPosition;
            computer.transform.localPosition = transDict[TransformName.ComputerStart].localPosition;
            computer.transform.localScale = transDict[TransformName.ComputerStart].localScale;
        }

        /// <summary>
        /// Only turns the glow on. The positions are left as step 0 left them, and Phase2 moves on
        /// from there.
        /// </summary>
        void ResetAnimation2()
        {
            skillGlow.enabled = true;
        }

        /// <summary>
        /// Snaps both fish to where Phase2 ends, so a skip mid-move still starts this step from the
        /// right place.
        /// </summary>
        void ResetAnimation3()
        {
            player.transform.localPosition = transDict[TransformName.PlayerEnd].localPosition;
            computer.transform.localPosition = transDict[TransformName.ComputerEnd].localPosition;
            poo.transform.localPosition = transDict[TransformName.PooStart].localPosition;
        }

        void ResetAnimation4()
        {
            poo.enabled = false;
            // Width and height 3 with x mirrored, so the shark faces back toward its start as it
            // leaves.
            computer.transform.localScale = new Vector3(-1, 1, 1) * 3;
        }

        void MoveTo(Transform target, TransformName toKey, float time)
        {
            iTween.MoveTo(target.gameObject, iTween.Hash
                (
                "islocal", true,
                "time", time,
                "easetype", iTween.EaseType.linear,
                "position", transDict[toKey].localPosition
                ));
        }

        enum TransformName
        {
            PlayerStart,
            PlayerEnd,
            ComputerStart,
            ComputerEnd,
            PooStart,
            PooEnd,
        };


        IEnumerator Phase1()
        {
            yield return new WaitForSeconds(1);
            Next();
        }

        IEnumerator Phase2(float time)
        {
            MoveTo(player.transform, TransformName.PlayerEnd, time);
            MoveTo(computer.transform, TransformName.ComputerEnd, time);
            yield return new WaitForSeconds(time);
            // One extra frame lets the tweens finish before the next step resets positions.
            yield return null;
            Next();
        }
        IEnumerator Phase3(float time)
        {
            // Starts the hand animation. The projectile launches 1.25 seconds in, just after the
            // hand's press at 1 second.
            StartCoroutine(SkillHandAnimation());
            yield return new WaitForSeconds(1.25f);
            player.PlayEatAnimation();
            MoveTo(poo.transform, TransformName.PooEnd, time);
            poo.enabled = true;

            // With time 1, the shark eats at 0.9 seconds, then it is restored to unmirrored scale
            // 3 at 1 second.
            yield return new WaitForSeconds(time * 0.9f);
            computer.PlayEatAnimation();
            poo.enabled = false;

            yield return new WaitForSeconds(time * 0.1f);
            computer.transform.localScale = Vector3.one * 3;
            Next();
        }

        IEnumerator Phase4(float time)
        {
            MoveTo(computer.transform, TransformName.ComputerStart, time);
            // No Next here, so the final step stays on screen until a tap closes the popup.
            yield return new WaitForSeconds(time);
        }

        /// <summary>
        /// Shows the hand and the glow at 1 second. 0.25 seconds later it tilts the hand 40 degrees
        /// as a press and starts the cooldown mask, then after 0.5 seconds straightens and hides
        /// the hand.
        /// </summary>
        IEnumerator SkillHandAnimation()
        {
            yield return new WaitForSeconds(1f);

            skillHand.enabled = true;
            skillGlow.enabled = true;

            yield return new WaitForSeconds(0.25f);
            skillGlow.enabled = false;
            skillHand.transform.localEulerAngles = Vector3.forward * 40;

            StartCoroutine(SkillMaskAnimation(3f));
            yield return new WaitForSeconds(0.5f);
            skillHand.transform.localEulerAngles = Vector3.zero;
            skillHand.enabled = false;
        }

        /// <summary>
        /// Empties the mask linearly. With time 3, at 1.5 seconds the fill is 0.5. The mask runs
        /// past the end of Phase3 into step 3, because Next does not stop coroutines, and only a
        /// skip cuts it short.
        /// </summary>
        IEnumerator SkillMaskAnimation(float time)
        {
            float timer = 0;
            float ratio = 0;
            while (timer < time)
            {
                timer += Time.deltaTime;
                ratio = timer / time;
                skillMask.fillAmount = 1f - ratio;
                yield return null;
            }
        }
    }
}
