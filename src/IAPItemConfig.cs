using UnityEngine;

[System.Serializable]
public class IAPItemConfig {
	public Calleza.Enums.ProductType ProductType;
	public Sprite Icon;

	public string ProductId {
		get {
			// The id is built from the enum name in lower case, for example a value named Gold
			// gives "com.callezagames.eatme.gold".
			return string.Format("com.callezagames.eatme.{0}", ProductType.ToString().ToLower());
		}
	}
}
