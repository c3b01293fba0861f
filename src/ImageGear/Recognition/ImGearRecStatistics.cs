using Recognition.Interop;
using App.Layout;
using ImageHeaders;
namespace ImageGear.Recognition {
    /// <summary>
    /// Represents recognition statistics.
    /// </summary>
    /// <seealso cref="ImGearRecOutputManager"/>
    public sealed class ImGearRecStatistics :
        ImGearRecSettingsCollectionObjectBase {
        /// <summary>
        /// These values stay at zero until Refresh reads them from the engine.
        /// </summary>
        private int _charCount;
        private int _decompTime;
        private int _preProcTime;
        private int _readingTime;
        private int _recognitionTime;
        private int _charRejected;
        private int _wordCount;

        internal ImGearRecStatistics(NativeContext handle) {
            SetSettingsHandle(handle);
        }

        /// <summary>
        /// Snapshots the native statistics into the fields, so the properties are stale until it
        /// runs.
        /// </summary>
        internal void Refresh() {
            RecognitionStats stat = default(RecognitionStats);
            int error = NativeRecognizer.kRecGetStatistics(base.GetSettingsHandle().GetHandle(), ref stat);
            RecognitionHelper.ThrowIfError(error);
            _charCount = stat.iChrNumber;
            _decompTime = stat.iDecompTime;
            _preProcTime = stat.iPreprocTime;
            _readingTime = stat.iReadingTime;
            _recognitionTime = stat.iRecognitionTime;
            _charRejected = stat.iChrRejected;
            _wordCount = stat.iWordNumber;
        }

        /// <summary>
        /// Gets the number of characters.
        /// </summary>
        /// <value>The value indicating the number of characters.</value>
        public int CharCount { get { return _charCount; } }

        /// <summary>
        /// Gets the decomposition time.
        /// </summary>
        /// <value>The decomposition time.</value>
        public int DecompTime { get { return _decompTime; } }

        /// <summary>
        /// Gets the pre-process time.
        /// </summary>
        /// <value>The pre-process time.</value>
        public int PreProcTime { get { return _preProcTime; } }

        /// <summary>
        /// Gets the read time.
        /// </summary>
        /// <value>The read time.</value>
        public int ReadTime { get { return _readingTime; } }

        /// <summary>
        /// Gets the recognition time.
        /// </summary>
        /// <value>The recognition time.</value>
        public int RecognitionTime { get { return _recognitionTime; } }

        /// <summary>
        /// Gets the number of rejected characters.
        /// </summary>
        /// <value>The value indicating the number of rejected characters.</value>
        public int RejectedCharCount { get { return _charRejected; } }

        /// <summary>
        /// Gets the number of words.
        /// </summary>
        /// <value>The value indicatig the number of words.</value>
        public int WordCount { get { return _wordCount; } }
    }
}
