/*
 * Connects the server-selection popup view to whoever listens for a server change. The view
 * reports the chosen dropdown index, which this controller casts to ServerConnectionType and
 * raises again; SetConnectionType and SetActive push state back down to the view.
 */
using BranoVex.Config;
using BranoVex.Util;
using System;


namespace EatMe.Auth
{
    public class ChangeServerController : Controller<ChangeServerView>
    {
        public event Action<ServerConnectionType> OnRequestChangeServerEvent;

        protected override string parentViewTag
        {
            get { return "Popup"; }
        }

        public override void Initialize()
        {
            base.Initialize();

            View.OnRequestChangeServerEvent += OnRequestChangeServer;
        }

        private void OnRequestChangeServer(int idx)
        {
            if (OnRequestChangeServerEvent != null)
            {
                // The raw dropdown index is cast directly, so it has to equal the enum's numeric
                // value.
                OnRequestChangeServerEvent((ServerConnectionType)idx);
            }
        }

        public void SetConnectionType(ServerConnectionType type)
        {
            View.UpdateConnectedServer(type);
        }
        
        public void SetActive(bool flag)
        {
            View.SetActive(flag);
        }
    }
}
