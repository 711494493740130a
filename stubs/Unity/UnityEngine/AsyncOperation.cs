// Stand-in for Unity's AsyncOperation (headless engine stand-in): the stand-in's loads finish at
// once, so an operation is done when it is made unless its maker says otherwise.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public AsyncOperation() : this(true) { }

        internal AsyncOperation(bool done)
        {
            this.done = done;
        }

        public bool isDone { get { return done; } }

        public float progress { get { return done ? 1f : 0f; } }

        public bool allowSceneActivation { get; set; }

        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }

        private Action<AsyncOperation> onCompleted;

        internal void Complete()
        {
            done = true;
            var c = onCompleted;
            onCompleted = null;
            if (c != null)
                c(this);
        }
    }
}
