/*
 * Lists the code pages the native engine reports, filling a cache on the first use of the indexer
 * or Count and reusing that cache afterwards.
 */
using Recognition.Interop;
using App.Layout;

namespace ImageGear.Recognition 
{
    using ImageGear.Core;
    using System.Collections;
    using System.Text;

    public sealed class ImGearRecCodePageCollection
    {
        ArrayList _CodePages = new ArrayList();

        internal ImGearRecCodePageCollection()
        {
        }

        private void InitializeCodePages()
        {
			// The cache is filled only once; if the engine reports no code pages, it stays empty
			// and each later access enumerates again.
			if (_CodePages.Count > 0)
			{
				return;
			}

			StringBuilder buffer = new StringBuilder(256);
			// One 256-character buffer is shared, so the name is copied to a string before
			// kRecGetCodePageInfo overwrites the buffer with the description.
			int code = NativeRecognizer.kRecGetFirstCodePage(buffer, buffer.Capacity);
			// A nonzero code from the first or next call ends the enumeration rather than
			// throwing, whereas a failing info query does throw.
			while (code == 0)
			{
				string name = buffer.ToString();
				ImGearRecOutputCodePageType pageType;

				code = NativeRecognizer.kRecGetCodePageInfo(name, buffer, buffer.Capacity, out pageType);
				RecognitionHelper.ThrowIfError(code);
				string description = buffer.ToString();
				ImGearRecCodePage codePage = new ImGearRecCodePage(name, description, pageType);
				_CodePages.Add(codePage);
				code = NativeRecognizer.kRecGetNextCodePage(buffer, buffer.Capacity);
			}
		}

        public ImGearRecCodePage this[int index]
        {
            get
            {
                this.InitializeCodePages();
                // The index is not range-checked here, so an out-of-range value makes the
                // ArrayList throw.
                return (ImGearRecCodePage) _CodePages[index];
            }
        }

        public int Count
        {
            get
            {
                this.InitializeCodePages();
                return _CodePages.Count;
            }
        }
    }
}
