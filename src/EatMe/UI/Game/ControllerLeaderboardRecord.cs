/*
 * One in-game leaderboard row showing position, name and kills. SetPosition also reorders the row
 * among its siblings, and Clear resets it to an empty row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Game
{
    public class ControllerLeaderboardRecord : MonoBehaviour
    {
        private const string DOT = ".";
        private const string NOTHING = "-";

        private static string DefaultName = string.Empty;
        private static int DefaultPosition = 0;
        private static int DefaultKills = 0;

        public TextMeshProUGUI Position;
        public Text Name;
        public TextMeshProUGUI Kills;
        public Image Background;

        public int KillCount;

        public long Score { get; set; }

        public void SetName(string name)
        {
            Name.text = name;
        }

        public void SetPosition(int position)
        {
            // Position 0 means no rank and shows "-", while 3 shows "3."; the sibling index equals
            // the position, so rows sort by rank under their parent.
            Position.text = position == 0 ? NOTHING : position + DOT;
            transform.SetSiblingIndex(position);
        }

        public void SetKills(int kills)
        {
            KillCount = kills;
            // KillCount keeps the raw number while the text shows "-" for zero or fewer kills.
            Kills.text = kills > 0 ? kills.ToString() : NOTHING;
        }

        public void Clear()
        {
            SetName(DefaultName);
            SetPosition(DefaultPosition);
            SetKills(DefaultKills);
        }

        public void SetGameOverStates(int pos, string name, short kills)
        {
            // Game-over rows show bare numbers with no dot or dash, and leave KillCount and
            // sibling order unchanged.
            Position.text = string.Empty+pos;
            Name.text = name;
            Kills.text = string.Empty+kills;
        }

        public void SetStatus(bool _enabled)
        {
            gameObject.SetActive(_enabled);
        }
    }
}
