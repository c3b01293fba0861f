using System;
using ImageGear.Core;
using Recognition.Interop;
using ImageHeaders;
using App.Layout;

namespace ImageGear.Recognition {
	/// <summary>
	/// The image collection of modules available to the recognition engine.
	/// This class is immutable and cannot be constructed by Users.
	/// </summary>
	public sealed class ImGearRecModuleCollection : ImGearRecSettingsCollectionObjectBase {
		/// <summary>
		/// Module-specific settings are created once in the constructor and share the engine's
		/// native context with this collection.
		/// </summary>
		private ImGearRecMORSettings	mor;
		private ImGearRecAsianSettings	asian;
		/// <summary>
		/// Holds only modules whose index is a defined ImGearRecModule value, in native enumeration
		/// order.
		/// </summary>
		private System.Collections.ArrayList	modules = new System.Collections.ArrayList();

		/// <summary>
		/// Constructs the ImGearRecModuleCollection from the specified native context
		/// </summary>
		/// <param name="context">Native context of the recognition engine</param>
		internal ImGearRecModuleCollection(NativeContext context) {
			SetSettingsHandle(context);
			mor = new ImGearRecMORSettings(context);
			asian = new ImGearRecAsianSettings(context);
		}

		/// <summary>
		/// Enumerates all the modules and constructs settings objects
		/// for each one. Filles the array.
		/// </summary>
		internal void LoadModules() {
			int returnCode;
			IntPtr enumHandle;
			int enumCount;
			// The engine returns a packed array of enumCount NativeInitInfo records starting at
			// enumHandle.
			returnCode = NativeRecognizer.kRecGetModulesInfo( out enumHandle, out enumCount );
			RecognitionHelper.ThrowIfError(returnCode);

			IntPtr itr = enumHandle;
			// The same instance is refilled for every record, so each value must be copied into
			// the settings object before the next read.
			NativeInitInfo ri = new NativeInitInfo();
			ri.InitError = ImGearRecErrorCodes.REC_OK;
			ri.Version = 0;

			for(int i=0; i<enumCount; i++) {
				System.Runtime.InteropServices.Marshal.PtrToStructure(itr,ri);
				// Advances by the managed size of the record, which assumes it matches the native
				// layout exactly.
				itr = IntPtr.Add(itr, System.Runtime.InteropServices.Marshal.SizeOf(ri));
				// The native index doubles as the module id; indexes with no matching enum value
				// are skipped and get no entry.
				if( Enum.IsDefined(typeof(ImGearRecModule), i) ) {
					ImGearRecModuleSettings	mod = new ImGearRecModuleSettings();
					mod.moduleId = (ImGearRecModule)i;
					OcrFlags ocrKind = RecognitionSupport.GetOcrKindForModule((ImGearRecModule)i);
					// A module the engine reports but the licence does not cover is shown as
					// failing to initialise, with version 0.
					if( RecognitionSupport.IsOcrKindLicensed(ocrKind) ) {
						mod.initError = ri.InitError;
						mod.version = ri.Version;
					} else {
						mod.initError = ImGearRecErrorCodes.API_INIT_ERR;
						mod.version = 0;
					}

					modules.Add(mod);
					if( mod.ID.ToString() == "FAKE_MODULE_DO_NOT_USE" ) {
						RecognitionHelper.TraceNote("Recognition module: " + mod.ID + ", Version: " + mod.Version + ", InitError: " + mod.InitError);
					}
				}
			}
		}

		/// <summary>
		/// Settings for the MOR recognition module.
		/// </summary>
		public ImGearRecMORSettings				MOR{
			get{ return this.mor; }
		}
		/// <summary>
		///  Settings for the Asian recognition module.
		/// </summary>
		public ImGearRecAsianSettings				Asian{
			get{ return this.asian; }
		}
		/// <summary>
		/// The number of recognition modules that are available.
		/// </summary>
		public int								Count{
			// Counts the loaded list, so it is the number of entries the int indexer accepts.
			get{ return modules.Count; }
		}
		/// <summary>
		/// Returns the settings object array index.
		/// </summary>
		public ImGearRecModuleSettings			this[int index]{
			// Indexes the loaded list, so a valid index runs from 0 to the number of loaded
			// modules minus one.
			get{ return (ImGearRecModuleSettings)modules[index]; }
		}
		/// <summary>
		/// Return sethe settings object for the specified recognition module
		/// </summary>
		public ImGearRecModuleSettings			this[ImGearRecModule index]{
			get{
				// Linear search; returns null when the module was not loaded.
				foreach (ImGearRecModuleSettings module in modules) {
					if (index == module.ID) {
						return module;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Return sethe settings object for the specified recognition module
		/// </summary>
		public ImGearRecModuleSettings			this[ImGearRecRecognitionModule index]{
			get{
				// An unmapped module such as AUTO throws in the conversion; that is turned into a
				// null result here.
				try {
					return this[ImGearRecModuleSettings.RecModuleToModule(index)];
				} catch {
					return null;
				}
			}
		}
	}
}
