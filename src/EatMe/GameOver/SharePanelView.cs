/*
 * Drives the share frame on the game-over screen. Tapping the frame tweens it from its hidden pose
 * to its shown pose and turns on a blocking image, and the share buttons appear when that tween
 * ends. Closing tweens the frame back and hides the block and buttons at once, but the showing
 * flag is cleared only when the return tween completes. isShowingShareInfo marks the panel as
 * open, and isHidingShareInfo marks the pending tween as a hide. Share button taps are passed on
 * as events, and on WebGL the whole panel is switched off.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace EatMe.GameOver
{
    public class SharePanelView : MonoBehaviour
    {
        /// <summary>
        /// Serializable snapshot of the RectTransform values the frame moves between, set in the
        /// inspector for the hidden and shown poses.
        /// </summary>
        [Serializable]
        public struct RectTransformData
        {
            public Vector2   anchorMin;
            public Vector2   anchorMax;
            public Vector3   anchoredPosition3D;
            public Vector3   localEulerAngles;
            public Vector3   localScale;
        }

        public RectTransformData hideTransform, showTransform;
        public Button frameBtn;
        public GameObject buttonPanel;
        
        public Button shareVideoBtn;
        public Button shareImageBtn;
        public Button closeBtn;

        public Text shareVideoText;
        public Text shareImageText;
        public Text shareText;

        public RawImage shareImage;

        public Image block;
        public AspectRatioFitter ratioFitter;
        private RectTransform frameRectTransform;

        public event Action OnShareVideoClickedEvent;
        public event Action OnShareImageClickedEvent;

        /// <summary>
        /// Stays true from the open tap until the close tween finishes, so open taps are ignored
        /// during that whole time.
        /// </summary>
        private bool isShowingShareInfo;
        public bool IsShowingSharePopup{ get { return isShowingShareInfo; } }
        private bool isHidingShareInfo;
        
        private void Awake()
        {
            // On WebGL the panel is deactivated before any wiring, so none of the listeners below
            // are added there.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                gameObject.SetActive(false);
                return;
            }
            
            frameRectTransform = frameBtn.transform as RectTransform;
            frameBtn.onClick.AddListener(OnRequestShowShareInfo);
            closeBtn.onClick.AddListener(OnRequestCloseShareInfo);
            shareVideoBtn.onClick.AddListener(OnShareVideoClicked);
            shareImageBtn.onClick.AddListener(OnShareImageClicked);
            shareVideoText.text = LanguageManager.Instance.GetTextValue("Button_ShareVideo");
            shareImageText.text = LanguageManager.Instance.GetTextValue("Button_ShareImage");
            shareText.text = LanguageManager.Instance.GetTextValue("Share").ToUpper();

            // Matches the share image aspect to the screen; for example, 1920x1080 gives about
            // 1.78.
            ratioFitter.aspectRatio = (float)Screen.width / (float)Screen.height;

            BlockEnable(false);
            UpdateSubButtonVisible(false);

            // Applies the hidden anchors, then snaps position, rotation and scale to the hidden
            // pose with no tween.
            ChangeAnchor(hideTransform);
            
            frameRectTransform.anchoredPosition3D = hideTransform.anchoredPosition3D;
            frameBtn.transform.localEulerAngles = hideTransform.localEulerAngles;
            frameBtn.transform.localScale = hideTransform.localScale;
        }
        
        private void OnRequestShowShareInfo()
        {
            if (!isShowingShareInfo)
            {
                isShowingShareInfo = true;
                BlockEnable(true);
                Move(showTransform);
            }
        }

        private void OnRequestCloseShareInfo()
        {
            if (isShowingShareInfo)
            {
                // Set before the tween starts, so OnMoveCompleted can tell that this move is a
                // hide.
                isHidingShareInfo = true;
                Move(hideTransform);
                // The block and the sub buttons go away at once, not when the tween ends.
                BlockEnable(false);
                UpdateSubButtonVisible(false);
            }
        }

        private void BlockEnable(bool enable)
        {
            block.enabled = enable;
            block.raycastTarget = enable;
        }

        private void ChangeAnchor(RectTransformData data)
        {
            // Anchors change what anchoredPosition means, so localPosition is restored afterwards
            // to stop the frame jumping when anchors are swapped.
            var localPos = frameBtn.transform.localPosition; // keep the position
            frameRectTransform.anchorMin = data.anchorMin;
            frameRectTransform.anchorMax = data.anchorMax;
            frameBtn.transform.localPosition = localPos;
        }

        private void Move(RectTransformData data)
        {
            ChangeAnchor(data);
            // Resolve the target anchored position into a localPosition for the tween.
            var startPos = frameBtn.transform.localPosition;
            frameRectTransform.anchoredPosition3D = data.anchoredPosition3D;
            var targetPos = frameBtn.transform.localPosition;
            // Puts the frame back at its start before tweening, so it does not flash at the target
            // position for a frame.
            frameBtn.transform.localPosition = startPos;
            iTween.MoveTo(frameBtn.gameObject, iTween.Hash(
                "islocal", true,
                "position", targetPos,
                "oncomplete", (Action)OnMoveCompleted));
            // Scale and rotation tween alongside the move, but only the move tween reports
            // completion.
            iTween.ScaleTo(frameBtn.gameObject, iTween.Hash("scale", data.localScale));
            iTween.RotateTo(frameBtn.gameObject, iTween.Hash("rotation", data.localEulerAngles));
        }

        private void OnShareVideoClicked()
        {
            if (OnShareVideoClickedEvent != null)
            {
                OnShareVideoClickedEvent();
            }
        }

        private void OnShareImageClicked()
        {
            if (OnShareImageClickedEvent != null)
            {
                OnShareImageClickedEvent();
            }
        }

        private void OnMoveCompleted()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                gameObject.SetActive(false);
                return;
            }
            
            // A finished hide clears both flags so the next tap can open the panel again; a
            // finished show reveals the sub buttons.
            if (isHidingShareInfo)
            {
                isHidingShareInfo = false;
                isShowingShareInfo = false;
            }
            else
            {
                UpdateSubButtonVisible(true);
            }
        }

        private void UpdateSubButtonVisible(bool isVisible)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                gameObject.SetActive(false);
                return;
            }
            
            buttonPanel.SetActive(isVisible);
            closeBtn.gameObject.SetActive(isVisible);
            // The Share label is shown only while the sub buttons are hidden, so the two never
            // appear together.
            shareText.gameObject.SetActive(!isVisible);
        }

        public void UpdateImage(Texture2D tex)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                gameObject.SetActive(false);
                return;
            }
            
            shareImage.texture = tex;
        }

        public void UpdateShareButton(bool isVideoReady)
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                gameObject.SetActive(false);
                return;
            }
            
            // The video share button is shown only when a video is ready; the image button is not
            // changed here.
            shareVideoBtn.gameObject.SetActive(isVideoReady);
        }

        public void OnAndroidBackClicked()
        {           
            // Android back closes the panel the same way as the close button and does nothing when
            // the panel is not shown.
            OnRequestCloseShareInfo();
        }
    }
}
