/*
 * Applies a skin to a SpriteRenderer by clamping the id and assigning that sprite, so out-of-range
 * ids show the first sprite.
 */
using UnityEngine;

namespace EatMe.Skins
{
    public class ControllerFishSkinRenderer : ControllerFishSkin<SpriteRenderer>
    {
        public override void SetSkinType(sbyte skinId)
        {
            base.SetSkinType(skinId);

            skinId = SanitizeSkinId(skinId);
            _sprite.sprite = sprites[skinId];
        }
    }
}
