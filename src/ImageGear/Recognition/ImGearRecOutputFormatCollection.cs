using System;
using System.Collections;
using System.Text;
using Recognition.Interop;
using App.Layout;
using ImageHeaders;
using Resources;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents a collection of output formats.
    /// </summary>
    public sealed class ImGearRecOutputFormatCollection
    {
        // Private fields.
        private ArrayList formats = new ArrayList();

        // Internal interface.
        internal ImGearRecOutputFormatCollection()
        {
        }

        /// <summary>
        /// Returns true for any name in a fixed list of excluded format names; callers treat true
        /// as "not usable", so LoadFormats skips these names and the Format setter rejects them.
        /// </summary>
        internal static bool IsExcludedFormat(string format)
        {
            if ((format == StringTable.GetString(1539843569)) || (format == StringTable.GetString(1539843582)) || (format == StringTable.GetString(1539843526)) || (format == StringTable.GetString(1539843578)) || (format == StringTable.GetString(1539843582)) || (format == StringTable.GetString(1539843583)) || (format == StringTable.GetString(1539843527)))
                return (true);

            return (false);
        }

        /// <summary>
        /// Fills the list lazily on first access; every public member calls this before reading the
        /// list.
        /// </summary>
        private void LoadFormats()
        {
            // A non-empty list means the native enumeration already ran; if it found no usable
            // formats, it runs again on the next call.
            if (this.formats.Count > 0)
                return;

            StringBuilder buffer = new StringBuilder(256);
            // A zero result means a name was written to the buffer; any other value ends
            // enumeration without throwing.
            int result = NativeRecognizer.RecGetFirstOutputFormat(buffer, buffer.Capacity);
            while (result == 0)
            {
                // There may be more format names. Retrieve them.
                String name = buffer.ToString();
                // Excluded names are skipped without querying their info, so they never appear in
                // the collection.
                if (!IsExcludedFormat(name)) // Ignore natively unsupported formats.
                {
                    ModuleInfo info;
                    info = new ModuleInfo();

                    result = NativeRecognizer.RecGetOutputFormatInfo(name, out info);
                    // A failure here throws out of the loop and empties the list, so the next call
                    // enumerates again.
                    try
                    {
                        RecognitionHelper.ThrowIfError(result);
                    }
                    catch
                    {
                        this.formats.Clear();
                        throw;
                    }

                    ImGearRecOutputFormat outputFormat = new ImGearRecOutputFormat(name, info.Ext);
                    this.formats.Add(outputFormat);
                }

                // Retrieve next format name.
                result = NativeRecognizer.RecGetNextOutputFormat(buffer, buffer.Capacity);
            }
        }

        /// <summary>
        /// Gets an item at the specified index in the collection.
        /// </summary>
        /// <param name="index">The index of the item to be retrieved, beginning at zero.</param>
        public ImGearRecOutputFormat this[int index]
        {
            get
            {
                this.LoadFormats();

                // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
                return ((ImGearRecOutputFormat) this.formats[index]);
            }
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                this.LoadFormats();

                return (this.formats.Count);
            }
        }
    }
}
