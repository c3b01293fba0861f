using System;
using App.Layout;

namespace Recognition.Interop
{
    /// <summary>
    /// The id of one of the engine's settings collections. A new instance stands for the default
    /// collection (id 0); Create makes a collection of its own, which Dispose deletes again.
    /// </summary>
    internal sealed class NativeContext : IDisposable
    {
        private int handle;
        private bool created;

        public NativeContext()
        {
        }

        internal static NativeContext Create()
        {
            int result = NativeRecognizer.kRecCreateSettingsCollection(0);
            // A negative result is an engine error code rather than a collection id.
            if (result < 0)
                RecognitionHelper.ThrowIfError(result);
            NativeContext context = new NativeContext();
            context.handle = result;
            context.created = true;
            return context;
        }

        internal int GetHandle()
        {
            return handle;
        }

        public void Dispose()
        {
            if (created)
            {
                created = false;
                RecognitionHelper.ThrowIfError(NativeRecognizer.kRecDeleteSettingsCollection(handle));
            }
        }
    };
};
