using Recognition.Interop;
using App.Layout;

namespace ImageGear.Recognition {
	/// <summary>
	/// Settings specific to the MOR recognition module
	/// </summary>
	public sealed class ImGearRecMORSettings : ImGearRecSettingsCollectionObjectBase {
		internal ImGearRecMORSettings(NativeContext context) {
			SetSettingsHandle(context);
		}
		/// <summary>
		/// Sets or gets whether the image being run through recognition is a faxed in image.
		/// </summary>
		public bool					IsFaxed{
			get{
				int isFaxed = 0;
				// Any non-zero value from the engine counts as true.
				int returned = NativeRecognizer.kRecGetMorFaxed( GetSettingsHandle().GetHandle(), out isFaxed );
				RecognitionHelper.ThrowIfError(returned);

				return (isFaxed!=0);
			}
			set{
				// The engine is passed -1 for true and 0 for false.
				int returned = NativeRecognizer.kRecSetMorFaxed( GetSettingsHandle().GetHandle(), (value ? -1 : 0) );
				RecognitionHelper.ThrowIfError(returned);
			}
		}
	}
}
