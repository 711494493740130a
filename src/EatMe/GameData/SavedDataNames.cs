/*
 * Named keys for stored player data: name, selected fish and login markers.
 */
using UnityEngine;


namespace EatMe.GameData
{
    public enum SavedDataNames
    {
        PLAYER_NAME,
        SELECTED_FISH,
        FIRST_LOGIN,
        LAST_LOGIN,
    };
}
