/*
 * Displays one food item with a random sprite at a server-given position. FoodId holds
 * DISABLED_FOOD_ID (-1) while the object is free, and that value drives IsUsing. UpdateController
 * claims the object for a food id and Hide releases it.
 */
using System;
using UnityEngine;
using Calleza.Packets;

namespace EatMe.Food
{
	public class FoodController : MonoBehaviour
	{
		public const long DISABLED_FOOD_ID = -1;
		public Sprite[] foodArts;
		const float suctionTime = 0.2f;

		SpriteRenderer spriteRenderer;

		public long FoodId { get; private set; }
		public bool IsUsing { get { return FoodId != DISABLED_FOOD_ID; } }

		void Awake ()
		{
			FoodId = DISABLED_FOOD_ID;
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			RandomFoodArt();
		}


		public void RandomFoodArt()
		{
			// The integer Random.Range excludes its upper bound, so idx runs from 0 to
			// foodArts.Length - 1.
			int idx = UnityEngine.Random.Range(0, foodArts.Length);
			spriteRenderer.sprite = foodArts [idx];
		}
	
		public void UpdateController (FoodData data)
		{
			RandomFoodArt();
			gameObject.name = "Food_" + data.FoodId;

			FoodId = data.FoodId;

			// Only X and Y come from the data; depth is fixed at 0.
			transform.position = new Vector3(data.Position.X, data.Position.Y, 0);
			spriteRenderer.enabled = true;
		}

		public void Hide ()
		{
			FoodId = DISABLED_FOOD_ID;
			spriteRenderer.enabled = false;
		}
	}
}
