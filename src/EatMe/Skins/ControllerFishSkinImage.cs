/*
 * Applies a skin to a UI Image by clamping the id and assigning that sprite, so out-of-range ids
 * show the first sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Skins
{
    public class ControllerFishSkinImage : ControllerFishSkin<Image>
    {

        public override void SetSkinType(sbyte skinId)
        {
            base.SetSkinType(skinId);

            skinId = SanitizeSkinId(skinId);
            _sprite.sprite = sprites[skinId];
        }
    }
}
