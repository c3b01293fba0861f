using System;
using System.Runtime.InteropServices;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using Recognition.Interop;
using App.Layout;
using ImageHeaders;
using Resources;

namespace ImageGear.Recognition
{
    /// <summary>
    /// The ImGearRecPage class is the main object encapsulating the set of document analysis operations, such as recognition and creating formatted output.
    /// </summary>
    public sealed class ImGearRecPage : ImGearRecSettingsCollectionObjectBase, IDisposable
    {
        // Private fields.
        private Boolean ownsHandle = true;
        private IntPtr pageHandle = IntPtr.Zero;

        private readonly ImGearRecognition parent;
        private Boolean disposed;
        private Boolean textFilled;
        private ImGearRecStatistics statistics;
        private ImGearRecZoneCollection zones;
        private ImGearRecImage image;

        /// <summary>
        /// The handle is stored without being checked; ownsHandle starts true, so disposing this
        /// page frees that handle.
        /// </summary>
        internal ImGearRecPage(NativeContext context, ImGearRecognition recognition, IntPtr handle)
        {
            this.SetSettingsHandle(context); // Initialize internal data structure.
            this.parent = recognition;
            pageHandle = handle;

            statistics = new ImGearRecStatistics(context);
            zones = new ImGearRecZoneCollection(context, recognition);
            image = new ImGearRecImage(context);

            // The image and zones are linked back to this page only after all three helpers exist.
            image.SetPage(this);
            zones.SetPage(this);

            image.Refresh();
        }

        // Private methods.
        ~ImGearRecPage()
        {
            this.Dispose(false);
        }

        // IDispose implementation.

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs at most once. The native image is freed only while this page owns a non-zero
        /// handle, and the handle is cleared after a successful free.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            RecognitionHelper.TraceNote(String.Format(StringTable.GetString(1539843554), disposing.ToString()));

            if (this.disposed == false)
            {
                if (ownsHandle)
                {
                    if (pageHandle != IntPtr.Zero)
                    {
                        RecognitionHelper.TraceNote(StringTable.GetString(1539843554));

                        int result = NativeRecognizer.kRecFreeImg(pageHandle);
                        // Only Dispose throws, since an exception from the finalizer would end the
                        // process. If it does, disposed stays false and the handle is kept, so a
                        // later call tries again.
                        if (disposing)
                            RecognitionHelper.ThrowIfError(result);

                        pageHandle = IntPtr.Zero;
                        this.ownsHandle = false;
                    }
                }

                this.disposed = true;
            }
        }

        internal IntPtr GetHandle()
        {
            return pageHandle;
        }

        /// <summary>
        /// Replaces the handle without freeing the old one and without changing ownership.
        /// </summary>
        internal void SetHandle(IntPtr handle)
        {
            pageHandle = handle;
        }
        
        /// <summary>
        /// Gets the input image for the current page as an ImGearRecImage object.
        /// </summary>
        public ImGearRecImage Image
        {
            get
            {
                return this.image;
            }
        }

        /// <summary>
        /// Gets the ImGearRecognition object that represents the session that was used to create the current page.
        /// </summary>
        public ImGearRecognition Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Gets the compilation of the recognition statistics.
        /// </summary>
        public ImGearRecStatistics Statistics
        {
            get
            {
                return (this.statistics);
            }
        }

        /// <summary>
        /// Gets the collection of all zones.
        /// </summary>
        public ImGearRecZoneCollection Zones
        {
            get
            {
                return (this.zones);
            }
        }

        /// <summary>
        /// Is true if the page is valid.
        /// </summary>
        public Boolean IsValid
        {
            get
            {
                // Reports only whether the handle is non-zero; a page that has been disposed
                // returns false.
                if (pageHandle == IntPtr.Zero)
                    return (false);

                return (true);
            }
        }

        /// <summary>
        /// Deletes the document layout data of a page.
        /// </summary>
        public void DeleteRecognitionData()
        {
            int result = NativeRecognizer.kRecFreeRecognitionData(pageHandle);
            RecognitionHelper.ThrowIfError(result);
        }

        /// <summary>
        /// Detects the filling method of the input image.
        /// </summary>
        public ImGearRecFillingMethod DetectFillingMethod()
        {
            ImGearRecFillingMethod fillingMethod;

            try
            {
                this.parent.SetNativeCallback(true);
                int result = NativeRecognizer.kRecDetectFillingMethod(base.GetSettingsHandle().GetHandle(), pageHandle, out fillingMethod);
                RecognitionHelper.ThrowIfError(result);
            }
            finally
            {
                this.parent.SetNativeCallback(false);
            }

            return (fillingMethod);
        }

        /// <summary>
        /// Returns the letter array of the page.
        /// </summary>
        public ImGearRecLetter[] GetLetters()
        {
            IntPtr lettersPointer;
            int letterCount;

            // The native side allocates the letter buffer; it is released with kRecFree after the
            // letters are copied.
            int result = NativeRecognizer.kRecGetLetters(pageHandle, ImageIndex.II_CURRENT, out lettersPointer, out letterCount);
            RecognitionHelper.ThrowIfError(result);

            ImGearRecLetter[] letters = new ImGearRecLetter[letterCount];

            NativeLetter letter = new NativeLetter();
            IntPtr current = lettersPointer;

            for (int index = 0; index < letterCount; index++)
            {
                // One NativeLetter instance is reused. Each managed letter is built from it before
                // the next read overwrites it.
                Marshal.PtrToStructure(current, letter);
                // Advances by the marshaled struct size; for example, with a 40-byte struct,
                // element 3 starts at offset 120.
                current = current + Marshal.SizeOf(letter);

                letters[index] = new ImGearRecLetter(letter);
            }

            // If ThrowIfError above or a letter constructor throws, this free is skipped.
            result = NativeRecognizer.kRecFree(lettersPointer);
            RecognitionHelper.ThrowIfError(result);

            return (letters);
        }

        /// <summary>
        /// Assigns the letter array of the page.
        /// </summary>
        /// <param name="letters"></param>
        public void SetLetters(ImGearRecLetter[] letters)
        {
            // Null and empty arrays are rejected before any unmanaged memory is allocated.
            if (letters == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, StringTable.GetString(1539843556));

            if (letters.Length == 0)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, StringTable.GetString(1539843557));

            NativeLetter letter = new NativeLetter();

            // One contiguous unmanaged block holds the letters, sized as struct size times count,
            // and the finally block frees it.
            IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(letter) * letters.Length);
            IntPtr current = buffer;

            try
            {
                int index;

                for (index = 0; index < letters.Length; index++)
                {
                    letters[index].CopyToNative(letter);

                    // The false argument means the newly allocated memory is not treated as
                    // holding old structures to free.
                    Marshal.StructureToPtr(letter, current, false);
                    current = current + Marshal.SizeOf(letter);
                }

                int result = NativeRecognizer.kRecSetLetters(MatchStrength.LTS_FINAL, pageHandle, ImageIndex.II_CURRENT, buffer, letters.Length);
                RecognitionHelper.ThrowIfError(result);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        /// <summary>
        /// Recognizes and processes all zones of the current page with zones.
        /// </summary>
        public void Recognize()
        {
            int result;

            OcrFlags languageId = this.Parent.Recognition.LanguageEnabled.GetSettingsHandle();
            // The license for the enabled language is checked, and the zones are saved, before
            // native recognition starts.
            RecognitionSupport.RequireLicenseForOcrKind(languageId);
            this.Zones.SaveZones();

            RecognitionHelper.TraceNote(StringTable.GetString(1539843554));

            try
            {
                this.parent.SetNativeCallback(true);

                result = NativeRecognizer.kRecRecognize(base.GetSettingsHandle().GetHandle(), pageHandle, IntPtr.Zero);
                RecognitionHelper.ThrowIfError(result);

                // In evaluation mode the page may be filled once and then recognized again;
                // textFilled prevents a repeat on later calls.
                if (ImGearLicense.IsEvaluation() && !textFilled)
                {
                    PageTextFiller check = new PageTextFiller(this, true);
                    if (check.FillPage())
                    {
                        textFilled = true;
                        result = NativeRecognizer.kRecRecognize(base.GetSettingsHandle().GetHandle(), pageHandle, IntPtr.Zero);
                        RecognitionHelper.ThrowIfError(result);
                    }
                }

                this.Zones.Refresh();
            }
            finally
            {
                this.parent.SetNativeCallback(false);
            }

            RecognitionHelper.TraceNote(StringTable.GetString(1539843555));

            this.statistics.Refresh();
        }

        /// <summary>
        /// Creates a formatted PDF output.
        /// </summary>
        /// <param name="outputDocument">An existing PDF document to which a page populated from the current ImGearRecPage is added.</param>
        /// <param name="options"></param>
        public void CreatePDFPage(ImGearPDFDocument outputDocument, ImGearRecPDFOutputOptions options)
        {
            // Passing a null page tells the shared writer to add a new page to the document rather
            // than fill an existing one.
            PdfPageBuilder.WriteRecognizedPage(this, outputDocument, null, options);
        }

        /// <summary>
        /// Populates a PDF page.
        /// </summary>
        /// <param name="outputPage"></param>
        /// <param name="options"></param>
        public void PopulatePDFPage(ImGearPDFDocument outputDocument, ImGearPDFPage outputPage, ImGearRecPDFOutputOptions options)
        {
            PdfPageBuilder.WriteRecognizedPage(this, outputDocument, outputPage, options);
        }
    }
}
