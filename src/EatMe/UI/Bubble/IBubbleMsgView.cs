/*
 * Speech bubble message contract: it is set up with BubbleMsgViewData, after which its text,
 * parent, pointing target and position can change, and it raises an OK button click.
 */
using System;
using BranoVex.Util;
using UnityEngine;


namespace EatMe.UI.Bubble
{
    public interface IBubbleMsgView : IView
    {
        void Init(BubbleMsgViewData data);
        void Show(bool flag);
        void SetText(string text);
        void SetParent(Transform parent);
        void BringToFront();
        void SetFishAndButtonVisible(bool flag);

        void SetPointingTransform(Transform trm);
        void SetLocalPosition(Vector3 local);

        event Action OnOkButtonClicked;
    };
}
