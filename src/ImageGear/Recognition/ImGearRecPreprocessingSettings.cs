/*
 * Exposes the native recognizer's image preprocessing options as properties over the settings
 * handle taken from the given context. Each getter and setter is a single native call on that
 * handle followed by ThrowIfError on the result code. Values are therefore never cached, and a
 * value written through a setter is what the next getter asks native code for. Enum and integer
 * values pass through unchanged; only the despeckle flag is translated between a Boolean and an
 * integer.
 */
using System;
using ImageGear.Core;
using Recognition.Interop;
using App.Layout;

namespace ImageGear.Recognition
{
    /// <summary>
    /// The ImGearRecPreprocessingSettings class contains settings that manage the preprocessing control of the ImGearRecognition object.
    /// </summary>
    /// <exclude />
    public sealed class ImGearRecPreprocessingSettings : ImGearRecSettingsCollectionObjectBase
    {
        internal ImGearRecPreprocessingSettings(NativeContext context)
        {
            // Every property reads this handle at call time, so it must be set before any property
            // is used.
            this.SetSettingsHandle(context);
        }

        /// <summary>
        /// Gets or sets the deskew mode.
        /// </summary>
        public ImGearRecDeskewMode DeskewMode
        {
            get
            {
                // The local starts at NO, but the native call assigns it through out, so the mode
                // returned is the native one. Every other getter here follows the same pattern.
                ImGearRecDeskewMode mode = ImGearRecDeskewMode.NO;

                int result = NativeRecognizer.kRecGetImgDeskew(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognizer.kRecSetImgDeskew(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Enables or disables the noise removal.
        /// </summary>
        public Boolean DespeckleMode
        {
            get
            {
                // Native despeckle mode is an integer, and any nonzero value reads as true. For
                // example, both 1 and -1 come back as true, and only 0 reads as false.
                int mode = 0;

                int result = NativeRecognizer.kRecGetImgDespeckleMode(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return (mode != 0);
            }
            set
            {
                int mode;
                // true is written as -1 and false as 0, so a value set here reads back as the same
                // Boolean through the nonzero test in the getter.
                if (value)
                    mode = -1;
                else
                    mode = 0;

                int result = NativeRecognizer.kRecSetImgDespeckleMode(this.GetSettingsHandle().GetHandle(), mode);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets or sets the invert mode of the image.
        /// </summary>
        public ImGearRecInvertMode InversionMode
        {
            get
            {
                ImGearRecInvertMode mode = ImGearRecInvertMode.NO;

                int result = NativeRecognizer.kRecGetImgInvert(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognizer.kRecSetImgInvert(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets or sets the orientation detection mode.
        /// </summary>
        public ImGearRecOrientationMode OrientationMode
        {
            get
            {
                ImGearRecOrientationMode mode = ImGearRecOrientationMode.NO;

                int result = NativeRecognizer.kRecGetImgRotation(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognizer.kRecSetImgRotation(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets or sets the primary reduction mode of the image.
        /// </summary>
        public ImGearRecReductionMode PrimaryReductionMode
        {
            get
            {
                ImGearRecReductionMode mode = ImGearRecReductionMode.NO;

                // The primary reduction mode is stored in the native conversion-mode setting.
                int result = NativeRecognizer.kRecGetImgConvMode(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognizer.kRecSetImgConvMode(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets or sets the secondary reduction mode of the image.
        /// </summary>
        public ImGearRecReductionMode SecondaryReductionMode
        {
            get
            {
                ImGearRecReductionMode mode = ImGearRecReductionMode.NO;

                // The secondary reduction mode is stored in the native binarization-mode setting,
                // separate from the conversion mode used by PrimaryReductionMode, though both
                // share one enum type.
                int result = NativeRecognizer.kRecGetImgBinarizationMode(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognizer.kRecSetImgBinarizationMode(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets or sets the brightness value of the reduction process.
        /// </summary>
        public Int32 ReductionBrightness
        {
            get
            {
                int brightness = 0;

                int result = NativeRecognizer.kRecGetImgBrightness(this.GetSettingsHandle().GetHandle(), out brightness);
                RecognitionHelper.ThrowIfError(result);

                return brightness;
            }
            set
            {
                // The value goes to native code unchecked. Any range rule, and the exception for
                // breaking it, comes only from ThrowIfError on the native result.
                int result = NativeRecognizer.kRecSetImgBrightness(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets and sets the threshold of the reduction process.
        /// </summary>
        public Int32 ReductionThreshold
        {
            get
            {
                int threshold = 0;

                int result = NativeRecognizer.kRecGetImgThreshold(this.GetSettingsHandle().GetHandle(), out threshold);
                RecognitionHelper.ThrowIfError(result);

                return threshold;
            }
            set
            {
                // As with brightness, no range is enforced here; an out-of-range threshold
                // surfaces only through the native result code.
                int result = NativeRecognizer.kRecSetImgThreshold(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets and sets the resolution enhancement mode of the image.
        /// </summary>
        public ImGearRecResEnhancementMode ResEnhancementMode
        {
            get
            {
                ImGearRecResEnhancementMode mode = ImGearRecResEnhancementMode.NO;

                int result = NativeRecognizer.kRecGetImgResolEnhancement(this.GetSettingsHandle().GetHandle(), out mode);
                RecognitionHelper.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognizer.kRecSetImgResolEnhancement(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets and sets the maximum skew angle that the OCR application can detect and correct.
        /// </summary>
        public Int32 SkewAmount
        {
            get
            {
                int slope = 0;

                // SkewAmount is stored as the native slope value. The integer passes through
                // unchanged in both directions, with no conversion of units here.
                int result = NativeRecognizer.kRecGetImgSlope(this.GetSettingsHandle().GetHandle(), out slope);
                RecognitionHelper.ThrowIfError(result);

                return slope;
            }
            set
            {
                // The slope is written as given, so a rejected value is reported only by
                // ThrowIfError on the native result.
                int result = NativeRecognizer.kRecSetImgSlope(this.GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(result);
            }
        }
    }
}
