/*
 * Init applies the flip, the fish-and-button visibility and the pointing target from a
 * BubbleMsgViewData. LateUpdate then copies the target's world position each frame, and
 * SetLocalPosition drops the target to pin the bubble at a fixed local spot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Bubble
{
    /// <summary>
    /// The bubble: a message on a background that can be flipped so its tail points the other
    /// way, optionally with the speaking fish and its OK button. While it has a pointing target it
    /// stays on it.
    /// </summary>
    public class BubbleMsgView : MonoBehaviour, IBubbleMsgView
    {
        public RectTransform background;
        public Text message;
        public GameObject fish;
        public Button okButton;

        public event Action OnOkButtonClicked;

        private Transform pointingTarget;

        void Awake()
        {
            okButton.onClick.AddListener(OkButtonClicked);
        }

        void LateUpdate()
        {
            // LateUpdate runs after the Update calls, so the bubble lands where the target ended
            // up this frame. With no target, the bubble stays where it is.
            if (pointingTarget != null)
            {
                transform.position = pointingTarget.position;
            }
        }

        public void Init(BubbleMsgViewData data)
        {
            // Only the background is mirrored, with scale -1 on a flipped axis. For example, FlipX
            // true and FlipY false give (-1, 1, 1).
            background.localScale = new Vector3(data.FlipX ? -1f : 1f, data.FlipY ? -1f : 1f, 1f);
            SetFishAndButtonVisible(data.ShowFish);
            SetPointingTransform(data.PointingTarget);
        }

        public void Show(bool flag)
        {
            gameObject.SetActive(flag);
        }

        public void SetText(string text)
        {
            message.text = text;
        }

        public void SetParent(Transform parent)
        {
            // Passing false keeps the local position, rotation and scale, so the bubble is laid
            // out relative to its new parent.
            transform.SetParent(parent, false);
        }

        public void BringToFront()
        {
            transform.SetAsLastSibling();
        }

        public void SetFishAndButtonVisible(bool flag)
        {
            fish.SetActive(flag);
            okButton.gameObject.SetActive(flag);
        }

        public void SetPointingTransform(Transform trm)
        {
            pointingTarget = trm;
            if (pointingTarget != null)
            {
                // Moving the bubble at once avoids showing it for one frame at its old spot before
                // LateUpdate catches up.
                transform.position = pointingTarget.position;
            }
        }

        public void SetLocalPosition(Vector3 local)
        {
            // The target is cleared first; otherwise LateUpdate would overwrite this position.
            pointingTarget = null;
            transform.localPosition = local;
        }

        private void OkButtonClicked()
        {
            if (OnOkButtonClicked != null)
            {
                OnOkButtonClicked();
            }
        }
    }
}
