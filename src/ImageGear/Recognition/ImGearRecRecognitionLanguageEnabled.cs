using System;
using ImageGear.Core;
using Recognition.Interop;
using App.Layout;

namespace ImageGear.Recognition {
    /// <summary>
    /// Represents if recognition process supports specified <see cref="ImGearRecLanguage"/>.
    /// </summary>
    /// <example>
    /// C# example:
    /// <code lang="cs">
    /// ImGearRecOutputManager outputManager = new ImGearRecOutputManager();
    /// // disable English
    /// outputManager.Settings.LanguageEnabled[ImGearRecLanguage.ENG] = false;
    /// // disable all languages
    /// outputManager.Settings.LanguageEnabled.DisableAll();
    /// </code>
    /// Visual Basic .Net example:
    /// <code lang="vbnet">
    /// Dim outputManager As New ImGearRecOutputManager()
    /// ' disable English
    /// outputManager.Settings.LanguageEnabled(ImGearRecLanguage.ENG) = False
    /// ' disable all languages
    /// outputManager.Settings.LanguageEnabled.DisableAll()
    /// </code>
    /// </example>
    public sealed class ImGearRecRecognitionLanguageEnabled :
        ImGearRecSettingsCollectionObjectBase {
        /// <summary>
        /// This shares the settings context passed in by the owner rather than the fresh context
        /// the base constructor creates, so changes here land on the same native settings.
        /// </summary>
        internal ImGearRecRecognitionLanguageEnabled(NativeContext handle) {
            SetSettingsHandle(handle);
        }

        /// <summary>
        /// This hides the base accessor and returns engine kind flags instead of the context. It
        /// ORs together the kind for every language whose mask slot is nonzero, and the result is
        /// NONE when no language is enabled.
        /// </summary>
        internal new OcrFlags GetSettingsHandle() {
            OcrFlags retValue = OcrFlags.NONE;
            // The mask is read through ImGearRecOutputManager.InstanceCount rather than the
            // settings context that the indexer uses.
            int error = FillLanguageFlags(out int[] mask);
            RecognitionHelper.ThrowIfError(error);
            // The mask index is treated as the numeric value of ImGearRecLanguage, so this assumes
            // the enum values run 0..Length-1.
            for (int i = 0; i < mask.Length; i++) {
                if (mask[i] != 0) {
                    retValue |= RecognitionSupport.GetOcrKindForLanguage((ImGearRecLanguage)i);
                }
            }
            return retValue;
        }

        internal int FillLanguageFlags(out int[] mask) {
            // There is one slot per enum member, so the array length tracks the ImGearRecLanguage
            // definition.
            mask = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
            return NativeRecognizer.kRecGetLanguages(ImGearRecOutputManager.InstanceCount, mask);
        }

        /// <summary>
        /// Gets or sets if recognition process supports specified <see cref="ImGearRecLanguage"/>.
        /// </summary>
        /// <param name="index">The language index.</param>
        /// <value>The true if language supported, otherwise, false.</value>
        public bool this[ImGearRecLanguage index] {
            get {
                int[] mask = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
                int error = NativeRecognizer.kRecGetLanguages(
                    base.GetSettingsHandle().GetHandle(), mask);
                RecognitionHelper.ThrowIfError(error);
                // Negative enum values (for example -3) would index out of range here and throw
                // IndexOutOfRangeException.
                return mask[(int)index] != 0;
            }
            set {
                // Negative language values are silently ignored on set, and nothing is written to
                // the engine.
                if ((int)index < 0) {
                    return;
                }
                // This is a read-modify-write, so every other language keeps its current state and
                // only one slot changes.
                int[] mask = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
                int error = NativeRecognizer.kRecGetLanguages(
                    base.GetSettingsHandle().GetHandle(), mask);
                RecognitionHelper.ThrowIfError(error);
                mask[(int)index] = value ? 1 : 0;
                error = NativeRecognizer.kRecSetLanguages(
                    base.GetSettingsHandle().GetHandle(), mask);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Disables all ocr languages of recognition engine.
        /// </summary>
        public void DisableAll() {
            // A freshly allocated int array is all zeros, so every language is written as disabled
            // in one call.
            int error = NativeRecognizer.kRecSetLanguages(base.GetSettingsHandle().GetHandle(), 
                new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length]);
            RecognitionHelper.ThrowIfError(error);
        }
    }
}
