/*
 * Loads and releases in-game fish prefabs through the shared ResourcesController, keyed by the
 * fish type's name with the GameFish path format.
 */
using EatMe.Character;
using UnityEngine;

namespace EatMe.Util
{
    public class GameFishResources : ResourcesController<GameFishResources, GameObject>
    {
        private const string GAME_FISH_FORMAT = "GameFish/{0}";

        public GameObject GetPrefab(FishType fishType)
        {
            return LoadResource(GAME_FISH_FORMAT, fishType.ToString());
        }

        public void ReleasePrefab(FishType fishType)
        {
            ReleaseResource(fishType.ToString());
        }
    }
}
