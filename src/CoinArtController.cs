/*
 * Caches every child SpriteRenderer on Awake so SetCoinSpritesEnable can show or hide all of the
 * coin's art together.
 */
using UnityEngine;

public class CoinArtController : MonoBehaviour
{
    public byte CoinType = 0;
    private SpriteRenderer[] spritesRenderer;

    void Awake()
    {
        spritesRenderer = this.GetComponentsInChildren<SpriteRenderer>();
    }

    public void SetCoinSpritesEnable(bool enabled)
    {
        foreach (var sprite in spritesRenderer)
            sprite.enabled = enabled;
    }

}
