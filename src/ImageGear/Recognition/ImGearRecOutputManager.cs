/*
 * Wraps the native recognizer's formatted-output settings and document calls behind one object
 * bound to the settings handle set in the constructor. Each property getter and setter reads or
 * writes the native value directly through that handle and passes the result code to ThrowIfError,
 * so nothing is cached here except the two collections. Documents are opened or created first,
 * then written out with WriteDocument. Direct-text output bypasses documents and converts page
 * handles straight to a file.
 */
using System;
using System.IO;
using System.Text;
using ImageGear.Core;
using ImageGear.Formats.PDF;
using Recognition.Interop;
using App.Layout;
using Resources;

namespace ImageGear.Recognition
{
    /// <summary>
    /// The ImGearRecOutputManager class provides information about a formatted output module base options and also manages the creation of formatted output documents.
    /// </summary>
    /// <exclude />
    public sealed class ImGearRecOutputManager : ImGearRecSettingsCollectionObjectBase
    {
        internal static int InstanceCount;
        /// <summary>
        /// Session whose SetNativeCallback is switched on and off around the native conversion in
        /// WriteDocument.
        /// </summary>
        private readonly ImGearRecognition recognition;
        private ImGearRecCodePageCollection codePages;
        private ImGearRecOutputFormatCollection formats;

        internal ImGearRecOutputManager(NativeContext context, ImGearRecognition recognition)
        {
            // The settings handle must be set before anything else, since every property and
            // method below passes GetSettingsHandle().GetHandle() to native code.
            this.SetSettingsHandle(context);
            this.recognition = recognition;
            // Both collections are built once here and handed out unchanged by CodePages and
            // Formats. The formats collection fills itself from the native module list on first
            // use of Count or the indexer.
            this.codePages = new ImGearRecCodePageCollection();
            this.formats = new ImGearRecOutputFormatCollection();
        }

        /// <exclude />
        public ImGearRecDocument OpenDocument(String dataFilePath)
        {
            // Licensing is checked before the argument, so an unlicensed caller gets
            // FEATURE_LOCKED even when the path is null.
            if (!RecognitionSupport.IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput))
            {
                ImGearException.ThrowError(ImGearErrorCodes.FEATURE_LOCKED, StringTable.GetString(1539843571), 0);
            }
            if (dataFilePath == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, StringTable.GetString(1539843581), 0);
            }
            IntPtr documentHandle = IntPtr.Zero;
            // The native call fills documentHandle, and the handle is wrapped only after
            // ThrowIfError has accepted the result.
            int result = NativeRecognizer.RecOpenDoc(this.GetSettingsHandle().GetHandle(), dataFilePath, out documentHandle);
            RecognitionHelper.ThrowIfError(result);

            // Passing false records the file as the caller's own, unlike the temporary case in
            // CreateDocument.
            return (new ImGearRecDocument(this.GetSettingsHandle(), documentHandle, dataFilePath, false));
        }

        /// <exclude />
        public ImGearRecDocument CreateDocument(String dataFilePath)
        {
            String filePath;
            Boolean isTemporary;
            if (!RecognitionSupport.IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput))
            {
                ImGearException.ThrowError(ImGearErrorCodes.FEATURE_LOCKED, StringTable.GetString(1539843569), 0);
            }
            // A null path, or one equal to this string-table entry, makes the native document live
            // in a new temporary file. Path.GetTempFileName creates that file on disk with zero
            // length before the native call sees it.
            if ((dataFilePath == null) || (dataFilePath == StringTable.GetString(1539843559)))
            {
                filePath = Path.GetTempFileName();
                isTemporary = true;
            }
            else
            {
                filePath = dataFilePath;
                isTemporary = false;
            }
            IntPtr documentHandle = IntPtr.Zero;
            // The last argument is passed as 0, and documentHandle is only used once ThrowIfError
            // accepts the result.
            int result = NativeRecognizer.RecCreateDoc(this.GetSettingsHandle().GetHandle(), filePath, out documentHandle, 0);
            try
            {
                RecognitionHelper.ThrowIfError(result);
            }
            catch
            {
                // A temporary file that no document holds is not left behind.
                if (isTemporary)
                    File.Delete(filePath);
                throw;
            }

            // isTemporary travels with the document so it can tell a file generated here from one
            // the caller supplied.
            return (new ImGearRecDocument(this.GetSettingsHandle(), documentHandle, filePath, isTemporary));
        }

        /// <exclude />
        public void WriteDocument(ImGearRecDocument document, String path)
        {
            // A null document, or one whose handle is zero, is skipped without error. In that case
            // neither the license check nor the native call runs.
            if ((document != null) && (document.handle != IntPtr.Zero))
            {
                ImGearLicense.VerifyLicense(true);

                try
                {
                    // Callbacks are on only for the conversion and are switched off in finally, so
                    // they are off again even when the conversion throws.
                    this.recognition.SetNativeCallback(true);
                    // Locking on the document serializes conversions of that same document from
                    // different threads; conversions of other documents are not blocked.
                    lock (document)
                    {
                        int result = NativeRecognizer.RecConvert2Doc(this.GetSettingsHandle().GetHandle(), document.handle, path);
                        RecognitionHelper.ThrowIfError(result);
                    }
                }
                finally
                {
                    this.recognition.SetNativeCallback(false);
                }
            }
        }

        /// <exclude />
        public char ConvertCodePageToUnicode(byte value)
        {
            Char unicodeChar;
            // Exactly one byte is converted. length is passed by reference because the native call
            // takes it as an in/out count.
            UInt32 length = 1;
            int result = NativeRecognizer.kRecConvertCodePage2Unicode(this.GetSettingsHandle().GetHandle(), ref value, ref length, out unicodeChar);
            RecognitionHelper.ThrowIfError(result);

            return (unicodeChar);
        }

        /// <exclude />
        public byte ConvertUnicodeToCodePage(char value)
        {
            Byte codePageByte;
            UInt32 length = 1;
            int result = NativeRecognizer.kRecConvertUnicode2CodePage(this.GetSettingsHandle().GetHandle(), value, out codePageByte, ref length);
            RecognitionHelper.ThrowIfError(result);

            return (codePageByte);
        }

        /// <summary>
        /// Gets and sets the formatted output format.
        /// </summary>
        public String Format
        {
            get
            {
                // Format names are read into a 256-character buffer, and its capacity is passed as
                // the limit for the native call.
                StringBuilder buffer = new StringBuilder(256);
                int result = NativeRecognizer.RecGetOutputFormat(this.GetSettingsHandle().GetHandle(), buffer, buffer.Capacity);
                RecognitionHelper.ThrowIfError(result);

                return (buffer.ToString());
            }
            set
            {
                // Only names outside the excluded list reach the native setter; excluded names throw
                // INVALID_ARGUMENT.
                if (!ImGearRecOutputFormatCollection.IsExcludedFormat(value))
                {
                    int result = NativeRecognizer.RecSetOutputFormat(this.GetSettingsHandle().GetHandle(), value);
                    RecognitionHelper.ThrowIfError(result);
                }
                else
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, StringTable.GetString(1539843577), 0);
                }
            }
        }

        /// <summary>
        /// Gets and sets the code page to be used for the formatted text.
        /// </summary>
        public String CodePage
        {
            get
            {
                StringBuilder buffer = new StringBuilder(256);
                int result = NativeRecognizer.kRecGetCodePage(this.GetSettingsHandle().GetHandle(), buffer, buffer.Capacity);
                RecognitionHelper.ThrowIfError(result);

                return (buffer.ToString());
            }
            set
            {
                int result = NativeRecognizer.kRecSetCodePage(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets and sets the layout level to be used for the formatted text.
        /// </summary>
        public ImGearRecOutputLevel Level
        {
            get
            {
                ImGearRecOutputLevel level = ImGearRecOutputLevel.AUTO;

                int result = NativeRecognizer.RecGetOutputLevel(this.GetSettingsHandle().GetHandle(), out level);
                RecognitionHelper.ThrowIfError(result);

                return (level);
            }
            set
            {
                int result = NativeRecognizer.RecSetOutputLevel(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets and sets the substitute character of a missing letter.
        /// </summary>
        public char MissingSymbol
        {
            get
            {
                char symbol;

                int result = NativeRecognizer.kRecGetMissingSymbol(this.GetSettingsHandle().GetHandle(), out symbol);
                RecognitionHelper.ThrowIfError(result);

                return (symbol);
            }
            set
            {
                int result = NativeRecognizer.kRecSetMissingSymbol(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }

        }

        /// <summary>
        /// Gets and sets the substitute character of a rejected character.
        /// </summary>
        public char RejectionSymbol
        {
            get
            {
                char symbol;

                int result = NativeRecognizer.kRecGetRejectionSymbol(this.GetSettingsHandle().GetHandle(), out symbol);
                RecognitionHelper.ThrowIfError(result);

                return symbol;
            }
            set
            {
                int result = NativeRecognizer.kRecSetRejectionSymbol(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets a string containing all characters which cannot be represented in the current code page.
        /// </summary>
        public String OutOfCodePageCharacters
        {
            get
            {
                StringBuilder buffer = new StringBuilder(256);
                // Uses the same 256-character buffer pattern as Format; the returned string is
                // whatever the native check writes.
                int result = NativeRecognizer.kRecCheckCodePage(this.GetSettingsHandle().GetHandle(), buffer, buffer.Capacity);
                RecognitionHelper.ThrowIfError(result);

                return (buffer.ToString());
            }
        }

        public ImGearRecCodePageCollection CodePages
        {
            get
            {
                return (this.codePages);
            }
        }

        public ImGearRecOutputFormatCollection Formats
        {
            get
            {
                // Always the instance built in the constructor, so every caller shares one lazily
                // loaded list of formats.
                return (this.formats);
            }
        }

        /// <exclude />
        public void WriteDirectText(ImGearRecPage page, String file)
        {
            // The license is verified before any page handle is read or any native call is made.
            ImGearLicense.VerifyLicense(true);

            IntPtr[] pageHandles = new IntPtr[1];
            // A single page is wrapped in a one-element handle array, so both overloads reach the
            // same native call.
            pageHandles[0] = page.GetHandle();

            int result = NativeRecognizer.kRecConvert2DTXT(this.GetSettingsHandle().GetHandle(), pageHandles, pageHandles.Length, file);
            RecognitionHelper.ThrowIfError(result);
        }

        /// <exclude />
        public void WriteDirectText(ImGearRecPage[] pages, String file)
        {
            ImGearLicense.VerifyLicense(true);

            IntPtr[] pageHandles;
            pageHandles = new IntPtr[pages.Length];

            // Handles are copied in array order, so the native call receives the pages in the
            // order given. Both pages and each of its elements must be non-null for GetHandle to
            // be reached.
            for (int index = 0; index < pages.Length; index++)
                    pageHandles[index] = pages[index].GetHandle();

            int result = NativeRecognizer.kRecConvert2DTXT(this.GetSettingsHandle().GetHandle(), pageHandles, pageHandles.Length, file);
            RecognitionHelper.ThrowIfError(result);
        }

        /// <summary>
        /// Gets or sets the format to be applied in the direct text file.
        /// </summary>
        public ImGearRecDirectTextFormat DirectTextFormat
        {
            get
            {
                ImGearRecDirectTextFormat format;

                int result = NativeRecognizer.kRecGetDTXTFormat(this.GetSettingsHandle().GetHandle(), out format);
                RecognitionHelper.ThrowIfError(result);

                return format;
            }
            set
            {
                int result = NativeRecognizer.kRecSetDTXTFormat(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }
    }
}
