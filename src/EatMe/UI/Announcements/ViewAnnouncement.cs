/*
 * Shows one announcement at a time as animated text. Each call resets any running tweens,
 * coroutine and text transform, refreshes the shared scale and move options with the new duration,
 * sets the text and starts PlayAnnouncement. After a short delay, that coroutine reveals the view
 * and tweens the text from startTransform's local scale and position to finalTransform's, then
 * hides the view when the duration ends. Typed announcements look up a localized string and format
 * the optional value into it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using EatMe.Scripts.Util;
using SmartLocalization;

namespace EatMe.UI.Announcements
{
    public class ViewAnnouncement : MonoBehaviour, IView
    {

        public Text textMessage;
        public Transform startTransform;
        public Transform finalTransform;

        /// <summary>
        /// Handle of the running PlayAnnouncement, kept so a new announcement can stop it before
        /// the old run hides the view partway through.
        /// </summary>
        private Coroutine activeCoroutine = null;
        private GameObject view = null;
        /// <summary>
        /// Filled by Tween; only its count is checked, to decide whether any tween needs stopping.
        /// </summary>
        private List<iTween> activeTweens = new List<iTween>();
        /// <summary>
        /// Option tables reused across announcements and overwritten by SetupTweenOptions before
        /// each run.
        /// </summary>
        private Hashtable scaleOptions = new Hashtable();
        private Hashtable moveOptions = new Hashtable();

        private readonly string MSG_FORMAT = "Announcement_{0}";

        public void ShowAnnouncement(string message, float duration)
        {
            // Resetting first lets a new announcement cut off the current one instead of
            // overlapping it.
            Reset();
            SetupTweenOptions(duration);
            SetupAnnouncement(message);

            activeCoroutine = StartCoroutine(PlayAnnouncement(duration));
        }

        public void ShowAnnouncement(AnnouncementType type, float duration, object value = null)
        {
            // The key is built from the enum name, so a type X reads "Announcement_X". The
            // localized text is then a format string that receives value as {0}.
            var msg = LanguageManager.Instance.GetTextValue(string.Format(MSG_FORMAT, type));
            ShowAnnouncement(string.Format(msg, value), duration);
        }

        void Awake()
        {
            iTween.Init(textMessage.gameObject);
            SetupTweenOptions();

            // The first child is the visible panel; it starts hidden, and PlayAnnouncement shows
            // and hides it.
            view = transform.GetChild(0).gameObject;
            view.SetActive(false);
        }

        /// <summary>
        /// Duration 0 at Awake only fills the tables; every ShowAnnouncement rewrites the time with
        /// its real duration.
        /// </summary>
        void SetupTweenOptions(float duration = 0)
        {
            scaleOptions["scale"] = finalTransform.localScale;
            scaleOptions["time"] = duration;
            scaleOptions["easetype"] = iTween.EaseType.easeOutExpo;

            moveOptions["position"] = finalTransform.localPosition;
            moveOptions["time"] = duration;
            moveOptions["islocal"] = true;
            moveOptions["easetype"] = iTween.EaseType.easeOutExpo;
        }

        void Reset()
        {
            // Tweens are stopped before the transform is reset; otherwise a running tween would
            // keep moving the text away from its start pose.
            CancelActiveTweens();
            CancelActiveCoroutine();
            ResetTransform();
        }

        void CancelActiveCoroutine()
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
        }

        void CancelActiveTweens()
        {
            if (activeTweens.Count > 0)
            {
                // Stops every iTween on the text object, not only the ones in the list.
                iTween.Stop(textMessage.gameObject);
                activeTweens.Clear();
            }
        }

        void ResetTransform()
        {
            textMessage.transform.localPosition = startTransform.localPosition;
            textMessage.transform.localScale = startTransform.localScale;
        }

        void Tween()
        {
            view.SetActive(true);

            activeTweens.Add(iTween.ScaleTo(textMessage.gameObject, scaleOptions));
            activeTweens.Add(iTween.MoveTo(textMessage.gameObject, moveOptions));
        }

        void SetupAnnouncement(string message)
        {
            textMessage.text = message;
        }

        /// <summary>
        /// With the default 3 seconds, the view appears at about 0.05 s and hides at about 3.05 s.
        /// The tweens also last the full duration, so they finish as the view hides.
        /// </summary>
        IEnumerator PlayAnnouncement(float duration)
        {
            // Delay before actual playback to let layout ready.
            yield return new WaitForSeconds(0.05f);

            Tween();

            yield return new WaitForSeconds(duration);

            view.SetActive(false);
        }
    }

}
