using ImageGear.Core;

namespace ImageGear.Recognition {
	/// <summary>
	/// Recognition Module / Recogitition Module translation
	/// </summary>
	public sealed class ImGearRecModuleSettings {
		internal ImGearRecModule		moduleId;
		internal ImGearRecErrorCodes	initError;
		internal int					version;

		/// <summary>
		/// Internal so instances are created only while the module collection loads.
		/// </summary>
		internal ImGearRecModuleSettings() {
		}

		/// <summary>
		/// Converts between ImGearRecModule to ImGearRecRecognitionModule
		/// </summary>
		/// <param name="module">The ImGearRecModule</param>
		/// <returns>Returns the corrosponding ImGearRecRecognitionModule</returns>
		public static ImGearRecRecognitionModule ModuleToRecModule(ImGearRecModule module) {
			// Must stay the exact inverse of RecModuleToModule so a round trip returns the same
			// value.
			switch (module) {
				case ImGearRecModule.MOR:
					return ImGearRecRecognitionModule.OMNIFONT_MOR;
				case ImGearRecModule.DOT:
					return ImGearRecRecognitionModule.DOT;
				case ImGearRecModule.MTX:
					return ImGearRecRecognitionModule.OMNIFONT_MTX;
				case ImGearRecModule.PLUS2W:
					return ImGearRecRecognitionModule.OMNIFONT_PLUS2W;
				case ImGearRecModule.FRX:
					return ImGearRecRecognitionModule.OMNIFONT_FRX;
				case ImGearRecModule.PLUS3W:
					return ImGearRecRecognitionModule.OMNIFONT_PLUS3W;
				case ImGearRecModule.ASN:
					return ImGearRecRecognitionModule.ASIAN;
				default:
					ImGearException.ThrowError(ImGearErrorCodes.ILLEGAL_VALUE, module + " does not map to any recognition module");
					// Not reached, since ThrowError throws; it only satisfies the compiler's need
					// for a return value.
					return ImGearRecRecognitionModule.AUTO;
			}
		}

		/// <summary>
		/// Converts between ImGearRecRecognitionModule to ImGearRecModule
		/// </summary>
		/// <param name="recognitionModule">The ImGearRecRecognitionModule</param>
		/// <returns>Returns the corrosponding ImGearRecModule</returns>
		public static ImGearRecModule RecModuleToModule(ImGearRecRecognitionModule recognitionModule) {
			switch (recognitionModule) {
				case ImGearRecRecognitionModule.OMNIFONT_MOR:
					return ImGearRecModule.MOR;
				case ImGearRecRecognitionModule.DOT:
					return ImGearRecModule.DOT;
				case ImGearRecRecognitionModule.OMNIFONT_MTX:
					return ImGearRecModule.MTX;
				case ImGearRecRecognitionModule.OMNIFONT_PLUS2W:
					return ImGearRecModule.PLUS2W;
				case ImGearRecRecognitionModule.OMNIFONT_FRX:
					return ImGearRecModule.FRX;
				case ImGearRecRecognitionModule.OMNIFONT_PLUS3W:
					return ImGearRecModule.PLUS3W;
				case ImGearRecRecognitionModule.ASIAN:
					return ImGearRecModule.ASN;
				default:
					ImGearException.ThrowError(ImGearErrorCodes.ILLEGAL_VALUE, recognitionModule + " does not map to any module");
					// Not reached, since ThrowError throws; it only satisfies the compiler's need
					// for a return value.
					return ImGearRecModule.API;
			}
		}

		/// <summary>
		/// The recognition module ID.
		/// </summary>
		public ImGearRecModule		ID{
			get{ return this.moduleId; }
		}
		/// <summary>
		/// The name of the recognition module.
		/// </summary>
		public string 				Name{
			get{ return this.ID.ToString(); }
		}
		/// <summary>
		/// Error code associated with module initialization.
		/// This is very useful in diagnosing configuration problems
		/// with the recognition engine.
		/// </summary>
		public ImGearRecErrorCodes	InitError{
			get{ return this.initError; }
		}
		/// <summary>
		/// The version of this recognition module.
		/// </summary>
		public int					Version{
			get{ return this.version; }
		}
	}
}
