/*
 * Exposes five boolean recognition settings as properties that read and write integer values in
 * the native engine, using the settings handle this object holds. Each accessor first resolves a
 * setting handle by looking up a name from the string table. It then gets or sets the integer with
 * kRecSettingGetInt or kRecSettingSetInt against the handle from GetSettingsHandle. Four of the
 * properties store the inverse of their public value, so a stored 0 reads as true, while
 * UseFullCharacterSet stores its value directly. A nonzero native code from either step is raised
 * by RecognitionHelper.ThrowIfError.
 */
using Recognition.Interop;
using App.Layout;
using Resources;

namespace ImageGear.Recognition 
{
    using System;
    using ImageGear.Core;

    public sealed class ImGearRecAsianSettings : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// The settings handle comes from the given context, and every accessor below reads it
        /// through GetSettingsHandle.
        /// </summary>
        internal ImGearRecAsianSettings(NativeContext context)
        {
            this.SetSettingsHandle(context);
        }

        
		public bool IgnoreAsianTextForDeskew
		{
			get
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				// The name lookup passes IntPtr.Zero rather than this object's handle; only the
				// later read uses the instance handle.
				int code = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
					Resources.StringTable.GetString(1539843578),
					out settingsHandle, out settingType);
				
				// The read runs only if the lookup succeeded, so code carries the first failing
				// step's result into ThrowIfError.
				if (code == 0)
				{
					code = NativeRecognizer.kRecSettingGetInt(GetSettingsHandle().GetHandle(), settingsHandle, out result);
				}

				RecognitionHelper.ThrowIfError(code);
				// Inverted: a stored 0 gives true, and any nonzero value, for example 1, gives
				// false.
				return !Convert.ToBoolean(result);
			}

			set
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				// The do/while(false) block runs once, so a failed lookup can break out to the
				// single ThrowIfError below without attempting the write.
				do 
				{
				
					result = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
						Resources.StringTable.GetString(1539843578),
						out settingsHandle, out settingType); 
					if (result != 0)
					{
						break;
					}

					// The value is inverted before it is stored: true is written as 0 and false as
					// 1, matching the getter.
					result = NativeRecognizer.kRecSettingSetInt(GetSettingsHandle().GetHandle(), settingsHandle, Convert.ToInt32(!value)); 
				} while (false);
				RecognitionHelper.ThrowIfError(result);
			}
		}

		public bool IgnoreAsianTextForRotation
		{
			get
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				int code = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
					StringTable.GetString(1539843573),
					out settingsHandle, out settingType);
				
				if (code == 0)
				{
					code = NativeRecognizer.kRecSettingGetInt(GetSettingsHandle().GetHandle(), settingsHandle, out result);
				}

				RecognitionHelper.ThrowIfError(code);
				// Same inversion as IgnoreAsianTextForDeskew: a stored 0 reads as true.
				return !Convert.ToBoolean(result);
			}
			set
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				do 
				{
				
					result = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
						StringTable.GetString(1539843573),
						out settingsHandle, out settingType); 
					if (result != 0)
					{
						break;
					}

					// true is stored as 0 and false as 1, so a later get returns the value that
					// was set.
					result = NativeRecognizer.kRecSettingSetInt(GetSettingsHandle().GetHandle(), settingsHandle, Convert.ToInt32(!value)); 
				} while (false);
				RecognitionHelper.ThrowIfError(result);
			}
		}

		public bool AllowFullWidthLatinCharacters
		{
			get
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				int code = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
					Resources.StringTable.GetString(1539843579),
					out settingsHandle, out settingType);
				
				if (code == 0)
				{
					code = NativeRecognizer.kRecSettingGetInt(GetSettingsHandle().GetHandle(), settingsHandle, out result);
				}

				RecognitionHelper.ThrowIfError(code);
				// Inverted like the two properties above: a stored 0 reads as true.
				return !Convert.ToBoolean(result);
			}
			set
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				do 
				{
				
					result = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
						Resources.StringTable.GetString(1539843579),
						out settingsHandle, out settingType); 
					if (result != 0)
					{
						break;
					}

					result = NativeRecognizer.kRecSettingSetInt(GetSettingsHandle().GetHandle(), settingsHandle, Convert.ToInt32(!value)); 
				} while (false);
				RecognitionHelper.ThrowIfError(result);
			}
		}

		public bool AllowVerticalPunctuation
		{
			get
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				int code = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
					StringTable.GetString(1539843570),
					out settingsHandle, out settingType);
				
				if (code == 0)
				{
					code = NativeRecognizer.kRecSettingGetInt(GetSettingsHandle().GetHandle(), settingsHandle, out result);
				}

				RecognitionHelper.ThrowIfError(code);
				// Inverted: a stored 0 reads as true and any nonzero value as false.
				return !Convert.ToBoolean(result);
			}

			set
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				do 
				{
				
					result = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
						StringTable.GetString(1539843570),
						out settingsHandle, out settingType); 
					if (result != 0)
					{
						break;
					}

					result = NativeRecognizer.kRecSettingSetInt(GetSettingsHandle().GetHandle(), settingsHandle, Convert.ToInt32(!value)); 
				} while (false);
				RecognitionHelper.ThrowIfError(result);
			}
		}

		public bool UseFullCharacterSet
		{
			get
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				int code = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
					Resources.StringTable.GetString(1539843576),
					out settingsHandle, out settingType);
				
				if (code == 0)
				{
					code = NativeRecognizer.kRecSettingGetInt(GetSettingsHandle().GetHandle(), settingsHandle, out result);
				}

				RecognitionHelper.ThrowIfError(code);
				// Unlike the four properties above, this one is not inverted: any nonzero stored
				// value reads as true.
				return Convert.ToBoolean(result);
			}
			set
			{
				IntPtr settingsHandle=IntPtr.Zero;
				int settingType = 0;
				int result = 0;

				do 
				{
				
					result = NativeRecognizer.kRecSettingGetHandle(IntPtr.Zero,
						Resources.StringTable.GetString(1539843576),
						out settingsHandle, out settingType); 
					if (result != 0)
					{
						break;
					}

					// Stored directly: true is written as 1 and false as 0.
					result = NativeRecognizer.kRecSettingSetInt(GetSettingsHandle().GetHandle(), settingsHandle, Convert.ToInt32(value)); 
				} while (false);
				RecognitionHelper.ThrowIfError(result);
			}
		}
    }

}
