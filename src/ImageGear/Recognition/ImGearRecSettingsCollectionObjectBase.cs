using Recognition.Interop;
namespace ImageGear.Recognition {
    /// <summary>
    /// Represents base class for all objects which collect recognition settings.
    /// </summary>
    /// <example>
    /// C# example:
    /// <code lang="cs">
    /// // Settings
    /// ImGearRecOutputManager outputManager = new ImGearRecOutputManager();
    /// ImGearRecRecognitionSettings settings = outputManager.Settings;
    /// </code>
    /// Visual Basic .Net example:
    /// <code lang="vbnet">
    /// ' Settings
    /// Dim outputManager As New ImGearRecOutputManager()
    /// Dim settings As ImGearRecRecognitionSettings = outputManager.Settings
    /// </code>
    /// </example>
    /// <seealso cref="ImGearRecOutputManager"/>
    public abstract class ImGearRecSettingsCollectionObjectBase {
        /// <summary>
        /// This starts as an independent context, and derived classes replace it through
        /// SetSettingsHandle.
        /// </summary>
        private NativeContext _context;  // internal recognition handle

        internal ImGearRecSettingsCollectionObjectBase() {
            _context = new NativeContext();
        }

        internal NativeContext GetSettingsHandle() {
            return _context;
        }

        /// <summary>
        /// The handle is shared, not copied, so all objects given the same context act on the same
        /// native settings.
        /// </summary>
        internal void SetSettingsHandle(NativeContext handle) {
            _context = handle;
        }
    }
}
