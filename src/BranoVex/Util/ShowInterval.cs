/*
 * Decides whether something should show on every interval-th call, keeping the running count in
 * PlayerPrefs under the given key so it survives restarts. Callers call IncrementCount and then
 * ask ShouldShow, which also requires that any extra bool conditions are all true.
 */
using System.Linq;
using UnityEngine;

namespace BranoVex.Util
{
    public class ShowInterval
    {
        private readonly int interval;
        private readonly string playerPrefKey;

        public ShowInterval(string playerPrefKey, int interval)
        {
            this.interval = interval;
            this.playerPrefKey = playerPrefKey;
        }

        private int Count
        {
            // The value -1 is used when nothing is stored yet, so the first ShouldShow before any
            // increment gives false.
            get { return PlayerPrefs.GetInt(playerPrefKey, -1); }
            set { PlayerPrefs.SetInt(playerPrefKey, value); }
        }

        public void IncrementCount()
        {
            // With interval 3 and a fresh key, successive increments give 0, 1, 2, 3, 4, 1, 2, 3,
            // 4, 1 and so on, because the count resets only once it is above interval.
            Count = Count > interval ? 1 : Count + 1;
        }

        public bool ShouldShow(params bool[] addArgs)
        {
            // The interval must not be zero, because the modulo would throw. With interval 3,
            // counts 0 and 3 pass.
            return Count%interval == 0 && CheckAdditionalArguments(addArgs);
        }

        private bool CheckAdditionalArguments(params bool[] args)
        {
            // With no extra arguments the check passes; otherwise every argument must be true.
            if (args.Length > 0)
            {
                return args.ToList().TrueForAll(delegate(bool arg)
                {
                    return arg;
                });
            }

            return true;
        }
    }
}
