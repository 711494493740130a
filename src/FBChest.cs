/*
 * Shows the Facebook-connect bonus from the game settings packet on this chest's text, for example
 * "+500" when the bonus is 500; the ConfigService check only gates the update, since the value
 * comes from the packet.
 */
using Calleza.Packets;
using BranoVex.Util;
using TMPro;
using UnityEngine;

public class FBChest : MonoBehaviour
{

    private TextMeshProUGUI bonusText;

    public UnityEngine.UI.Button ClickButton;

    private void Awake()
    {
        bonusText = GetComponentInChildren<TextMeshProUGUI>();
        Singleton<LobbyService>.Instance.OnReceivedGameSettingEvent += OnReceiveGameSettings;
    }

    private void OnReceiveGameSettings(SM_GAME_SETTINGS packet)
    {
        if(bonusText != null && EatMe.Scripts.Util.MonoSingleton<EatMe.Config.ConfigService>.Instance != null)
        {
            bonusText.text = string.Format("+{0}", packet.FBConnectBonus);
        }
    }
}
