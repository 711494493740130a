// Part of the stand-in for the game's servers: the fish collection. Selecting the fish to play
// and its skin, the skins bought, and evolving: breeding an evolution with its items, finishing it
// at once for premium currency, and claiming it once bred.
using System;
using System.Linq;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>
        /// Premium currency per minute of breeding left that claiming at once costs: the client
        /// shows this rate (ConfigService keeps it, as the settings packet has no field for it).
        /// </summary>
        public const float ClaimFishPerMinuteCost = 0.25f;

        /// <summary>The skins bought beyond each fish's free skin 0, after the collection.</summary>
        [OnAuthed]
        private void SendBoughtSkins(Connection connection)
        {
            connection.Send(new SM_BOUGHT_SKINS
            {
                skins = connection.Account.Fish.Values
                    .SelectMany(f => f.Skins.Where(s => s != 0).Select(s => new SM_BOUGHT_SKIN { fishId = f.FishId, skinId = s })).ToArray(),
            });
        }

        /// <summary>Only a fish the player owns is played; otherwise the selection stays.</summary>
        [PacketHandler]
        private void OnSelectFish(Connection connection, CM_SELECT_FISH packet)
        {
            var account = connection.Account;
            if (account.CollectedFish.Any(f => f.FishId == packet.fishId))
            {
                account.SelectedFish = packet.fishId;
            }
            connection.Send(new SM_SELECTED_FISH { fishId = account.SelectedFish });
        }

        /// <summary>Only a skin the player owns is worn; the answer names the skin worn.</summary>
        [PacketHandler]
        private void OnSelectSkin(Connection connection, CM_SELECT_SKIN packet)
        {
            var fish = connection.Account.GetFish(packet.fishId);
            if (fish == null)
            {
                return;
            }
            if (fish.Skins.Contains(packet.skinId))
            {
                fish.SkinId = packet.skinId;
            }
            connection.Send(new SM_SELECT_SKIN { fishId = fish.FishId, skinId = fish.SkinId });
        }

        /// <summary>
        /// A skin bought from the shop (a SKIN product: item id fish * 4 + skin, productExtraVal the
        /// fish, productExtraVal2 the skin, as the client reads them); the client then asks to wear it.
        /// </summary>
        public void GiveSkin(Connection connection, sbyte fishId, sbyte skinId)
        {
            connection.Account.GetFish(fishId).Skins.Add(skinId);
            connection.Send(new SM_BOUGHT_SKIN { fishId = fishId, skinId = skinId });
        }

        /// <summary>Breeding starts when the evolution is locked and its items are there; they are spent.</summary>
        [PacketHandler]
        private void OnUnlockFish(Connection connection, CM_UNLOCK_FISH packet)
        {
            var account = connection.Account;
            var evo = EvolutionOf(account, packet);
            var result = evo == null || evo.State != FishEvolutionState.LOCKED ? FishUnlockResult.INVALID
                : EvolutionDefOf(packet).unlockCosts.All(c => OwnedItemCount(account, c.itemId) >= c.amount) ? FishUnlockResult.SUCCESS
                : FishUnlockResult.NOT_ENOUGH_ITEMS;
            if (result == FishUnlockResult.SUCCESS)
            {
                foreach (var cost in EvolutionDefOf(packet).unlockCosts)
                {
                    account.Items[cost.itemId] = (short)(account.Items[cost.itemId] - cost.amount);
                    connection.Send(new SM_ITEM_INFO { itemId = cost.itemId, amount = account.Items[cost.itemId] });
                }
                evo.State = FishEvolutionState.BREEDING;
                evo.BreedingEndMs = NowMs() + EvolutionDefOf(packet).breedingTimeSec * 1000L;
            }
            AnswerEvolution(connection, packet, evo, result, new SM_UNLOCK_FISH_RESULT { fishId = packet.fishId, evolutionId = packet.evolutionId, result = result });
        }

        /// <summary>A breeding evolution is claimed at once for the premium currency its time left costs.</summary>
        [PacketHandler]
        private void OnClaimFishNow(Connection connection, CM_CLAIM_FISH_NOW packet)
        {
            var account = connection.Account;
            var evo = EvolutionOf(account, packet);
            var cost = evo == null ? 0 : (int)(ClaimFishPerMinuteCost * Math.Max(0, evo.BreedingEndMs - NowMs()) / 60000f);
            var result = evo == null || evo.State != FishEvolutionState.BREEDING ? FishUnlockResult.INVALID
                : account.PremiumCurrency < cost ? FishUnlockResult.NOT_ENOUGH_CONCURENCY : FishUnlockResult.SUCCESS;
            if (result == FishUnlockResult.SUCCESS)
            {
                account.PremiumCurrency -= cost;
                connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
                ClaimEvolution(evo);
            }
            AnswerEvolution(connection, packet, evo, result, new SM_CLAIM_FISH_RESULT { fishId = packet.fishId, evolutionId = packet.evolutionId, result = result });
        }

        /// <summary>A bred evolution is claimed only once its breeding time is over.</summary>
        [PacketHandler]
        private void OnClaimFish(Connection connection, CM_CLAIM_FISH packet)
        {
            var evo = EvolutionOf(connection.Account, packet);
            var result = evo != null && evo.State == FishEvolutionState.BREEDING && evo.BreedingEndMs <= NowMs()
                ? FishUnlockResult.SUCCESS : FishUnlockResult.INVALID;
            if (result == FishUnlockResult.SUCCESS)
            {
                ClaimEvolution(evo);
            }
            AnswerEvolution(connection, packet, evo, result, new SM_CLAIM_FISH_RESULT { fishId = packet.fishId, evolutionId = packet.evolutionId, result = result });
        }

        private static void ClaimEvolution(EvolutionState evo)
        {
            evo.State = FishEvolutionState.UNLOCKED;
            evo.BreedingEndMs = 0;
        }

        /// <summary>
        /// The client set the evolution's state before asking. A success brings the new state, then
        /// the result; a refusal brings the result (the client undoes its state), then the state
        /// the evolution really has.
        /// </summary>
        private void AnswerEvolution(Connection connection, CM_UNLOCK_FISH packet, EvolutionState evo, FishUnlockResult result, Packet answer)
        {
            var update = evo == null ? null : new SM_FISH_EVOLUTION_UPDATE
            {
                fishId = packet.fishId,
                evolution = packet.evolutionId,
                fishState = evo.State,
                fishFinishedBreedingTimeMs = evo.BreedingEndMs,
            };
            if (result == FishUnlockResult.SUCCESS)
            {
                connection.Send(update);
            }
            connection.Send(answer);
            if (result != FishUnlockResult.SUCCESS && update != null)
            {
                connection.Send(update);
            }
        }

        private EvolutionState EvolutionOf(Account account, CM_UNLOCK_FISH packet)
        {
            var fish = account.GetFish(packet.fishId);
            return fish != null && packet.evolutionId >= 0 && packet.evolutionId < fish.Evolutions.Length ? fish.Evolutions[packet.evolutionId] : null;
        }

        private EvolutionDef EvolutionDefOf(CM_UNLOCK_FISH packet)
        {
            return Data.Fish(packet.fishId).evolutions[packet.evolutionId];
        }

        private static short OwnedItemCount(Account account, short itemId)
        {
            short count;
            return account.Items.TryGetValue(itemId, out count) ? count : (short)0;
        }
    }
}
