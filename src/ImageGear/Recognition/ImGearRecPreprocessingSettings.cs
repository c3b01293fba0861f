using System;
using ImageGear.Core;

namespace ImageGear.Recognition
{
    /// <summary>
    /// The ImGearRecPreprocessingSettings class contains settings that manage the preprocessing control of the ImGearRecognition object.
    /// </summary>
    /// <exclude />
    public sealed class ImGearRecPreprocessingSettings : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// All properties read and write settings through the context handle passed in here, so
        /// changes apply to that context.
        /// </summary>
        internal ImGearRecPreprocessingSettings(NativeRecognition.NativeRecContext context)
        {
            this.SetSettingsHandle(context);
        }

        /// <summary>
        /// Gets or sets the deskew mode.
        /// </summary>
        public ImGearRecDeskewMode DeskewMode
        {
            get
            {
                ImGearRecDeskewMode mode = ImGearRecDeskewMode.NO;

                int result = NativeRecognition.NativeApi.kRecGetImgDeskew(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgDeskew(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Enables or disables the noise removal.
        /// </summary>
        public Boolean DespeckleMode
        {
            get
            {
                // The getter treats any non-zero native value as enabled.
                int mode = 0;

                int result = NativeRecognition.NativeApi.kRecGetImgDespeckleMode(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return (mode != 0);
            }
            set
            {
                // Enabled is written as -1 rather than 1; the getter reads any non-zero value back
                // as true.
                int mode;
                if (value)
                    mode = -1;
                else
                    mode = 0;

                int result = NativeRecognition.NativeApi.kRecSetImgDespeckleMode(this.GetSettingsHandle().GetHandle(), mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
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

                int result = NativeRecognition.NativeApi.kRecGetImgInvert(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgInvert(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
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

                int result = NativeRecognition.NativeApi.kRecGetImgRotation(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgRotation(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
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

                // Primary reduction maps to the native conversion mode setting.
                int result = NativeRecognition.NativeApi.kRecGetImgConvMode(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgConvMode(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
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

                // Secondary reduction maps to the native binarization mode setting.
                int result = NativeRecognition.NativeApi.kRecGetImgBinarizationMode(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgBinarizationMode(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets or sets the brightness value of the reduction process.
        /// </summary>
        public Int32 ReductionBrightness
        {
            get
            {
                // Brightness and threshold are passed to the native side without any range check;
                // invalid values surface as native errors through ThrowIfError.
                int brightness = 0;

                int result = NativeRecognition.NativeApi.kRecGetImgBrightness(this.GetSettingsHandle().GetHandle(), out brightness);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return brightness;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgBrightness(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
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

                int result = NativeRecognition.NativeApi.kRecGetImgThreshold(this.GetSettingsHandle().GetHandle(), out threshold);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return threshold;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgThreshold(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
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

                int result = NativeRecognition.NativeApi.kRecGetImgResolEnhancement(this.GetSettingsHandle().GetHandle(), out mode);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return mode;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgResolEnhancement(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
            }
        }

        /// <summary>
        /// Gets and sets the maximum skew angle that the OCR application can detect and correct.
        /// </summary>
        public Int32 SkewAmount
        {
            get
            {
                // Stored natively as a slope value; the property passes it through unchanged in
                // both directions.
                int slope = 0;

                int result = NativeRecognition.NativeApi.kRecGetImgSlope(this.GetSettingsHandle().GetHandle(), out slope);
                NativeHelpers.ErrorChecker.ThrowIfError(result);

                return slope;
            }
            set
            {
                int result = NativeRecognition.NativeApi.kRecSetImgSlope(this.GetSettingsHandle().GetHandle(), value);
                NativeHelpers.ErrorChecker.ThrowIfError(result);
            }
        }
    }
}
