/*
 * Fills one statistics row with a name and a value and stripes its background by sibling position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
	public class FishInfoItemView : MonoBehaviour
	{
		public Image background;
		public Text title;
		public Text value;

		private Color color;
		
		private void Awake()
		{
			color = background.color;
		}

		public void SetItemInfo(FishStatisticsItem info)
		{
			// Even sibling indexes get alpha 1 and odd ones 0, while the RGB cached in Awake is
			// kept.
			color.a = (transform.GetSiblingIndex() + 1) % 2;
			background.color = color;
			
			title.text = info.Name;
			value.text = info.Statistics;
		}
	}
}
