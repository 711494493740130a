/*
 * Caches assets loaded from Unity Resources by key, with a reference count per key, for singleton
 * subclasses that fix the asset type R. LoadResource bumps or creates an entry and ReleaseResource
 * lowers it. An entry at zero is dropped unless the last game state is TABLE, and each state
 * change retries every key. Each drop asks ResourcesService for a deferred
 * Resources.UnloadUnusedAssets, and the service's OnUnloadAssetsEvent then prints the keys dropped
 * since the last report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Text;

using UnityEngine;

using BranoVex.Util;
using Calleza.Enums;

namespace EatMe.Util
{
    public abstract class ResourcesController<T, R> : Singleton<T>
        where T : Singleton<T>, new()
        where R : UnityEngine.Object
    {

        /// <summary>
        /// Holds the same keys as referenceCount, because both are added and removed together.
        /// </summary>
        protected Dictionary<string, R> resourecsDict;
        protected Dictionary<string, int> referenceCount;
        protected StringBuilder debugLog;
        /// <summary>
        /// Times the gap between printed reports; the first report shows 0.00s because the watch
        /// only starts after it.
        /// </summary>
        protected Stopwatch debugWatch;

        protected Calleza.Enums.GameState latestState;
        protected double lastTimeUnloadAssets;

        protected bool IsAllowUnloadAssets
        {
            get
            {
                return latestState != Calleza.Enums.GameState.TABLE;
            }
        }
        protected override void OnInitialized()
        {
            resourecsDict = new Dictionary<string, R>();
            referenceCount = new Dictionary<string, int>();
            debugLog = new StringBuilder();
            debugWatch = new Stopwatch();

            GameState.GameStateService.Instance.OnGameStateUpdated += OnGameStateChanged;
            ResourcesService.Instance.OnUnloadAssetsEvent += UnloadAssets;
        }

        protected virtual void OnGameStateChanged(Calleza.Enums.GameState state)
        {
            latestState = state;
            // Leaving TABLE drops any entries whose count reached zero while unloading was
            // blocked.
            TryUnloadUnreferencedAssets();
        }

        protected virtual void TryUnloadAsset(string key)
        {
            if (IsAllowUnloadAssets)
            {
                int referenceCountValue = 0;
                // The <= 0 test also catches counts pushed below zero by releases made while
                // unloading was blocked.
                if (referenceCount.TryGetValue(key, out referenceCountValue) && referenceCountValue <= 0)
                {
                    resourecsDict.Remove(key);
                    referenceCount.Remove(key);
                    debugLog.AppendLine(key);
                    TryUnloadAssets();
                }
            }
        }

        protected virtual void TryUnloadUnreferencedAssets()
        {
            if (IsAllowUnloadAssets)
            {
                // The keys are copied first because TryUnloadAsset removes entries, and removing
                // while enumerating the dictionary would throw.
                referenceCount.Keys.ToList().ForEach(key =>
                {
                    TryUnloadAsset(key);
                });
            }
        }
        protected virtual void TryUnloadAssets()
        {
            if (IsAllowUnloadAssets)
            {
                ResourcesService.Instance.TryUnloadAssets();
            }
        }

        protected virtual void UnloadAssets()
        {
            // Nothing is printed or timed when no key was dropped since the last report.
            if (debugLog.ToString().Length > 0)
            {
                if (debugWatch.IsRunning)
                {
                    debugWatch.Stop();
                    lastTimeUnloadAssets = debugWatch.Elapsed.TotalSeconds;
                    debugWatch.Reset();
                }
                UnityEngine.Debug.LogFormat("{0}.UnloadAssets. lastTime was {1:F2}s ago :\n{2}",
                    GetType().Name,
                    lastTimeUnloadAssets,
                    debugLog.ToString()
                    );
                debugLog = new StringBuilder();
                debugWatch.Start();
            }

        }


        /// <summary>
        /// With resPathFormat "Sprites/{0}" and key "shark", the path is "Sprites/shark". A failed
        /// load returns null and caches nothing, so the next call tries again.
        /// </summary>
        protected virtual R LoadResource(string resPathFormat, string key)
        {
            R result = null;
            if (resourecsDict.TryGetValue(key, out result))
            {
                referenceCount[key]++;
            }
            else
            {
                result = Resources.Load(string.Format(resPathFormat, key)) as R;
                if (result != null)
                {
                    resourecsDict.Add(key, result);
                    referenceCount.Add(key, 1);
                    UnityEngine.Debug.LogFormat("{0}.Loaded {1} : {2}", GetType().Name, typeof(R).Name, key);
                }
                else
                {
                    UnityEngine.Debug.LogWarningFormat("{0}.Failed to load {1} : {2}", GetType().Name, typeof(R).Name, key);
                }
            }

            return result;
        }
        /// <summary>
        /// Two loads followed by two releases take the count 2, 1, 0; the second release drops the
        /// key unless the state is TABLE.
        /// </summary>
        protected virtual void ReleaseResource(string key)
        {
            if (resourecsDict.ContainsKey(key))
            {
                referenceCount[key]--;
                TryUnloadAsset(key);
            }
        }
    }

}
