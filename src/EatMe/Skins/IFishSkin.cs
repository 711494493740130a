/*
 * Contract for applying a skin, chosen by sbyte id, to a fish.
 */
namespace EatMe.Skins
{
    public interface IFishSkin
    {
        void SetSkinType(sbyte skinId);
    }
}
