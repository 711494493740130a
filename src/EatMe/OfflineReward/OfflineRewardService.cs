/*
 * Queues offline rewards pushed by the server and shows them one by one in the lobby. A reward is
 * shown only in the LOBBY state, after any loading has finished and once the player has played at
 * least one game. Each time the reward popup is disabled or a reward is claimed, the next queued
 * reward is tried, so the popup chains through the queue.
 */
using BranoVex.Network.Packets;
using BranoVex.Network;
using BranoVex.Util;
using EatMe.GameState;
using EatMe.Leaderboard;
using EatMe.Scripts.GameData;
using System.Collections.Generic;
using Calleza.Enums;
using Calleza.Packets;

namespace EatMe.OfflineReward
{
    public class OfflineRewardService : Singleton<OfflineRewardService>
    {
        /// <summary>
        /// FIFO queue keyed by reward id; index 0 is shown next.
        /// </summary>
        private readonly List<SM_OFFLINE_REWARD> offlineRewards = new List<SM_OFFLINE_REWARD>();

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
            Singleton<GameStateService>.Instance.OnGameStateUpdated += TryShowOfflineReward;
            // Closing the popup shows the next queued reward.
            PopupController<OfflineRewardPopupController>.Instance.OnDisabled += ShowOfflineReward;
        }

        private void ShowOfflineReward()
        {
            // Drops the one-shot loading subscription made in TryShowOfflineReward, whichever path
            // called this.
            Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= ShowOfflineReward;

            if (offlineRewards.Count > 0 && GameDataContainer.PlayerData.PlayerStats.gamesPlayed > 0)
            {
                SM_OFFLINE_REWARD offlineReward = offlineRewards[0];
                PopupController<OfflineRewardPopupController>.Instance.Show(offlineReward);
                // Removed only after the popup has taken it, so the popup already holds the reward
                // while it is out of the queue.
                offlineRewards.RemoveAt(0);
                int rankUp;
                // Tournament rewards carry a rank gain in args[3]; a parsed value above zero also
                // opens the rank-up popup.
                if (offlineReward.rewardType == OfflineRewardType.TOURNAMENT && int.TryParse(offlineReward.args[3], out rankUp) && rankUp > 0)
                {
                    PopupController<TournamentRankUpPopupController>.Instance.Show(rankUp);
                }
            }
        }

        /// <summary>
        /// Marks this method for the listener registration done in OnInitialized.
        /// </summary>
        [PacketListener]
        private void OnReceivedOfflineReward(SM_OFFLINE_REWARD offlineReward)
        {
            Debug.Log("=== Received offline reward : " + offlineReward.rewardType);
            if (!PopupController<OfflineRewardPopupController>.Instance.IsShowingReward(offlineReward.id))
            {
                // Removing any entry with the same id first means a resent reward replaces the
                // queued copy instead of appearing twice.
                offlineRewards.RemoveAll(r => r.id == offlineReward.id);
                offlineRewards.Add(offlineReward);
            }
            TryShowOfflineReward(Singleton<GameStateService>.Instance.CurrentState);
        }

        private void TryShowOfflineReward(Calleza.Enums.GameState state)
        {
            if (state == Calleza.Enums.GameState.LOBBY)
            {
                if (Singleton<LoadingController>.Instance.isLoading)
                {
                    // Removing before adding keeps at most one subscription even when several
                    // packets arrive during loading.
                    Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= ShowOfflineReward;
                    Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += ShowOfflineReward;
                }
                else
                {
                    ShowOfflineReward();
                }
            }
        }

        public void ClaimOfflineReward(long id)
        {
            Server.INSTANCE.SendPacket(new CM_CLAIM_OFFLINE_REWARD
            {
                id = id
            });
            // Sends the claim, then shows the next reward if the lobby conditions hold.
            ShowOfflineReward();
        }
    }
}
