/*
 * Profile popup contract filled with a player's public info and stats, with a close event.
 */
using System;
using Calleza.Packets;
using BranoVex.Util;

namespace EatMe.Profile
{
    
    public interface IProfilePopupView : IView
    {
        event Action OnRequestClose;

        void SetProfileData(EMPublicPlayerInfoPD publicProfileInfo, EatMePlayerStatsPD playerStats);
    }
}
