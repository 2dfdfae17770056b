// Plain stand-in for Microsoft.Xna.Framework.GamerServices of XNA Framework 3.1: the storage device selector
// answers at once with a connected device.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // The selection is already finished when this returns: the callback has been called.
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            SelectorResult result = new SelectorResult(state, new StorageDevice());
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((SelectorResult)result).Device;
        }

        class SelectorResult : IAsyncResult
        {
            object state;
            public StorageDevice Device;

            public SelectorResult(object state, StorageDevice device)
            {
                this.state = state;
                Device = device;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
