/*
 * Handles the end of a death match. A packet listener stores the server's result on the world
 * frame update for its frame and acknowledges receipt to the server. Once enough games have been
 * played, it also raises several config counters. ExecuteDeatMatchEnd later turns off game
 * control, shows the game-over screen, applies the player's trophies and clears the stored result,
 * which makes HasDeathMatchEndPacket false again. The class also keeps the latest shop item list
 * and the result game type, and it passes fishbowl and profile requests on to other services.
 */
using System;
using System.Linq;
using EatMe.Config;
using EatMe.GameData;
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.UI.Game;
using EatMe.World;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.InAppPurchase;
using BranoVex.Network.Packets;
using UnityEngine;
using BranoVex.Util;
using EatMe.FishBowl;
using EatMe.Profile;
using EatMe.Scripts.GameData.PlayerData;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;
using BranoVex.Network;
using Debug = BranoVex.Util.Debug;


namespace EatMe.GameOver
{
    public class ServiceGameOver : Singleton<ServiceGameOver>
    {
        /// <summary>
        /// Frame update that holds the last received death-match end; OnGameOverStats sets it and
        /// ExecuteDeatMatchEnd clears it.
        /// </summary>
        private WorldFrameUpdate lastDeathMatchEndPacket;

        public ShopItem[] ShopItems;

        public bool HasDeathMatchEndPacket
        {
            get
            {
                // True only while a result is stored and WorldService still reports an update for
                // that frame.
                return this.lastDeathMatchEndPacket != null && WorldService.Instance.HasFrameUpdate(this.lastDeathMatchEndPacket.frame);
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this instance's [PacketListener] methods, such as OnGameOverStats, with
            // the server.
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        public GameType ResultGameType { get; private set; }


        private bool IsBattleCountUnlockedFeature(ConfigNames configName)
        {
            // Strict comparison: with a configured value of 5, gamesPlayed must be at least 6 for
            // the feature to count.
            return GameDataContainer.PlayerData.PlayerStats.gamesPlayed > ConfigService.Instance.GetConfigInt(configName);
        }


        [PacketListener]
        private void OnGameOverStats(Calleza.Packets.SM_DEATH_MATCH_END packet)
        {
            int frameId = packet.frameId;
            // Gets or creates the update for the packet's frame, so the result is attached to the
            // frame it arrived with.
            WorldFrameUpdate worldFrameUpdate = WorldService.Instance.getOrCreateWorldFrameUpdate(frameId);
            worldFrameUpdate.DeathMatchEnd = packet;
            this.lastDeathMatchEndPacket = worldFrameUpdate;
            Server.INSTANCE.SendPacket(new CM_LAST_GAME_RESULT_RECEIVED());

            if(IsBattleCountUnlockedFeature(ConfigNames.BATTLE_COUNT_TO_UNLOCK_LOSE_COUNT))
            {
                // Zero-based position in the results, so with RANK_DEFINE_AS_LOSE at 2 the fourth
                // place (index 3) and below add a loss; -1 means the player has no entry.
                int myRank = Array.FindIndex(packet.result, r => r.ownerId == GameDataContainer.PlayerData.PlayerId);
                if(myRank > ConfigService.Instance.GetConfigInt(ConfigNames.RANK_DEFINE_AS_LOSE))
                {
                    ConfigService.Instance.AddCount(ConfigNames.PLAYER_LOSE_COUNT);
                }
            }

            // A game counts as having no split when the in-game split counter is still zero; the
            // skill and evo checks below follow the same pattern.
            if (IsBattleCountUnlockedFeature(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SPLIT_COUNT) &&
                ConfigService.Instance.GetConfigInt(ConfigNames.SPLIT_IN_GAME_COUNT) == 0)
            {
                ConfigService.Instance.AddCount(ConfigNames.HAVENT_SPLIT_IN_GAME_COUNT);
            }

            if (IsBattleCountUnlockedFeature(ConfigNames.BATTLE_COUNT_TO_UNLOCK_SKILL_COUNT) &&
                ConfigService.Instance.GetConfigInt(ConfigNames.USE_SKILL_IN_GAME_COUNT) == 0)
            {
                ConfigService.Instance.AddCount(ConfigNames.HAVENT_USE_SKILL_IN_GAME_COUNT);
            }

            if (IsBattleCountUnlockedFeature(ConfigNames.BATTLE_COUNT_TO_UNLOCK_EVO_COUNT) &&
                ConfigService.Instance.GetConfigInt(ConfigNames.EVO_IN_GAME_COUNT) == 0)
            {
                ConfigService.Instance.AddCount(ConfigNames.HAVENT_EVO_IN_GAME_COUNT);
            }
        }

        public void ExecuteDeatMatchEnd(SM_DEATH_MATCH_END packet)
        {
            // Game movement and game control are switched off before the game-over screen is
            // enabled and filled from the packet.
            GameMovementController.Instance.SetActive(false);
            GameController.Instance.SetActive(false);
            GameOverController.Instance.Enable();
            GameOverController.Instance.ShowGameOver(packet);
            GameStateService.Instance.ChangeCanvasRenderModeToCamera();

            // Trophies are updated only when the player has an entry in the results; the
            // tournament flag comes from config.
            DeathMatchEndEntry myEntry = packet.result.FirstOrDefault(r => r.ownerId == GameDataContainer.PlayerData.PlayerId);
            if(myEntry != null)
            {
                PlayerGameDataService.Instance.UpdateTrophies(myEntry.trophies, ConfigService.Instance.GetConfigBool(ConfigNames.BATTLE_TOURAMENT_MODE));
            }


            // Clearing the stored result makes HasDeathMatchEndPacket false until the next end
            // packet arrives.
            lastDeathMatchEndPacket = null;
        }

        public void SwapFishBowl(sbyte slotId)
        {
            Debug.Log("Swapping fishbowls");
            Server.INSTANCE.SendPacket(new CM_SWAP_EXTRA_FISHBOWL{slotId = slotId});
        }

        public void UnlockFishBowlForceFully(sbyte slotId, bool byVideo = false)
        {
            FishBowlService.Instance.RequestForceOpenFishBowl(slotId, byVideo, false);
        }

        public void RequestProfile(long id)
        {
            ProfileService.Instance.RequestProfilePopupInfo(id, true);
        }

        public void UpdateShopItemList(ShopItem[] items)
        {
            // Stores the array reference as given; ShellPurchasePopupController reads this field
            // each time it shows.
            ShopItems = items;
        }

        public void SetGameType(GameType type)
        {
            ResultGameType = type;
        }
    }
}
