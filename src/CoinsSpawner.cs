/*
 * Keeps track of coins as pooled CoinController items, looked up by CoinData.CoinId. GetInstance
 * reaches the shared spawner through the singleton of its base pool type. Spawning takes coin
 * data, then names, places, scales and activates each coin. Frame updates and eat or remove calls
 * all find coins through the same id lookup.
 */
using System;
using System.Collections.Generic;
using EatMe.Pool;
using Calleza.Packets;
using UnityEngine;

public class CoinsSpawner : PoolSpawner<CoinController, CoinData>
{
    public static CoinsSpawner GetInstance()
    {
        return EatMe.Scripts.Util.MonoSingleton<PoolSpawner<CoinController, CoinData>>.Instance as CoinsSpawner;
    }

    public void SpawnExistingCoins(CoinData[] coins)
    {
        foreach (CoinData CoinData in coins)
        {
            // An id that is already live is only logged; the whole array is still passed to
            // SpawnItems.
            if (GetItem(CoinData.CoinId))
                Debug.LogError("Spawning coin: " + CoinData.CoinId + " already exists!");
        }

        SpawnItems(coins).ForEach(coin =>
        {
            coin.gameObject.name = "Coin_" + coin.CoinData.CoinId;
            coin.transform.position = new Vector3(coin.CoinData.StartPosition.X, coin.CoinData.StartPosition.Y, DepthZ);
            // The scale is 1.2 times the radius, so a radius of 0.5 gives a uniform scale of 0.6.
            coin.transform.localScale = 1.2f * coin.CoinData.radius * Vector3.one;
            coin.gameObject.SetActive(true);
        });
    }

    public void SpawnNewCoins(CoinData[] coins)
    {
        SpawnExistingCoins(coins);
    }

    public void UpdateCoinFrameData(Int64 frame, IEnumerable<CoinData> coinsData)
    {

        foreach (CoinData coinData in coinsData)
        {
            CoinController coin = GetItem(coinData.CoinId);
            // Coins already processed at this frame or a later one are skipped, so repeated or
            // stale frame data never moves a coin backwards.
            if (coin != null && coin.processedAtFrame < frame)
            {
                coin.processedAtFrame = frame;
                coin.UpdatePosition(new Vector2(coinData.StartPosition.X, coinData.StartPosition.Y), new Vector3(coinData.EndPosition.X, coinData.EndPosition.Y), new Vector2(coinData.Velocity.X, coinData.Velocity.Y));
            }
        }
    }

    public void CoinEaten(Int64 CoinId)
    {
        CoinController coin = GetItem(CoinId);
        if (coin != null)
            coin.BeEaten();
    }

    public void RemoveCoin(CoinController coin)
    {
        Disable(coin);
    }

    public void RemoveCoin(Int64 CoinId)
    {
        Disable(GetItem(CoinId));
    }

    public void RemoveAllCoins(bool forceCleanup)
    {
        DisableAllItems(forceCleanup);
    }

    public CoinController GetCoin(long CoinId)
    {
        return GetItem(CoinId);
    }
}
