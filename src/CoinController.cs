using System;
using System.Collections;
using EatMe.Pool;
using EatMe.Scripts.GameData;
using Calleza.Packets;
using UnityEngine;

/// <summary>
/// A coin drifting in the match world. It glides from the server's start to its end position
/// over one world frame and keeps drifting with its velocity until the next update; when eaten it
/// shrinks away and goes back to the spawner's pool. Its art is the child CoinArtController of its
/// coin type.
/// </summary>
public class CoinController : MonoBehaviour, IPoolItem<CoinData>
{
    private const float EATEN_ANIMATION_TIME = 0.2f;
    private const int MAX_EXTRAPOLATION_FRAME_COUNT = 60;
    private const float MAX_POSITION_DIFFERENCE = 5.0f;

    public event Action OnDestroyed;

    public long processedAtFrame = -1;

    private CoinArtController[] coinArts;
    private Vector3 startMovementPosition;
    private Vector3 targetMovementPosition;
    private Vector3 driftVelocity;
    private float startMoveTime;
    private bool isMoving;

    public CoinData CoinData { get; private set; }

    public long Id
    {
        get { return CoinData != null ? CoinData.CoinId : -1; }
    }

    /// <summary>
    /// The coin's type, which is also the number of coins it is worth.
    /// </summary>
    public int CoinType
    {
        get { return CoinData != null ? CoinData.type : 0; }
    }

    private void Awake()
    {
        coinArts = GetComponentsInChildren<CoinArtController>(true);
    }

    private void OnDestroy()
    {
        if (OnDestroyed != null)
        {
            OnDestroyed();
        }
    }

    public void SetData(CoinData data)
    {
        CoinData = data;
        processedAtFrame = -1;
        isMoving = false;
        StopAllCoroutines();

        foreach (var coinArt in coinArts)
        {
            coinArt.gameObject.SetActive(coinArt.CoinType == data.type);
            coinArt.SetCoinSpritesEnable(coinArt.CoinType == data.type);
        }
    }

    /// <summary>
    /// A coin that has drifted too far from the server's start position jumps back to it.
    /// </summary>
    public void UpdatePosition(Vector3 startPosition, Vector2 endPosition, Vector3 velocity)
    {
        startPosition.z = transform.position.z;
        if ((transform.position - startPosition).magnitude > MAX_POSITION_DIFFERENCE)
        {
            transform.position = startPosition;
        }

        startMovementPosition = transform.position;
        targetMovementPosition = new Vector3(endPosition.x, endPosition.y, transform.position.z);
        driftVelocity = new Vector3(velocity.x, velocity.y, 0);
        startMoveTime = Time.time;
        isMoving = true;
    }

    private void Update()
    {
        if (!isMoving || GameDataContainer.WorldData == null)
        {
            return;
        }

        float frameDurationMs = Mathf.Max(1, GameDataContainer.WorldData.FrameDuration);
        float elapsedMs = (Time.time - startMoveTime) * 1000f;
        if (elapsedMs <= frameDurationMs)
        {
            transform.position = Vector3.Lerp(startMovementPosition, targetMovementPosition, elapsedMs / frameDurationMs);
        }
        else
        {
            float driftMs = Mathf.Min(elapsedMs - frameDurationMs, MAX_EXTRAPOLATION_FRAME_COUNT * frameDurationMs);
            transform.position = targetMovementPosition + driftVelocity * driftMs;
        }
    }

    public void BeEaten()
    {
        isMoving = false;
        if (isActiveAndEnabled)
        {
            StartCoroutine(PlayEatenAnimation());
        }
        else
        {
            CoinsSpawner.GetInstance().RemoveCoin(this);
        }
    }

    private IEnumerator PlayEatenAnimation()
    {
        Vector3 scale = transform.localScale;
        float time = 0;
        while (time < EATEN_ANIMATION_TIME)
        {
            transform.localScale = Vector3.Lerp(scale, Vector3.zero, time / EATEN_ANIMATION_TIME);
            yield return null;
            time += Time.deltaTime;
        }
        transform.localScale = scale;
        CoinsSpawner.GetInstance().RemoveCoin(this);
    }
}
