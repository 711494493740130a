using UnityEngine;

/// <summary>
/// A fish's eyes: open, or shut while the fish is blinded.
/// </summary>
public class googlyEyes : MonoBehaviour
{
    public GameObject openEyes;
    public GameObject closedEyes;

    private void Awake()
    {
        CloseEyes(false);
    }

    public void CloseEyes(bool close)
    {
        openEyes.SetActive(!close);
        closedEyes.SetActive(close);
    }
}
