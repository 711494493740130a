/*
 * Creates a Tapjoy placement named "Reward" when the component wakes, requests its content once
 * the SDK reports a connection, shows it as soon as content is ready, and turns a granted "Coins"
 * reward into a giveaway packet for the server. The handlers are attached to static TJPlacement
 * events, so they run for every placement in the app, and each one that acts checks the placement
 * name first.
 */
using UnityEngine;
using Calleza.Packets;
using TapjoyUnity;
using BranoVex.Network;
using BranoVex.Util;

namespace Assets.EatMe.Scripts.Tapjoy
{
    public class TapjoyPlacement : MonoBehaviour
    {
        TJPlacement rewardPlacement;

        void Awake()
        {
            // The placement has to exist before the connect callback below runs, because the
            // lambda reads this field when it fires.
            rewardPlacement = TJPlacement.CreatePlacement("Reward");

            // Content is requested only after the connect-success event, and again each time that
            // event fires.
            TapjoyUnity.Tapjoy.OnConnectSuccess += () =>
            {
                rewardPlacement.RequestContent();
            };

            TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TJPlacement.OnContentReady += HandlePlacementContentReady;
            TJPlacement.OnContentShow += HandlePlacementContentShow;
            TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
            TJPlacement.OnRewardRequest += HandleOnRewardRequest;
        }

        void HandlePlacementRequestSuccess(TJPlacement placement)
        {
        }

        void HandlePlacementRequestFailure(TJPlacement placement, string error)
        {
        }

        void HandlePlacementContentReady(TJPlacement placement)
        {
            // Ready events can arrive without usable content, so the placement is shown only when
            // content is actually available.
            if (!placement.IsContentAvailable())
            {
                return;
            }
            if (placement.GetName() == "Reward")
            {
                placement.ShowContent();
            }

        }

        void HandlePlacementContentShow(TJPlacement placement)
        {
        }

        void HandlePlacementContentDismiss(TJPlacement placement)
        {
        }

        void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
        {
            // Reward requests from other placements are ignored and left for their own handlers to
            // complete.
            if (placement.GetName() != "Reward")
                return;

            if (itemId == "Coins")
            {
                // The quantity is forwarded unchanged as the packet count; item ids other than
                // "Coins" send nothing.
                Server.INSTANCE.SendPacket(new CM_TAPJOY_GIVEAWAY { count = quantity });
            }

            // Every Reward request is marked completed, whether or not a packet was sent.
            request.Completed();
        }
    }
}
