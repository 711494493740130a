/*
 * Singleton that subscribes to Tapjoy SDK events when initialized, creates the offer-wall and
 * starter-pack placements after a successful connect, and gives the UI show and readiness checks.
 * Both placement fields stay null until the connect succeeds, which is why the public methods test
 * for null. Dismissing any placement requests new content for both. A starter-pack purchase
 * request is handed to the in-app purchase service, and OnStarterPackContentReady tells listeners
 * when starter-pack content is ready.
 */
using System;
using UnityEngine;

using BranoVex.InAppPurchase;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;

namespace EatMe.Tapjoy
{
    public class TapjoyService : BranoVex.Util.Singleton<TapjoyService>
    {
        #region MemberVariables

        private TapjoyUnity.TJPlacement offerWallPlacement;
        private TapjoyUnity.TJPlacement starterPack;

        /// <summary>
        /// Handlers compare against this name because the static placement events fire for every
        /// placement, including ones created in other classes.
        /// </summary>
        private readonly string starterPackName = "StarterPack";

        public event Action OnStarterPackContentReady;

        #endregion

        #region Initialize

        /// <summary>
        /// Handlers are attached here rather than on connect so that OnSuccessfullyConnected is
        /// subscribed before the SDK reports the connection.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            TapjoyUnity.TJPlacement.OnRequestSuccess
                    += OnContentRequestSuccess;
            TapjoyUnity.TJPlacement.OnRequestFailure += OnRequestFailure;
            TapjoyUnity.TJPlacement.OnContentReady += OnContentReady;
            TapjoyUnity.TJPlacement.OnContentDismiss += OnContentDismiss;
            TapjoyUnity.Tapjoy.OnConnectSuccess += OnSuccessfullyConnected;
            TapjoyUnity.Tapjoy.OnConnectFailure += OnFailedToConnectToTapjoy;
            TapjoyUnity.Tapjoy.OnSetUserIDFailure += OnSetUserIDFailure;
            TapjoyUnity.TJPlacement.OnPurchaseRequest += OnPurchaseRequest;
        }

        private void OnSetUserIDFailure(string errorMessage)
        {
            BranoVex.Util.Debug.LogWarningFormat("Tapjoy Set UserId Failed : {0}", errorMessage);
            // Each failure triggers another SetUserID call with the player's id as a string.
            TapjoyUnity.Tapjoy.SetUserID(GameDataContainer.PlayerData.PlayerId.ToString());
        }

        void OnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId)
        {
            BranoVex.Util.Debug.Log("Tapjoy Content is now ready to Purchase! " + placement.GetName() + " ID :: " + productId);
            if (placement.GetName() == starterPackName)
            {
                // The product id from Tapjoy goes straight to the purchase service; purchase
                // requests from other placements are only logged.
                MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(productId);
            }

        }

        void OnContentDismiss(TapjoyUnity.TJPlacement placement)
        {
            BranoVex.Util.Debug.Log("Tapjoy offerwall closed, requesting new content");
            // Runs on dismissal of any placement and refreshes both of these, so content is ready
            // for the next show.
            offerWallPlacement.RequestContent();
            starterPack.RequestContent();
        }

        void OnFailedToConnectToTapjoy()
        {
            BranoVex.Util.Debug.LogWarning("Tapjoy Failed to connect to tapjoy");
        }

        void OnSuccessfullyConnected()
        {
            BranoVex.Util.Debug.Log("Tapjoy successfully connected!");
            // Each connect success creates new placement objects that replace any earlier ones.
            offerWallPlacement = TapjoyUnity.TJPlacement.CreatePlacement("OfferWallRequest");
            offerWallPlacement.RequestContent();

            starterPack = TapjoyUnity.TJPlacement.CreatePlacement(starterPackName);
            starterPack.RequestContent();
        }

        void OnRequestFailure(TapjoyUnity.TJPlacement placement, string error)
        {
            BranoVex.Util.Debug.LogWarning("Failed to request Tapjoy content! " + placement.GetName() + " error : " + error);
        }

        void OnContentReady(TapjoyUnity.TJPlacement placement)
        {
            BranoVex.Util.Debug.Log("Tapjoy Content is now ready to show! " + placement.GetName());
            // The null check covers the case with no subscribers, when the event field is null.
            if (placement.GetName() == starterPackName && OnStarterPackContentReady != null)
                OnStarterPackContentReady();
        }

        void OnContentRequestSuccess(TapjoyUnity.TJPlacement placement)
        {
            BranoVex.Util.Debug.Log("Tapjoy Content Request Success: " + placement.GetName());
        }

        #endregion

        #region Publicmethods

        public void ShowOfferWall()
        {
            // When nothing is loaded, the call only logs, and the caller is not told.
            if (offerWallPlacement != null && offerWallPlacement.IsContentAvailable())
            {
                BranoVex.Util.Debug.Log("Calling Tapjoy Show Content!");
                offerWallPlacement.ShowContent();
            }
            else
            {
                BranoVex.Util.Debug.Log("No Tapjoy content available!");
            }
        }

        public void ShowStarterPack()
        {
            if (starterPack != null && starterPack.IsContentAvailable())
            {
                BranoVex.Util.Debug.Log("Calling Tapjoy Show StarterPack!");
                starterPack.ShowContent();
            }
            else
            {
                BranoVex.Util.Debug.Log("No Tapjoy StarterPack available!");
            }
        }

        public bool IsStarterPackReady()
        {
            // Returns false before the first successful connect.
            if (starterPack == null)
                return false;
            return starterPack.IsContentAvailable();
        }
        #endregion
    }
}
