using UnityEngine;

namespace EatMe.Leaderboard
{
    /// <summary>
    /// One award star, lit or unlit.
    /// </summary>
    public class StarView : MonoBehaviour
    {
        public GameObject enabledStar;
        public GameObject disabledStar;

        public void EnableStar(bool flag)
        {
            enabledStar.SetActive(flag);
            disabledStar.SetActive(!flag);
        }
    }
}
