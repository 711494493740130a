/*
 * Loads and releases lobby fish prefabs through the shared ResourcesController, keyed by the fish
 * type's name with the LobbyFish path format.
 */
using EatMe.Character;
using UnityEngine;

namespace EatMe.Util
{
    public class LobbyFishResources : ResourcesController<LobbyFishResources, GameObject>
    {
        private const string LOBBY_FISH_FORMAT = "LobbyFish/{0}";

        public GameObject GetPrefab(FishType fishType)
        {
            return LoadResource(LOBBY_FISH_FORMAT, fishType.ToString());
        }

        public void ReleasePrefab(FishType fishType)
        {
            ReleaseResource(fishType.ToString());
        }
    }
}
