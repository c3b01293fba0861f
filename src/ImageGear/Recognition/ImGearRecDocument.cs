/*
 * Wraps a native recognition document handle that is opened or created on a data file. It forwards
 * saving and page insertion, update, deletion, moving and counting to the native engine, raising
 * any nonzero result through ThrowIfError. The constructor stores the handle, the file path, and
 * whether that file is a temporary one to delete on close. Dispose or the finalizer closes the
 * handle once and then removes a temporary file. Pages passed to InsertPage or UpdatePage lose
 * their handle on success.
 */
using Recognition.Interop;
using App.Layout;
using Resources;

namespace ImageGear.Recognition 
{
    using System;
    using System.IO;
    using ImageGear.Core;
    
    public sealed class ImGearRecDocument : ImGearRecSettingsCollectionObjectBase, IDisposable
    {
        /// <summary>
        /// Zero marks a closed document, which is how Dispose_Internal avoids closing twice.
        /// </summary>
        internal IntPtr handle = IntPtr.Zero;
        private bool deleteOnClose;
        private string dataFilePath;
        
        internal ImGearRecDocument(NativeContext context, IntPtr documentHandle, string dataFilePath, bool deleteOnClose)
        {
            this.handle = documentHandle;
            this.dataFilePath = dataFilePath;
            this.deleteOnClose = deleteOnClose;
            this.SetSettingsHandle(context);
        }

        [System.Obsolete("Use ImGearRecOutputManager.OpenDocument instead")]
        public static ImGearRecDocument Open(string dataFilePath)
        {
			// Without a license for formatted output, the call fails before any argument check or
			// native call.
			if (!RecognitionSupport.IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput))
			{
				ImGearException.ThrowError(ImGearErrorCodes.FEATURE_LOCKED, StringTable.GetString(1539843571), 0);
			}

			if (dataFilePath == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, StringTable.GetString(1539843581), 0);
			}

            IntPtr documentHandle;
			int code = NativeRecognizer.RecOpenDoc(ImGearRecOutputManager.InstanceCount, dataFilePath, out documentHandle);
			RecognitionHelper.ThrowIfError(code);

            // An opened file belongs to the caller, so deleteOnClose is false and the file
            // survives Dispose.
            return (new ImGearRecDocument(new NativeContext(), documentHandle, dataFilePath, false));
        }

        [System.Obsolete("Use ImGearRecOutputManager.CreateDocument instead")]
        public static ImGearRecDocument Create(string dataFilePath)
        {
			if (!RecognitionSupport.IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput))
			{
				ImGearException.ThrowError(ImGearErrorCodes.FEATURE_LOCKED, Resources.LocalStringTable.GetString(1539843569), 0);
			}

			string path;
			bool deleteOnClose;
            // A null path, or one equal to a particular string-table value, makes the document use
            // a new temporary file that is deleted on close.
            if (dataFilePath == null)
            {
                // GetTempFileName creates an empty file on disk, which is why a failed create
                // below deletes it.
                path = Path.GetTempFileName();
                deleteOnClose = true;
            }
            else if (dataFilePath == StringTable.GetString(1539843559))
            {
				path = Path.GetTempFileName();
				deleteOnClose = true;
            }
            else
            {
                path = dataFilePath;
                deleteOnClose = false;
            }

            IntPtr documentHandle = IntPtr.Zero;
			int code = NativeRecognizer.RecCreateDoc(ImGearRecOutputManager.InstanceCount, path, out documentHandle, 0);
			try
			{
				RecognitionHelper.ThrowIfError(code);
			}
			catch
			{
				// A temp file that no document holds is not left behind.
				if (deleteOnClose)
					File.Delete(path);
				throw;
			}

            // The document takes charge of the temporary file only after the create succeeds.
            return (new ImGearRecDocument(new NativeContext(), documentHandle, path, deleteOnClose));
        }

        public void Save(string dataFilePath)
        {
			// Writes to the given path; the document's own file path and deleteOnClose stay as
			// they were.
			int code = NativeRecognizer.RecSaveDoc(GetSettingsHandle().GetHandle(), handle, dataFilePath);
			RecognitionHelper.ThrowIfError(code);
        }

        ~ImGearRecDocument()
        {
            this.Dispose_Internal();
        }

        public void Dispose()
        {
            this.Dispose_Internal();
            System.GC.SuppressFinalize(this);
        }

        private void Dispose_Internal()
        {
            // The body runs at most once because the handle is cleared at its end. If RecCloseDoc
            // fails, ThrowIfError throws before the clear, leaving the handle set and any
            // temporary file in place.
            while (handle != IntPtr.Zero)
            {
				int code = NativeRecognizer.RecCloseDoc(GetSettingsHandle().GetHandle(), handle);
				RecognitionHelper.ThrowIfError(code);
                if (deleteOnClose == true)
                {
                    File.Delete(dataFilePath);
                }
                handle = IntPtr.Zero;
            }
        }
        
        public void InsertPage(ImGearRecPage page, int index)
        {
            // A null page is rejected before any native call.
            if (page == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, Resources.LocalStringTable.GetString(1539843580), 0);
            }
			int code = NativeRecognizer.RecInsertPage(GetSettingsHandle().GetHandle(), handle, page.GetHandle(), index);
			RecognitionHelper.ThrowIfError(code);
			// The native document now holds the page, so clearing its handle keeps the page object
			// from being inserted or updated again.
			page.SetHandle(IntPtr.Zero); // make page invalid
        }

        public void UpdatePage(ImGearRecPage page, int index)
        {
			if (page == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, Resources.StringTable.GetString(1539843524), 0);
            }

			int code = NativeRecognizer.RecUpdatePage(GetSettingsHandle().GetHandle(), handle, index, page.GetHandle());
			RecognitionHelper.ThrowIfError(code);
			// As in InsertPage, the page's handle is cleared only after a successful update.
			page.SetHandle(IntPtr.Zero); // make page invalid
        }

        public int PageCount
        {
            get
            {
                int pageCount = 0;
				int code = NativeRecognizer.RecGetPageCount(GetSettingsHandle().GetHandle(), handle, out pageCount);
				RecognitionHelper.ThrowIfError(code);
                return (pageCount);
            }
        }

        public void DeletePage(int index)
        {
			int code = NativeRecognizer.RecDeletePage(GetSettingsHandle().GetHandle(), handle, index);
			RecognitionHelper.ThrowIfError(code);
        }

        /// <summary>
        /// Neither index is checked at this layer; any native error surfaces through ThrowIfError.
        /// </summary>
        public void MovePage(int sourceIndex, int destinationIndex)
        {
			int code = NativeRecognizer.RecMovePage(GetSettingsHandle().GetHandle(), handle, sourceIndex, destinationIndex);
			RecognitionHelper.ThrowIfError(code);
        }
    }
}
