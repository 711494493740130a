/*
 * Contract for a view that shows a fish bowl image chosen by its rarity.
 */
using Calleza.Enums;


namespace EatMe.FishBowl
{
    public interface IFishBowlView
    {
        void UpdateImage(FishBowlRarity type);
    };
};
