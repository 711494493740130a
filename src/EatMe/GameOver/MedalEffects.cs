using UnityEngine;

namespace EatMe.GameOver
{
    /// <summary>
    /// The particles of a medal (gold, silver or bronze) shown over the results when the player
    /// finishes in the top three.
    /// </summary>
    public class MedalEffects : MonoBehaviour
    {
        public void PlayActive(bool active)
        {
            gameObject.SetActive(active);
            foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (active)
                {
                    particles.Play();
                }
                else
                {
                    particles.Stop();
                }
            }
        }
    }
}
