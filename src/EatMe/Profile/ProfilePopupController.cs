/*
 * Opens the profile popup: the data is pushed to the view before the popup is shown, and the
 * view's close request hides it.
 */
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.Profile
{
    public class ProfilePopupController : PopupViewController<ProfilePopupController, IProfilePopupView>
    {
		protected override void Awake()
		{
			base.Awake();
			View.OnRequestClose += Hide;
		}

	    internal void Show(EMPublicPlayerInfoPD publicInfo, EatMePlayerStatsPD stats)
	    {
            View.SetProfileData(publicInfo, stats);
            Show();
	    }
    }
}
