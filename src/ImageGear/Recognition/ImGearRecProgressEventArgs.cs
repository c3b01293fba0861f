using System;

namespace ImageGear.Recognition {
    /// <summary>
    /// Represents the arguments for the <see cref="ImGearRecOutputProgressEventHandler"/> delegate.
    /// </summary>
    /// <seealso cref="ImGearRecOutputProgressEventHandler"/>
    /// <seealso cref="ImGearRecOutputManager"/>
    public sealed class ImGearRecProgressEventArgs : EventArgs {
        /// <summary>
        /// Abort is the only mutable field, so a handler can flag cancellation and the raiser reads
        /// it back after the event returns. Process and percent are fixed at construction.
        /// </summary>
        private readonly ImGearRecProcess _process;
        private readonly int _percent;
        private bool _abort;

        /// <summary>
        /// Only the library constructs these arguments. The percent is stored as given, with no
        /// range check.
        /// </summary>
        internal ImGearRecProgressEventArgs(ImGearRecProcess process, int percent) {
            _process = process; _percent = percent;
        }

        /// <summary>
        /// Gets the current process. Not nullable.
        /// </summary>
        /// <value>The current process.</value>
        public ImGearRecProcess Process { get { return _process; } }

        /// <summary>
        /// Gets the percentage completed.
        /// </summary>
        /// <value>The percentage complete.</value>
        public int Percent { get { return _percent; } }

        /// <summary>
        /// Gets or sets a value indicating whether to stop current process.
        /// </summary>
        /// <value>
        /// true if it is necessary to stop process; otherwise, false.
        /// </value>
        public bool Abort { get { return _abort; } set { _abort = value; } }
    }
}
