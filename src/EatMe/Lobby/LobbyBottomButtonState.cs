/*
 * States of the lobby bottom bar: one per tab, plus Hide.
 */
using UnityEngine;

namespace EatMe.Lobby
{
    public enum LobbyBottomButtonState
    {
        Hide,
        Shop,
        Fishes,
        StartPlay,
        Friends,
        Trophy,
        Tournament,
    }
}
