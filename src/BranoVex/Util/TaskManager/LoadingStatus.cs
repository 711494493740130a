/*
 * A loading step reports progress by setting Progress. Whoever built the status hears each change
 * through the callback passed to the constructor, and that callback receives the status itself, so
 * one handler can serve several operations by OperationName.
 */
using System;

namespace BranoVex.Util.TaskManager
{
    /// <summary>
    /// Progress of a named loading operation, from 0 to COMPLETED_PROGRESS.
    /// </summary>
    public class LoadingStatus
    {
        public const float COMPLETED_PROGRESS = 1f;

        private readonly Action<LoadingStatus> onProgressChanged;
        private float progress;

        public LoadingStatus(string operationName, Action<LoadingStatus> onProgressChanged)
        {
            OperationName = operationName;
            this.onProgressChanged = onProgressChanged;
        }

        public string OperationName { get; private set; }

        public float Progress
        {
            get { return progress; }
            set
            {
                // Every set raises the callback, even when the value is unchanged, and nothing
                // clamps it to the 0 to COMPLETED_PROGRESS range.
                progress = value;
                if (onProgressChanged != null)
                {
                    onProgressChanged(this);
                }
            }
        }
    }
}
