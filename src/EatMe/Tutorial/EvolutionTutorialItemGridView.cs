/*
 * Grid of item views for the evolution tutorial. UpdateItems passes the required-item statuses to
 * the base grid, and UpdateItem fills one view from one status.
 */
using UnityEngine;
using EatMe.FishCollection;

namespace EatMe.Tutorial
{
	public class EvolutionTutorialItemGridView : GridView<ItemView, ItemRequiredStatus>
	{
        public void UpdateItems(ItemRequiredStatus[] arr)
        {
            UpdateGrid(arr);
        }

        protected override void UpdateItem(ItemView item, ItemRequiredStatus data)
        {
            item.SetItemData(data);
        }
	}
}
