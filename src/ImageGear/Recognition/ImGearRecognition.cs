/*
 * Manages a native recognition engine that is shared process-wide through a static reference
 * count. The first instance registers licenses, copies an embedded resource to a temp file and
 * starts the engine; later instances only raise the count. Each instance then builds its module,
 * output, preprocessing and recognition settings objects over one settings handle, and with
 * createUnique that handle is a fresh native context. ImportPage turns a raster page into a native
 * recognition image, either by writing packed 1-bit rows or by rendering a GDI+ bitmap, and wraps
 * it in ImGearRecPage. Native progress reports reach the Progress event through
 * RecognitionCallback, and Dispose returns the reference so the last one shuts the engine down.
 */
using Resources;
#region Using directives

using System;
using System.IO;
using System.Reflection;
using System.Threading;

using ImageGear.Core;
using ImageGear.Imaging;
using ImageGear.Processing;
using ImageGear.Formats.PDF;

using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Recognition.Interop;
using ImageHeaders;
using App.Layout;

#endregion

namespace ImageGear.Recognition {

	/// <summary>
	/// ImGearRecognition exposes recognition to ImageGear.
	/// </summary>
	/// <seealso cref="ImGearRecModuleCollection"/>
	/// <seealso cref="ImGearRecModuleSettings"/>
	/// <seealso cref="ImGearRecMORSettings"/>
	/// <seealso cref="ImGearRecAsianSettings"/>
	/// <seealso cref="ImGearRecPreprocessingSettings"/>
	/// <seealso cref="ImGearRecRecognitionSettings"/>
	/// <seealso cref="ImGearRecOutputManager"/>
	public sealed class ImGearRecognition : ImGearRecSettingsCollectionObjectBase, IDisposable {
		/// <summary>
		/// Kept in a field so the delegate handed to native code stays reachable by the garbage
		/// collector while native code may still call it; it is cleared only after the native side
		/// is detached.
		/// </summary>
		private ProgressCallback						callbackDelegate;
		private ImGearRecModuleCollection				modules;
		private ImGearRecOutputManager					outputManager;
		private ImGearRecPreprocessingSettings			preprocessingSettings;
		private ImGearRecRecognitionSettings			recognitionSettings;
		/// <summary>
		/// Backing field of the Progress event, updated lock-free by its add and remove accessors
		/// and read by RecognitionCallback on each native progress report.
		/// </summary>
		private ImGearRecProgressEventHandler			progressCallbackFunc;

		/// <summary>
		/// Creates the recognition engine with the default resource path.
		/// </summary>
		public ImGearRecognition() {
			// Every constructor funnels into Initialize; without createUnique no context is
			// created there, so the settings handle is whatever the base class already holds.
			Initialize(Resources.LocalStringTable.GetString(1539843557), false);
		}

		/// <summary>
		/// Creates the recognition engine with the specified resource path.
		/// </summary>
		public ImGearRecognition(string resourcePath) {
			Initialize(resourcePath, false);
		}

		/// <summary>
		/// Creates the recognition engine, optionally with its own native context.
		/// </summary>
		public ImGearRecognition(bool createUnique) {
			Initialize(StringTable.GetString(1539843559), createUnique);
		}

		/// <summary>
		/// Creates the recognition engine with the specified resource path,
		/// optionally with its own native context.
		/// </summary>
		public ImGearRecognition(string resourcePath, bool createUnique) {
			Initialize(resourcePath, createUnique);
		}

		/// <summary>
		/// Number of live counted instances in the process, guarded by syncRoot; the engine starts
		/// on the change from 0 to 1 and quits on the change from 1 to 0.
		/// </summary>
		private static int refCount = 0;
		private static object syncRoot = new object();
		/// True while this instance holds one of the references in refCount.
		private bool counted = false;
		/// <summary>
		/// Static, so both license objects are built once per process and shared by every instance;
		/// the plus license is applied only when formatted output is licensed.
		/// </summary>
		private static TransparentLicense licenseString = new TransparentLicense(Resources.StringTable.GetString(1539843568), StringTable.GetString(1539843568));
		private static TransparentLicense licenseStringPlus = new TransparentLicense(Resources.StringTable.GetString(1539843569), StringTable.GetString(1539843568));

		/// Sets up all of the internal information for the class
		private void Initialize( string resourcePath, bool createUnique ) {
			// Stays 0 if the embedded resource is not found, in which case the native calls are
			// skipped and the check after the resource block raises nothing.
			int returnCode = 0;

			// Runs on every construction, outside the lock, before any shared state is touched.
			RecognitionSupport.CheckBaseLicenses();
			RecognitionHelper.TraceNote("Invoking the Recognition Engine Layer");
			lock(syncRoot) {
				// Only the first reference performs native startup; under the lock a second thread
				// waits until that startup has finished.
				if( refCount == 0 ) {
					RecognitionHelper.TraceNote("Registering with the Recognition Layer.");
					licenseString.SetLicense( resourcePath );

					if( IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput) ) {
						licenseStringPlus.SetLicense( resourcePath );
					}

					// GetTempFileName creates an empty file; the resource bytes are copied into it
					// because the native license call takes a file path.
					string path = Path.GetTempFileName();
					Assembly thisExe = Assembly.GetExecutingAssembly();
					using(Stream file = thisExe.GetManifestResourceStream("ImageGear19.Recognition.Resources.IMG060702D.RMO")) {
						if(file != null) {
							using(FileStream writer = new FileStream(path, FileMode.Create)) {
								byte[] buffer = new byte[1024];
								int bytesRead = 0;

								// Copies in 1024-byte chunks until Read returns 0; writing
								// bytesRead rather than the buffer size handles the short last
								// chunk, e.g. 2500 bytes go out as 1024, 1024 and 452.
								while( (bytesRead = file.Read(buffer, 0, 1024)) != 0 )
									writer.Write(buffer, 0, bytesRead);
							}
							RecognitionHelper.TraceNote("Resource DLL opened from:" + path);
							// By now the writer's using block has closed the file, so its full
							// contents are on disk when native code opens it by path.
							returnCode = NativeRecognizer.kRecSetLicense(path, StringTable.GetString(1539843574));
							RecognitionHelper.ThrowIfError(returnCode);

							// Dispose repeats this same license test to pick RecQuitPlus or
							// kRecQuit, so the quit call mirrors the init variant used here.
							if( IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput) ) {
								returnCode = NativeRecognizer.RecInitPlus(Resources.LocalStringTable.GetString(1539843575), Resources.StringTable.GetString(1539843572));
							} else {
								returnCode = NativeRecognizer.kRecInit(StringTable.GetString(1539843575), StringTable.GetString(1539843561));
							}
							File.Delete(path);
						}
					}
					RecognitionHelper.ThrowIfError(returnCode);
				} else {
					RecognitionHelper.TraceNote( String.Format("Engine allready has a reference count of {0}, no action necessary.", refCount+1) );
				}
				// The count and the counted flag are set together under the lock, so each instance
				// gives back exactly one reference however many times it is disposed.
				refCount++;
				counted = true;
			}

			if( createUnique ) {
				SetSettingsHandle(NativeContext.Create());
			}

			RecognitionHelper.TraceNote("Recognition resource registration complete, converting to managed code." + GetSettingsHandle().GetHandle());
			// All four settings objects share this instance's handle, so with createUnique their
			// settings stay apart from other instances.
			modules = new ImGearRecModuleCollection(GetSettingsHandle());
			outputManager = new ImGearRecOutputManager(GetSettingsHandle(), this);
			preprocessingSettings = new ImGearRecPreprocessingSettings(GetSettingsHandle());
			recognitionSettings = new ImGearRecRecognitionSettings(GetSettingsHandle());
			// Runs after the engine is initialized, because it asks native code for module
			// information.
			modules.LoadModules();
			RecognitionHelper.TraceNote("Recognition access available.");
		}

		/// <summary>
		/// Relinquishes the recognition handle
		/// </summary>
		~ImGearRecognition() {
			// Only runs when Dispose was never called, since Dispose suppresses finalization.
			Dispose(false);
		}

		/// <summary>
		/// Releases the recognition handle and sets class up for garbage collection.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing) {
			RecognitionHelper.TraceNote(String.Format(Resources.StringTable.GetString(1539843573), disposing.ToString()));
			lock(syncRoot) {
				// Only an instance that was counted and not yet disposed gives its reference back.
				if( !counted ) {
					return;
				}
				// Last reference: detach the progress callback first, then quit the engine with
				// the call that matches how it was started.
				if( refCount == 1 ) {
					RecognitionHelper.TraceNote("Reference count dropped to 0, deallocating resources.");
					SetNativeCallback(false);
					int returnCode;
					if( IsFeatureLicensed(ImGearRecLicenseFeature.FormattedOutput) ) {
						returnCode = NativeRecognizer.RecQuitPlus();
					} else {
						returnCode = NativeRecognizer.kRecQuit();
					}
					if( returnCode != 0 ) {
						ImGearException.ThrowError(ImGearErrorCodes.RECOGNITION_ERROR, StringTable.GetString(1539843573));
					}
				} else if( refCount > 1 && GetSettingsHandle() != null ) {
					GetSettingsHandle().Dispose();
				}
				// Guards against going below zero.
				if( refCount > 0 ) {
					refCount--;
				}
				// Cleared so a later call from Dispose or the finalizer returns early at the
				// counted check.
				counted = false;
				RecognitionHelper.TraceNote(Resources.StringTable.GetString(1539843571) + refCount);
			}
		}

		/// Writes a binary page line by line into a native recognition image
		private void ConvertBinaryPage( ImGearRasterPage page, out IntPtr pRecBitmap ) {
			// Header for the packed path: 1 bit per pixel with a palette flag of -1, the same true
			// value the MOR settings send to native code.
			ImageHeader header = new ImageHeader();
			header.Size.Width = (uint)page.DIB.Width;
			header.Size.Height = (uint)page.DIB.Height;
			header.DPI.Width = (uint)page.DIB.GetXResolution();
			header.DPI.Height = (uint)page.DIB.GetYResolution();
			header.BytesPerLine = 0u;
			header.BitsPerPixel = 1;
			header.IsPalette = -1;

			// Native line-writing protocol: start with the header, send one kRecWriteImg per row
			// from top to bottom, then stop to receive the finished image.
			int returnCode = NativeRecognizer.kRecStartWriteImg(GetSettingsHandle().GetHandle(), ref header);
			RecognitionHelper.ThrowIfError(returnCode);

			// Rounds the width up to whole bytes; a width of 10 pixels needs (10 + 7) / 8 = 2
			// bytes.
			int lineBytes = (page.DIB.Width + 7) / 8;
			byte[] line = new byte[lineBytes];
			// One unmanaged buffer is reused for every row and freed in the finally block even
			// when a native call throws.
			IntPtr lineBuffer = Marshal.AllocCoTaskMem(lineBytes);

			// True only when palette entry 0 is pure white; with no palette or another first entry
			// the bits are inverted below.
			bool whiteIsFirst = false;
			if( page.DIB.Palette != null && page.DIB.Palette.Length > 0
				&& page.DIB.Palette[0].Red == 255 && page.DIB.Palette[0].Green == 255 && page.DIB.Palette[0].Blue == 255 ) {
				whiteIsFirst = true;
			}

			try {
				for( int row = 0; row < page.DIB.Height; row++ ) {
					ImagePixels.PixelSwapper.PackBits((int[])page.DIB.GetRaster(row).Content, line, 0, lineBytes);
					if( !whiteIsFirst ) {
						for( int i = 0; i < lineBytes; i++ ) {
							// Flips every bit, e.g. 0b10110000 becomes 0b01001111, so the written
							// bits have the same meaning as on a white-first page.
							line[i] = (byte)~line[i];
						}
					}
					Marshal.Copy(line, 0, lineBuffer, line.Length);
					returnCode = NativeRecognizer.kRecWriteImg(GetSettingsHandle().GetHandle(), lineBuffer);
					RecognitionHelper.ThrowIfError(returnCode);
				}
				returnCode = NativeRecognizer.kRecStopWriteImg(GetSettingsHandle().GetHandle(), out pRecBitmap);
				RecognitionHelper.ThrowIfError(returnCode);
			} finally {
				Marshal.FreeCoTaskMem(lineBuffer);
			}
		}

		/// Renders a page to a bitmap and loads it into a native recognition image
		private void ConvertRenderedPage( ImGearRasterPage page, out IntPtr pRecBitmap ) {
			// The whole page is rendered, with its bounds passed as every rectangle, so the bitmap
			// matches the page's pixel size.
			ImGearRectangle bounds = page.DIB.GetBounds();
			Bitmap bitmap = ImGearBitmapRenderer.Render(page.DIB, null, page.ColorProfile, page.GetDisplaySettings(),
				bounds, bounds, bounds, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.NONE),
				ImGearRenderModes.Default, new ImGearRGBQuad(0, 0, 0), 42, 42);
			Rectangle area = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			// Locking exposes Scan0 and Stride for the native load; the finally block unlocks and
			// disposes the bitmap on every path.
			BitmapData data = bitmap.LockBits(area, ImageLockMode.ReadOnly, bitmap.PixelFormat);
			try {
				ImageHeader header = new ImageHeader();
				int bitsPerPixel = 0;
				// Only 24-bit RGB and 8, 4 and 1-bit indexed formats are accepted; any other
				// rendered format throws UNSUPPORTED_FORMAT.
				switch( data.PixelFormat ) {
					case PixelFormat.Format24bppRgb:
						bitsPerPixel = 24;
						header.IsPalette = 0;
						break;
					case PixelFormat.Format8bppIndexed:
						bitsPerPixel = 8;
						header.IsPalette = -1;
						break;
					case PixelFormat.Format4bppIndexed:
						bitsPerPixel = 4;
						header.IsPalette = -1;
						break;
					case PixelFormat.Format1bppIndexed:
						bitsPerPixel = 1;
						header.IsPalette = -1;
						break;
					default:
						ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_FORMAT, StringTable.GetString(1539843570) + data.PixelFormat);
						break;
				}
				header.Size.Width = (uint)data.Width;
				header.Size.Height = (uint)data.Height;
				header.DPI.Width = (uint)page.DIB.GetXResolution();
				header.DPI.Height = (uint)page.DIB.GetYResolution();
				// Stride includes row padding, which is why the format call declares DWORD padding
				// and BGR order, the layout GDI+ uses for these bitmaps.
				header.BytesPerLine = (uint)data.Stride;
				header.BitsPerPixel = (ushort)bitsPerPixel;

				// Set before loading so kRecLoadImgM reads the buffer with this row order, padding
				// and color order.
				int returnCode = NativeRecognizer.kRecSetImgFormat(GetSettingsHandle().GetHandle(), ScanDirection.TOP_DOWN, PaddingMode.PAD_DWORDBOUNDARY, ColorOrder.COLOR_BGR);
				RecognitionHelper.ThrowIfError(returnCode);
				returnCode = NativeRecognizer.kRecLoadImgM(GetSettingsHandle().GetHandle(), data.Scan0, ref header, out pRecBitmap);
				RecognitionHelper.ThrowIfError(returnCode);

				// Only 8-bit images get a palette call here; 4-bit and 1-bit images are loaded
				// without one.
				if( bitsPerPixel == 8 ) {
					if( page.DIB.ColorSpace.Color == ImGearColorSpaceIDs.I ) {
						// Grayscale pages pass no palette at all instead of copying the bitmap's
						// palette.
						returnCode = NativeRecognizer.kRecSetImgPalette(pRecBitmap, IntPtr.Zero);
						RecognitionHelper.ThrowIfError(returnCode);
					} else {
						// 256 entries of 3 bytes each; index i maps to entry i / 3, so i = 6 fills
						// the R, G, B of entry 2.
						byte[] palette = new byte[768];
						ColorPalette colorPalette = bitmap.Palette;
						for( int i = 0; i < palette.Length; i += 3 ) {
							palette[i] = colorPalette.Entries[i / 3].R;
							palette[i + 1] = colorPalette.Entries[i / 3].G;
							palette[i + 2] = colorPalette.Entries[i / 3].B;
						}
						returnCode = NativeRecognizer.kRecSetImgPalette(pRecBitmap, palette);
						RecognitionHelper.ThrowIfError(returnCode);
					}
				}
			} finally {
				bitmap.UnlockBits(data);
				bitmap.Dispose();
			}
		}

		/// Attaches or detaches the native progress callback
		internal void SetNativeCallback( bool enable ) {
			int returnCode;
			// Each enable makes a new delegate and replaces the one in the field, so only the
			// latest stays referenced.
			if( enable ) {
				callbackDelegate = new ProgressCallback(RecognitionCallback);
				returnCode = NativeRecognizer.kRecSetCBProgMon(GetSettingsHandle().GetHandle(), callbackDelegate, IntPtr.Zero);
				RecognitionHelper.ThrowIfError(returnCode);
				return;
			}
			// Disabling when nothing was attached is a no-op and makes no native call.
			if( callbackDelegate == null ) {
				return;
			}
			// Native code is detached before the delegate reference is dropped, so it never calls
			// a delegate that may already be collected.
			returnCode = NativeRecognizer.kRecSetCBProgMon(GetSettingsHandle().GetHandle(), null, IntPtr.Zero);
			callbackDelegate = null;
			RecognitionHelper.ThrowIfError(returnCode);
		}

		/// <summary>
		/// Called by native code during processing; returning 1 asks it to abort and 0 lets it
		/// continue.
		/// </summary>
		private int RecognitionCallback( ref ProgressInfo pInfo, IntPtr pUserData ) {
			ImGearRecProcess process = ImGearRecProcess.UNKNOWN;
			try{
				process = (ImGearRecProcess)pInfo.ProcessId;
			} catch {}
			ImGearRecProgressEventArgs args = new ImGearRecProgressEventArgs( process, pInfo.Percent );
			// Every handler gets the same args object, and Abort is read after all of them have
			// run, so the value left by the last handler decides.
			if( progressCallbackFunc != null ) {
				progressCallbackFunc(this, args);
			}
			if( args.Abort ) {
				return 1;
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Convert an image to be suitable for the recognition engine.
		/// </summary>
		/// <param name="page">The source page.</param>
		/// <returns>The page prepared for recognition.</returns>
		public ImGearRecPage ImportPage( ImGearRasterPage page ) {
			IntPtr pRecBitmap;

			// Zero resolution is rejected because both converters copy the X and Y resolution into
			// the native image header.
			if( page.DIB.GetXResolution() == 0 || page.DIB.GetYResolution() == 0 ) {
				ImGearException.ThrowError(ImGearErrorCodes.STATE_ERROR);
			}
			RecognitionHelper.TraceNote(StringTable.GetString(1539843575));

			// Micro DIBs are written as packed 1-bit rows; every other DIB goes through rendering.
			if( page.DIB is ImGearMicroDIB ) {
				ConvertBinaryPage( page, out pRecBitmap );
			} else {
				ConvertRenderedPage( page, out pRecBitmap );
			}

			RecognitionHelper.TraceNote("Creating managed page for recognition.");
			// The page is tied to the same settings handle and to this engine instance.
			return new ImGearRecPage( GetSettingsHandle(), this, pRecBitmap );
		}

		/// <summary>
		/// Indicates wheter the particular ImGearLicenseFeature is enabled.
		/// </summary>
		public bool IsFeatureLicensed(ImGearRecLicenseFeature feature) {
			// Forwards to the static support check, so the answer does not depend on this
			// instance.
			return RecognitionSupport.IsFeatureLicensed(feature);
		}

		/// <summary>
		/// Loads a settings file into the reconition controller
		/// </summary>
		public void LoadSettings( string path ) {
			// Acts on this instance's settings handle, which is shared with every settings object
			// built in Initialize.
			int retVal = NativeRecognizer.kRecLoadSettings(GetSettingsHandle().GetHandle(), path);
			RecognitionHelper.ThrowIfError(retVal);
		}

		/// <summary>
		/// Saves the settings of the reconition controller into a file
		/// </summary>
		public void SaveSettings( string path ) {
			int retVal = NativeRecognizer.kRecSaveSettings(GetSettingsHandle().GetHandle(), path);
			RecognitionHelper.ThrowIfError(retVal);
		}

		/// <summary>
		/// Resets the recognition settings to the default settings.
		/// </summary>
		public void ResetToDefaultSettings() {
			int retVal = NativeRecognizer.kRecSetDefaults(GetSettingsHandle().GetHandle());
			RecognitionHelper.ThrowIfError(retVal);
		}

		/// <summary>
		/// The collection of recognition modules in the recognition engine
		/// </summary>
		public ImGearRecModuleCollection Modules{
			get{ return this.modules; }
		}
		/// <summary>
		/// The output manager for the engine.
		/// </summary>
		public ImGearRecOutputManager		OutputManager{
			get{ return this.outputManager; }
		}
		/// <summary>
		/// Basic preprocessing settings.
		/// </summary>
		public ImGearRecPreprocessingSettings	Preprocessing{
			get{ return this.preprocessingSettings; }
		}
		/// <summary>
		/// Basic recognition settings.
		/// </summary>
		public ImGearRecRecognitionSettings	Recognition{
			get{ return this.recognitionSettings; }
		}

		/// <summary>
		/// Progress event for recognition.
		/// </summary>
		public event ImGearRecProgressEventHandler Progress {
			add {
				// Lock-free subscribe: combine with the value read, then publish with
				// CompareExchange; if another thread changed the field meanwhile, retry with the
				// new value so no handler is lost.
				ImGearRecProgressEventHandler eventHandler = this.progressCallbackFunc;
				ImGearRecProgressEventHandler original;
				do {
					original = eventHandler;
					ImGearRecProgressEventHandler newHandler = (ImGearRecProgressEventHandler)Delegate.Combine(original, value);
					eventHandler = Interlocked.CompareExchange(ref this.progressCallbackFunc, newHandler, original);
				} while( eventHandler != original );
			}
			remove {
				ImGearRecProgressEventHandler eventHandler = this.progressCallbackFunc;
				ImGearRecProgressEventHandler original;
				do {
					original = eventHandler;
					// Same retry loop as add, removing the handler instead of combining it.
					ImGearRecProgressEventHandler newHandler = (ImGearRecProgressEventHandler)Delegate.Remove(original, value);
					eventHandler = Interlocked.CompareExchange(ref this.progressCallbackFunc, newHandler, original);
				} while( eventHandler != original );
			}
		}
	}

	/// <summary>
	/// ImGearRecOutputFormat holds informatio about the supported output formats.
	/// </summary>
	public struct ImGearRecOutputFormat {
		/// <summary>
		/// Both values are set only by the internal constructor, so the public properties are
		/// read-only.
		/// </summary>
		private string name,defaultFileExtension;

		internal ImGearRecOutputFormat( string name, string defaultFileExtension ) {
			this.name = name;
			this.defaultFileExtension = defaultFileExtension;
		}
		/// <summary>
		/// The name of the output format. This is what should be set in ImGearRecOutputManagerSettings.Format
		/// </summary>
		public string			Name{
			get{ return name; }
		}
		/// <summary>
		/// The standard extension for the output format.
		/// </summary>
		public string			DefaultFileExtension{
			get{ return defaultFileExtension; }
		}
	}
}
