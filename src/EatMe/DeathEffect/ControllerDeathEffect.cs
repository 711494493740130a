/*
 * Pooled death-effect item keyed by a numeric id. SetData copies the id from DeathData, and that
 * id is the key FishDeathEffectSpawner uses to find the item again. DisableDeathEffect waits the
 * given delay and then asks the spawner singleton to remove the item by that id.
 */
using System.Collections;
using UnityEngine;
using System;
using EatMe.Pool;

namespace EatMe.DeathEffect {
    public class ControllerDeathEffect : MonoBehaviour, IPoolItem<DeathData>
    {
		private long id;
        public Animator animator;

        public event Action OnDestroyed;
        public long Id => id;

        public void SetData(DeathData data)
        {
            this.id = data.id;
        }

        public void SetSize(Vector3 size)
        {
            this.transform.localScale = size;
            animator.Rebind(); // needed to force animacy to restart from beginning
        }

        public void DisableDeathEffect(float delay = 0)
        {
            StartCoroutine(DisableEffect(delay));
        }

        IEnumerator DisableEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            FishDeathEffectSpawner.GetInstance().RemoveDeathEffect(id);
        }
    }
}
