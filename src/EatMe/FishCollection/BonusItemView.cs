/*
 * Draws one FishBonusInfo into an icon, a name and a description. The row is hidden for
 * BonusType.NONE. A locked bonus grays its icon and background and uses LockedDescColor for the
 * description.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
	public class BonusItemView : MonoBehaviour 
	{
		public Color LockedDescColor;
        public Color UnlockedDescColor;

		[SerializeField]
		public Image BonusIcon;
		[SerializeField]
		public Image BonusIconBG;
		[SerializeField]
		public Text BonusName;
		[SerializeField]
		public Text BonusDesc;
        
        public void UpdateBonusItem(FishBonusInfo info)
		{
			// Deactivation for NONE still lets the remaining fields be filled below.
			gameObject.SetActive(info.bonusType != Calleza.Enums.BonusType.NONE);
			BonusIcon.sprite = GetIcon(info.bonusType);
			BonusName.text = info.BonusName;
			BonusDesc.text = info.BonusDesc;
            BonusDesc.color = info.IsLocked ? LockedDescColor : UnlockedDescColor;
            BonusIcon.color = info.IsLocked ? Color.gray : Color.white;
            BonusIconBG.color = info.IsLocked ? Color.gray : Color.white;
        }

        private Sprite GetIcon(Calleza.Enums.BonusType type)
        {
            // Icons come from the ResourcesService singleton, keyed by bonus type.
            return BranoVex.Util.Singleton<ResourcesService>.Instance.GetBonusIcon(type);
        }
    }
}
