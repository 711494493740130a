/*
 * Hooks the bonus popup view's close event to Hide, and shows the popup after filling its rows
 * from the given bonus infos.
 */
using EatMe.Scripts.Util;
using BranoVex.Util;
using Calleza.Enums;

namespace EatMe.Popup
{
    using EatMe.FishCollection;

    public class BonusPopupController : PopupViewController<BonusPopupController,BonusPopupView>
    {
        protected override void Awake()
        {
            base.Awake();
            View.OnCloseClickedEvent += Hide;
        }

        public void ShowBonusPopup(FishBonusInfo[] items)
        {
            View.DisplayBonusPopupView(items);
            Show();
        }
    }
}
