using EatMe.Character;

namespace EatMe.FishCollection
{
	/// <summary>
	/// One skin slot of a fish. Name and Desc are localized by FishSet; Cost is the shop price in
	/// premium currency, and a free skin that is not owned is hidden.
	/// </summary>
	public class FishSkinInfo
	{
		public FishType fishType;
		public sbyte skinId;
		public bool Owned;
		public int Cost;
		public string Name;
		public string Desc;
	}
}
