// Stand-in for Unity's ResourceRequest: a Resources.LoadAsync in flight; the asset is loaded and the operation done in the next frame.
using System;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        private readonly string requestPath;
        private readonly Type requestType;
        private Object loaded;
        private bool finished;

        internal ResourceRequest(string path, Type type)
        {
            requestPath = path;
            requestType = type;
        }

        /// <summary>The loaded asset (null until done, or when there is no such file). Reading it early finishes the load at once, as Unity does.</summary>
        public Object asset
        {
            get
            {
                Finish();
                return loaded;
            }
        }

        internal void Finish()
        {
            if (finished)
            {
                return;
            }
            finished = true;
            loaded = Resources.Load(requestPath, requestType);
            Complete();
        }
    }
}
