/*
 * Lists a fish's skins as selectable icons, puts a ring on the active one, and forwards an icon's
 * selection as OnSelectSkinEvent. UpdateFishSkins stores the array. UpdateSelectedSkin only moves
 * the ring by rebuilding the grid from that stored array, so UpdateFishSkins must come first.
 */
using EatMe.Tutorial;
using Calleza.Packets;
using System;
using System.Linq;

namespace EatMe.FishCollection {
	public class FishSetInfoSkinPanelOptionView : GridView<FishSkinIconView, FishSkinInfo>, IGetLobbyTutorialAction{
		public event Action<sbyte> OnSelectSkinEvent;

		int activeSkinId;
		FishSkinInfo[] skinInfos;

		public void UpdateFishSkins(FishSkinInfo[] arr, sbyte skinId) {
			skinInfos = arr;
			UpdateSelectedSkin(skinId);
		}

		public void UpdateSelectedSkin(int skinId) {
			activeSkinId = skinId;
			UpdateGrid(skinInfos);
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
			// Targets the last visible icon. Enumerable.Last throws when no item is active.
			return list.Last(item => item.gameObject.activeSelf).GetLobbyTutorialAction(state);
		}

		public void ShowLobby(bool flag) {
			list.ForEach(icon => {
				icon.ShowLobby(flag);
            });
		}

		protected override void UpdateItem(FishSkinIconView item, FishSkinInfo data) {
			// Every skin icon is drawn at evolution 0, and the ring marks only the skin whose id
			// matches activeSkinId.
			item.SetFishSkinIcon(data.fishType, 0, data.skinId);
			item.SetRingEnable(activeSkinId == data.skinId);
		}

		protected override void RegisterEvents(FishSkinIconView item) {
			item.OnSelectSkinEvent += OnSelectSkin;
		}

		void OnSelectSkin(sbyte skinId) {
			if (OnSelectSkinEvent != null) {
				OnSelectSkinEvent(skinId);
			}
		}
	}
}
