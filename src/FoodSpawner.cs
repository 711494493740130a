/*
 * Keeps a pool of FoodController objects parented under this spawner. Food is placed from FoodData
 * by reusing a listed controller whose FoodId is -1, or by instantiating SpawnPrefab when none is
 * free. Removal hides a controller rather than destroying it. Bulk spawning and bulk removal run
 * as coroutines through GameObjectUtil.ExecuteInBatches, and counters track how many of each are
 * running.
 */
using EatMe.Food;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Calleza.Packets;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

public class FoodSpawner : MonoSingleton<FoodSpawner> {

  protected readonly List<FoodController> spawnedFood = new List<FoodController>();

  public FoodController SpawnPrefab;

  protected virtual float DefaultFoodRadius => GameDataContainer.WorldData.DefaultFoodRadius;

  private int removeFoodCoroutineCount;
  private int spawnFoodCoroutineCount;
  /// <summary>
  /// True while at least one StartRemoveAllFood coroutine is still running.
  /// </summary>
  private bool IsRemoveAllFoods => removeFoodCoroutineCount > 0;

  protected void FoodsEaten(short[] foodIds, long eaterId = -1) {
    foreach (var id in foodIds) {
      FoodEaten(id, eaterId);
    }
  }

  protected void FoodEaten(long foodId, long eaterId = -1) {
    var foodController = GetFoodController(foodId);
    if (foodController != null) {
      RemoveFood(foodController);
    }
  }

  public void RespawnEatenFood(List<short> eatenFood, IEnumerable<FoodData> newFood) {
    eatenFood.ForEach(id => RemoveFoodById(id));
    newFood.ToList().ForEach(data => CreateFoodParticle(data));
  }

  public void SpawnFood(FoodData[] foodData) {
    StartCoroutine(StartSpawningFood(foodData));
  }

  protected void RemoveFoodById(short foodId) {
    var foodController = GetFoodController(foodId);
    if (foodController != null) {
      foodController.gameObject.name = "Food";
      foodController.Hide();
    }
  }

  protected void RemoveFood(FoodController food) {
    // StartRemoveAllFood empties spawnedFood before its batches run, so the controllers it passes
    // here are no longer listed and get destroyed. Listed ones are hidden for reuse.
    if (IsRemoveAllFoods && !spawnedFood.Contains(food)) {
      Destroy(food.gameObject);
    } else {
      food.gameObject.name = "Food";
      food.Hide();
    }
  }

  protected FoodController GetFoodController(long foodId = -1) {
    // Returns null when no controller matches.
    return spawnedFood.FirstOrDefault(food => food.FoodId == foodId);
  }

  protected FoodController GetPooledController() {
    return spawnedFood.FirstOrDefault(food => food.FoodId == -1);
  }

  protected void CreateFoodParticle(FoodData food) {
    var foodController = GetPooledController();
    if (foodController == null) {
      foodController = CreateNewFoodParticle();
    }

    foodController.UpdateController(food);
  }

  protected FoodController CreateNewFoodParticle() {
    var foodController = Instantiate(SpawnPrefab);
    // Multiplies the prefab's own scale, e.g. a scale of 1 with radius 0.5 gives 0.5.
    foodController.transform.localScale *= DefaultFoodRadius;
    foodController.transform.SetParent(transform);

    // Listing the new controller lets later FoodId lookups and pool reuse find it.
    spawnedFood.Add(foodController);
    return foodController;
  }

  public void RemoveAllFood(bool forceCleanup) {
    if (forceCleanup) {
      spawnedFood.ForEach(food => RemoveFood(food));
    } else {
      StartCoroutine(StartRemoveAllFood());
    }
  }

  protected IEnumerator StartRemoveAllFood() {
    removeFoodCoroutineCount++;
    Debug.LogFormat("=== StartRemoveAllFood : {0} ===", removeFoodCoroutineCount);

    // After the list is cleared, spawns made during this removal instantiate new controllers
    // instead of picking up ones queued for destruction.
    var removedFood = spawnedFood.ToList();
    spawnedFood.Clear();

    yield return StartCoroutine(GameObjectUtil.ExecuteInBatches(removedFood, RemoveFood, int.MaxValue, "Food"));
    removeFoodCoroutineCount--;

    Debug.LogFormat("=== StartRemoveAllFood Finished : {0} remain ===", removeFoodCoroutineCount);
  }

  protected IEnumerator StartSpawningFood(FoodData[] foodData) {
    spawnFoodCoroutineCount++;
    Debug.LogFormat("=== StartSpawningFood : {0} ===", spawnFoodCoroutineCount);
    // The counter drops only after every batch has finished.
    yield return StartCoroutine(GameObjectUtil.ExecuteInBatches(foodData.ToList(), CreateFoodParticle, int.MaxValue, "Food"));
    spawnFoodCoroutineCount--;
    Debug.LogFormat("=== StartSpawningFood Finished: {0} remain ===", spawnFoodCoroutineCount);
  }
}
