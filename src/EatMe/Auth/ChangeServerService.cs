/*
 * Owns the debug server switcher. At initialization it builds a ChangeServerController, shows the
 * configured connection type and keeps the popup hidden until Show is called. On a change request
 * it logs out, swaps the connection type in the network config and logs back in.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using BranoVex.Auth;
using BranoVex.Config;
using BranoVex.Util;
using UnityEngine;


namespace EatMe.Auth
{
    public class ChangeServerService : Singleton<ChangeServerService>
    {
        private ChangeServerController changeServerController;

        /// <summary>
        /// True only inside the editor or in a debug build; nothing in this class reads it.
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                return Application.isEditor || UnityEngine.Debug.isDebugBuild;
            }
        }

        protected override void OnInitialized()
        {
            changeServerController = new ChangeServerController();
            changeServerController.Initialize();
            changeServerController.SetConnectionType(MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.ConnectionType);
            changeServerController.OnRequestChangeServerEvent += OnRequestChangeServer;

            // The popup starts hidden even though it is already wired, so it appears only after
            // Show(true).
            changeServerController.SetActive(false);
        }

        private void OnRequestChangeServer(ServerConnectionType type)
        {
            // Logging out before the config is written means the following Login runs with the
            // newly chosen connection type.
            MonoSingleton<LoginService>.Instance.Logout(true);
            MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.ConnectionType = type;
            MonoSingleton<LoginService>.Instance.Login();
        }
        
        public void Show(bool flag)
        {
            changeServerController.SetActive(flag);
        }
    }
}
