/*
 * Unity view for the server switcher: a dropdown listing the connection types, and an apply button
 * that raises OnRequestChangeServerEvent with the selected index.
 */
using BranoVex.Config;
using BranoVex.Util;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace EatMe.Auth
{
    public class ChangeServerView : MonoBehaviour, IView
    {
        public Dropdown serverDropdown;
        public Button applyBtn;

        public event Action<int> OnRequestChangeServerEvent;

        private void Awake()
        {
            applyBtn.onClick.AddListener(OnRequestChangeServer);

            // Options are rebuilt from None up to but not including MAX, so each option's index
            // follows enum order. The int casts in UpdateConnectedServer and in the controller
            // rely on that ordering.
            serverDropdown.options.Clear();
            for (ServerConnectionType i = ServerConnectionType.None; i < ServerConnectionType.MAX; i++)
            {
                serverDropdown.options.Add(new Dropdown.OptionData(i.ToString()));
            }
        }

        private void OnRequestChangeServer()
        {
            // Nothing is raised when no handler is attached.
            if (OnRequestChangeServerEvent != null)
            {
                OnRequestChangeServerEvent(serverDropdown.value);
            }
        }

        public void UpdateConnectedServer(ServerConnectionType type)
        {
            serverDropdown.value = (int)type;
        }
        
        public void SetActive(bool flag)
        {
            gameObject.SetActive(flag);
        }
    }
}
