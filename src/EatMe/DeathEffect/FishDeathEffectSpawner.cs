/*
 * Pool spawner for death effects, reached through GetInstance. On Start it warms the pool by
 * spawning ids 0 to 6 one frame apart and then disabling them all. GetDeathEffect spawns an effect
 * for an id and names the object after that id. RemoveDeathEffect looks the effect up by id and
 * disables it.
 */
using EatMe.Pool;
using System.Collections;
using UnityEngine;

namespace EatMe.DeathEffect
{
    public class FishDeathEffectSpawner : PoolSpawner<ControllerDeathEffect, DeathData>
    {
        /// <summary>
        /// Just to avoid any typecast error, copy this method
        /// and override it to access your custom instance
        /// </summary>
        public static FishDeathEffectSpawner GetInstance() {
            // The as cast yields null when the shared Instance is not a FishDeathEffectSpawner.
            return Instance as FishDeathEffectSpawner;
        }

        void Start() {
            StartCoroutine(CacheDeathEffects());
        }

        IEnumerator CacheDeathEffects()
        {
            for (int i = 0; i < 7; i++)
            {
                GetDeathEffect(i);
                // Yielding between spawns spreads the seven spawns across seven frames.
                yield return 0;
            }
            DisableAllItems(false);
        }

        public ControllerDeathEffect GetDeathEffect(long deathId)
        {
            var effect = SpawnItem(new DeathData {
                id = deathId
            });
            effect.gameObject.name = "DeathEffect_" + deathId;
            return effect;
        }
        public void RemoveDeathEffect(long deathId) {
            Disable(GetItem(deathId));
        }

        public void RemoveAllDeathEffects() {
            DisableAllItems(false);
        }
    }
}
