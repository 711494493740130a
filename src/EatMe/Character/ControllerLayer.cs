using System.Collections.Generic;
using UnityEngine;

namespace EatMe.Character
{
    /// <summary>
    /// Moves all the renderers of a fish to a base sorting order together. Each renderer keeps its
    /// own order as an offset above the base, so the parts of the fish stay stacked as authored.
    /// </summary>
    public class ControllerLayer : MonoBehaviour
    {
        private readonly List<Renderer> renderers = new List<Renderer>();
        private readonly List<int> sortingOffsets = new List<int>();

        public int CurrentLayer { get; private set; }

        private void Awake()
        {
            AddSpriteRenderers(GetComponentsInChildren<Renderer>(true));
        }

        /// <summary>
        /// Renderers already known are skipped; new ones join at the current base.
        /// </summary>
        public void AddSpriteRenderers(Renderer[] arr)
        {
            foreach (var renderer in arr)
            {
                if (renderer == null || renderers.Contains(renderer))
                {
                    continue;
                }

                renderers.Add(renderer);
                sortingOffsets.Add(renderer.sortingOrder);
                renderer.sortingOrder = CurrentLayer + renderer.sortingOrder;
            }
        }

        public void UpdateRenderers(int baseLayer)
        {
            CurrentLayer = baseLayer;
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i] != null)
                {
                    renderers[i].sortingOrder = baseLayer + sortingOffsets[i];
                }
            }
        }
    }
}
