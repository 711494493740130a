using EatMe.Scripts.Util;
using UnityEngine;

/// <summary>
/// Flies a burst of coin or shell icons from the middle of the screen to a top bar counter when
/// the player gains some; the counter counts up once they arrive (after FLY_TIME).
/// </summary>
public class CoinShellAnimMgr : MonoSingleton<CoinShellAnimMgr>
{
    private const int FLYING_ICON_COUNT = 10;
    private const float FLY_TIME = 0.5f;
    /// <summary>
    /// Each icon leaves this much after the previous one, so the burst reads as a stream.
    /// </summary>
    private const float LAUNCH_INTERVAL = 0.02f;
    private const float START_SPREAD = 60f;

    public GameObject coinIcon;
    public GameObject shellIcon;

    public void StartCoins(Transform target)
    {
        Fly(coinIcon, target);
    }

    public void StartShells(Transform target)
    {
        Fly(shellIcon, target);
    }

    /// <summary>
    /// The icons are put under the target's root canvas so they draw with the top bar, and each
    /// is destroyed when it arrives.
    /// </summary>
    private void Fly(GameObject icon, Transform target)
    {
        var start = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, target.position.z);

        for (int i = 0; i < FLYING_ICON_COUNT; i++)
        {
            var flyingIcon = Instantiate(icon, target.root, false);
            flyingIcon.SetActive(true);
            var spread = Random.insideUnitCircle * START_SPREAD;
            flyingIcon.transform.position = start + new Vector3(spread.x, spread.y, 0);

            var delay = i * LAUNCH_INTERVAL;
            iTween.MoveTo(flyingIcon, iTween.Hash(
                "position", target.position,
                "time", FLY_TIME - delay,
                "delay", delay,
                "easetype", iTween.EaseType.easeInCubic));
            Destroy(flyingIcon, FLY_TIME);
        }
    }
}
