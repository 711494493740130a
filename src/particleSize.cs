using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scales the particles of an effect with the size of what emits them: each particle system under
/// this object starts its particles at its authored start size times the given size.
/// </summary>
public class particleSize : MonoBehaviour
{
    private readonly Dictionary<ParticleSystem, float> authoredSizes = new Dictionary<ParticleSystem, float>();

    public void SetParticleSize(float size)
    {
        foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
        {
            float authoredSize;
            if (!authoredSizes.TryGetValue(particles, out authoredSize))
            {
                authoredSize = particles.main.startSizeMultiplier;
                authoredSizes[particles] = authoredSize;
            }

            var main = particles.main;
            main.startSizeMultiplier = authoredSize * size;
        }
    }
}
