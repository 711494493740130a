/*
 * Generic base for skin components: it caches the component of type T in Awake and clamps skin ids
 * into the sprites range, while subclasses assign the sprite.
 */
using UnityEngine;

namespace EatMe.Skins
{
    public class ControllerFishSkin<T> : MonoBehaviour, IFishSkin
    {
        public Sprite[] sprites;

        protected T _sprite;

        void Awake()
        {
            _sprite = GetComponent<T>();
        }

        public virtual void SetSkinType(sbyte skinId)
        {
        }

        protected sbyte SanitizeSkinId(sbyte skinId)
        {
            // With 4 sprites, 3 stays 3 while 4 or -1 becomes 0; an empty array also gives 0.
            return sprites.Length > skinId && skinId >= 0 ? skinId : (sbyte)0;
        }
    }
}
