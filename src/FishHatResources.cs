/*
 * Loads hat sprites by id from Resources on first request and caches them, so repeat requests
 * return the cached sprite. The cache exists only after Awake; OnDestroy unloads and clears every
 * cached sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FishHatResources : MonoBehaviour
{
    protected const string HAT_PATH_FORMAT = "hats/hat_{0}";

    protected Dictionary<int, Sprite> hatResources = null;

    void Awake()
    {
        hatResources = new Dictionary<int, Sprite>();
    }

    public Sprite GetHatSprite(int hat_id)
    {
        // Negative ids return null with no lookup and no warning.
        if (hat_id >= 0)
        {
            Sprite loadedSprite = null;

            if(!hatResources.TryGetValue(hat_id, out loadedSprite))
            {
                // For id 3 the path is hats/hat_3.
                loadedSprite = Resources.Load<Sprite>(string.Format(HAT_PATH_FORMAT, hat_id));
                // Failed loads aren't cached, so a missing id is retried and warns on every call.
                if(loadedSprite!=null)
                {
                    hatResources.Add(hat_id, loadedSprite);
                }
                else
                {
                    Debug.LogWarningFormat("Failed to load hat sprite : {0}", hat_id);
                    return null;
                }
            }

            return loadedSprite;
        }

        return null;
    }

    void OnDestroy()
    {
        UnloadHatSprites();
    }

    void UnloadHatSprites()
    {
        // Keys are copied first because removing entries while enumerating Keys would throw.
        int[] keys = hatResources.Keys.ToArray();

        foreach(int key in keys)
        {
            Sprite loadedSprite = null;
            if(hatResources.TryGetValue(key, out loadedSprite))
            {
                Resources.UnloadAsset(loadedSprite);
            }

            hatResources.Remove(key);
        }
    }
}
