using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using ImageGear.Core;
using ImageGear.Recognition;
using Recognition.Interop;
using App.Layout;

namespace ImageGear.Recognition {
    /// <summary>
    /// Represents a collection of settings and mode flags that provide control over the operation of the recognition methods.
    /// </summary>
    /// <example>
    /// C# example:
    /// <code lang="cs">
    /// ImGearRecOutputManager outputManager = new ImGearRecOutputManager();
    /// ImGearRecRecognitionSettings recognitionSettings = outputManager.Settings;
    /// // Set the mode flags to be in use for execution on the very next API call involving the ImGearRecOutputManager
    /// // Add Numeric recognition module
    /// recognitionSettings.FilterPlus += " NUMERIC";
    /// // Remove Numeric recognition module
    /// int position = recognitionSettings.FilterPlus.IndexOf(" NUMERIC");
    /// if (position != -1) {
    ///     // Does not exist. Remove the Numeric recognition module
    ///     string newSettings = recognitionSettings.FilterPlus;
    ///     newSettings = newSettings.Remove(position, 8);
    ///     recognitionSettings.FilterPlus = newSettings;
    /// }
    /// // Set Tradeoff property to speed
    /// recognitionSettings.Tradeoff = ImGearRecTradeoff.SPEED;
    ///
    /// // Set up settings with DefaultFilter property
    /// recognitionSettings.DefaultFilter = ImGearRecFilter.GENERALTEXT;
    ///
    /// // Set up settings with installed languages
    /// try {
    ///     recognitionSettings.LanguagesPlus += " ENG";
    ///     recognitionSettings.LanguagesPlus += " FRE";
    ///     recognitionSettings.LanguagesPlus += " GER";
    ///     string args = recognitionSettings.LanguagesPlus;
    /// } catch (ImGearRecLangNotInstalledException e1) {
    ///    // Show error
    ///    Console.WriteLine(e1.Message);
    /// }
    ///
    /// // Select some languages
    /// recognitionSettings.LanguageEnabled[ImGearRecLanguage.ENG] = true;
    /// 
    /// // Special Settings to be used on 1st stage (Analysis) only - FilterPlus
    /// // Recognition filter
    /// recognitionSettings.FilterPlus = " NUMERIC";
    /// // Recognition resolution
    /// recognitionSettings.FilterPlus += " RESOLUTION=300";
    /// 
    /// // Special Settings to be used on 2nd stage (Recognition) only - LanguagesPlus
    /// // Recognition languages
    /// recognitionSettings.LanguagesPlus += " ENG JPN";
    /// ImGearRecZone recZone = new ImGearRecZone(ImGearRecFillingMethod.BYTE, ImGearRecRecognitionModule.OCR);
    /// 
    /// // Settings to be used on ocr/analysis and second stage
    /// // Disable spelling
    /// recognitionSettings.SpellingEnabled = false;
    /// // Disable correction
    /// recognitionSettings.CorrectionEnabled = false;
    /// // Disable Decomposition
    /// recognitionSettings.DecompDetectNongriddedTablesEnabled = false;
    /// // Enable single column mode
    /// recognitionSettings.DecompSingleColumnModeEnabled = true;
    /// </code>
    /// Visual Basic .Net example:
    /// <code lang="vbnet">
    /// Dim outputManager As New ImGearRecOutputManager()
    /// Dim recognitionSettings As ImGearRecRecognitionSettings = outputManager.Settings
    /// ' Set the mode flags to be in use for execution on the very next API call involving the ImGearRecOutputManager
    ///
    /// ' Add Numeric recognition module
    /// recognitionSettings.FilterPlus &= " NUMERIC"
    /// ' Remove Numeric recognition module
    /// Dim position As Integer = recognitionSettings.FilterPlus.IndexOf(" NUMERIC")
    /// If Not position = -1 Then
    ///     ' Does not exist. Remove the Numeric recognition module
    ///     Dim newSettings As String = recognitionSettings.FilterPlus
    ///     newSettings = newSettings.Remove(position, 8)
    ///     recognitionSettings.FilterPlus = newSettings
    /// End If
    /// ' Set Tradeoff property to speed
    /// recognitionSettings.Tradeoff = ImGearRecTradeoff.SPEED
    ///
    /// ' Set up setttings with DefaultFilter property
    /// recognitionSettings.DefaultFilter = ImGearRecFilter.GENERALTEXT
    ///   
    /// ' Set up settings with installed languages
    /// Try
    ///    recognitionSettings.LanguagesPlus &= " ENG"
    ///    recognitionSettings.LanguagesPlus &= " FRE"
    ///    recognitionSettings.LanguagesPlus &= " GER"
    ///    Dim args As String = recognitionSettings.LanguagesPlus   
    /// Catch lex As ImGearRecLangNotInstalledException
    ///    Console.WriteLine(lex.Message)
    /// End Try
    ///
    /// ' Select some languages
    /// recognitionSettings.LanguageEnabled(ImGearRecLanguage.ENG) = True
    ///   
    /// ' Special Settings to be used on 1st stage (Analysis) only - FilterPlus
    /// ' Recognition filter
    /// recognitionSettings.FilterPlus = " NUMERIC"
    /// ' Recognition resolution
    /// recognitionSettings.FilterPlus &= " RESOLUTION=300"
    /// ' Special Settings to be used on 2nd stage (Recognition) only - LanguagesPlus
    /// ' Recognition languages
    /// recognitionSettings.LanguagesPlus &= " ENG JPN"
    /// Dim recZone As New ImGearRecZone(ImGearRecFillingMethod.BYTE, ImGearRecRecognitionModule.OCR)   
    /// ' Settings to be used on ocr/analysis and second stage
    /// ' Disable spelling
    /// recognitionSettings.SpellingEnabled = False
    /// ' Disable correction
    /// recognitionSettings.CorrectionEnabled = False
    /// ' Disable Decomposition
    /// recognitionSettings.DecompDetectNongriddedTablesEnabled = False
    /// ' Enable single column mode
    /// recognitionSettings.DecompSingleColumnModeEnabled = True
    /// </code>
    /// </example>
    /// <seealso cref="ImGearRecOutputManager"/>
    public sealed class ImGearRecRecognitionSettings :
       ImGearRecSettingsCollectionObjectBase {
        /// <summary>
        /// These three members share the same native context as this settings object.
        /// </summary>
        private readonly ImGearRecRecognitionLanguageEnabled    _languageEnabled;
        private readonly List<ImGearRecLanguage>                _spellingLanguages;
        private readonly ImGearRecUserDictionary                _userDictionary;

        /// <summary>
        /// The child objects are built after the handle is set, so they see the same context.
        /// </summary>
        internal ImGearRecRecognitionSettings(NativeContext handle) {
            SetSettingsHandle(handle);
            _languageEnabled = new ImGearRecRecognitionLanguageEnabled(handle);
            _userDictionary = new ImGearRecUserDictionary(handle);
            _spellingLanguages = new List<ImGearRecLanguage>();
            // With only the Asian OCR license, the enabled set is reduced to Japanese alone, since
            // other languages are not covered by that license.
            if (RecognitionSupport.IsFeatureLicensed(ImGearRecLicenseFeature.AsianOcr)
                && !RecognitionSupport.IsFeatureLicensed(ImGearRecLicenseFeature.Ocr)) {
                _languageEnabled.DisableAll();
                _languageEnabled[ImGearRecLanguage.JPN] = true;
            }
            // Spell languages are captured once here, so the list does not reflect later engine
            // changes.
            ImGearRecLanguage lang;
            int error =
                NativeRecognizer.kRecGetFirstSpellLanguage(out lang);
            // Enumeration stops on the first nonzero error code, so a failure ends the list
            // quietly without throwing.
            while (error == 0) {
                // Only values from START to ZUL (-3..118) are kept, which matches the range that
                // SpellingLanguage accepts.
                if (lang <= ImGearRecLanguage.ZUL && lang >= ImGearRecLanguage.START) {
                    _spellingLanguages.Add(lang);
                }
                error = NativeRecognizer.kRecGetNextSpellLanguage(out lang);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Automatic correction mode is enabled or disabled.
        /// </summary>
        /// <value>
        /// Returns/sets FALSE is AutomCorrection is disable, or TRUE is AutomCorrection is enable.
        /// </value>
        public bool CorrectionEnabled {
            get {
                int on = 0;
                int error = NativeRecognizer.kRecGetSpellCorrection(GetSettingsHandle().GetHandle(), out on);
                RecognitionHelper.ThrowIfError(error);
                return on != 0;
            }
            set {
                int error = NativeRecognizer.kRecSetSpellCorrection
                    (GetSettingsHandle().GetHandle(), value ? unchecked((int)0xFFFFFFFF) : 0);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets a value, specifying the mode of decomposition to use.
        /// </summary>
        /// <value>The value indicating the mode of decomposition.</value>
        public ImGearRecDecompositionMethod DecompMethod {
            get {
                ImGearRecDecompositionMethod method =
                    ImGearRecDecompositionMethod.AUTO;
                int error = NativeRecognizer.kRecGetDecompMethod
                    (GetSettingsHandle().GetHandle(), out method);
                RecognitionHelper.ThrowIfError(error);
                return method;
            }
            set {
                int error = NativeRecognizer.kRecSetDecompMethod
                    (GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets a value, indicating if Recognition Engine should try to detect and decompose
        /// non-gridded tables.
        /// </summary>
        public bool DecompDetectNongriddedTablesEnabled {
            get {
                int on = 0;
                int error = NativeRecognizer.kRecGetNongriddedTableDetect
                    (GetSettingsHandle().GetHandle(), out on);
                RecognitionHelper.ThrowIfError(error);
                return on != 0;
            }
            set {
                int error = NativeRecognizer.kRecSetNongriddedTableDetect
                    (GetSettingsHandle().GetHandle(), value ? unchecked((int)0xFFFFFFFF) : 0);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets a value, indicating if Single-Column Mode should be applied.
        /// </summary>
        public bool DecompSingleColumnModeEnabled {
            get {
                int on = 0;
                int error = NativeRecognizer.kRecGetForceSingleColumn
                    (GetSettingsHandle().GetHandle(), out on);
                RecognitionHelper.ThrowIfError(error);
                return on != 0;
            }
            set {
                int error = NativeRecognizer.kRecSetForceSingleColumn
                    (GetSettingsHandle().GetHandle(), value ? unchecked((int)0xFFFFFFFF) : 0);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets default <see cref="ImGearRecFillingMethod"/> which will be used by <see cref="ImGearRecOutputManager"/> in Analysis if other setting are not specified.
        /// </summary>
        public ImGearRecFillingMethod DefaultFillingMethod {
            get {
                ImGearRecFillingMethod value;
                int error = NativeRecognizer.kRecGetDefaultFillingMethod
                    (GetSettingsHandle().GetHandle(), out value);
                RecognitionHelper.ThrowIfError(error);
                return value;
            }
            set {
                int error = NativeRecognizer.kRecSetDefaultFillingMethod
                    (GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets the output page type as set by the Filter arguments during <see cref="ImGearRecOutputManager"/> initialization.
        /// </summary>
        public ImGearRecFilter DefaultFilter {
            get {
                ImGearRecFilter value;
                int error = NativeRecognizer.kRecGetDefaultFilter
                    (GetSettingsHandle().GetHandle(), out value);
                RecognitionHelper.ThrowIfError(error);
                return value;
            }
            set {
                int error = NativeRecognizer.kRecSetDefaultFilter
                    (GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets value, that represents Filtering information for Recognition Engine.
        /// </summary>
        /// <example>
        /// C# example:
        /// <code lang="cs">
        /// ImGearRecOutputManager outputManager = new ImGearRecOutputManager();
        /// string value = outputManager.Settings.FilterPlus;
        /// // Add Numeric recognition module
        /// outputManager.Settings.FilterPlus += " NUMERIC";
        /// // Set recognition resolution
        /// outputManager.Settings.FilterPlus += " RESOLUTION=300";
        /// // Remove Numeric recognition module
        /// int position = outputManager.Settings.FilterPlus.IndexOf(" NUMERIC");
        /// if (position != -1) {
        ///     // Does not exist. Remove the Numeric recognition module
        ///     string newSettings = outputManager.Settings.FilterPlus;
        ///     newSettings = newSettings.Remove(position, 8);
        ///     outputManager.Settings.FilterPlus = newSettings;
        /// }
        /// </code>
        /// Visual Basic .Net example:
        /// <code lang="vbnet">
        /// Dim outputManager As New ImGearRecOutputManager()
        /// Dim value As String = outputManager.Settings.FilterPlus
        /// ' Add Numeric recognition module
        /// outputManager.Settings.FilterPlus &= " NUMERIC"
        /// ' Set recognition resolution
        /// outputManager.Settings.FilterPlus &= " RESOLUTION=300"
        /// ' Remove Numeric recognition module
        /// Dim position As Integer = outputManager.Settings.FilterPlus.IndexOf(" NUMERIC")
        /// If Not position = -1 Then
        ///     ' Does not exist. Remove the Numeric recognition module
        ///     Dim newSettings As String = outputManager.Settings.FilterPlus
        ///     newSettings = newSettings.Remove(position, 8)
        ///     outputManager.Settings.FilterPlus = newSettings
        /// End If
        /// </code>
        /// </example>
        public string FilterPlus {
            get {
                // The native call is bounded by the 256-char capacity, so the returned value is at
                // most that long.
                StringBuilder value = new StringBuilder(256);
                int error = NativeRecognizer.kRecGetFilterPlus
                    (GetSettingsHandle().GetHandle(), value, value.Capacity);
                RecognitionHelper.ThrowIfError(error);
                return value.ToString();
            }
            set {
                // The whole string is replaced, so callers append with += to keep the existing
                // entries.
                int error = NativeRecognizer.kRecSetFilterPlus(GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets value, that represents a language-related information for the Recognition Engine.
        /// </summary>
        /// <example>
        /// C# example:
        /// <code lang="cs">
        /// ImGearRecOutputManager outputManager = new ImGearRecOutputManager();
        /// string value = outputManager.Settings.LanguagesPlus;
        /// // Add English language for using in recognition language list
        /// try {
        ///     // Note: " ENG" is not equal to " ENGLISH"
        ///     outputManager.Settings.LanguagesPlus += " ENG";
        /// } catch (ImGearRecLangNotInstalledException e1) {
        ///    // ENG language is not installed - show error
        ///    Console.WriteLine(e1.Message);
        /// }
        /// </code>
        /// Visual Basic .Net example:
        /// <code lang="vbnet">
        /// Dim outputManager As New ImGearRecOutputManager()
        /// Dim value As String = outputManager.Settings.LanguagesPlus
        /// ' Add English language for using in recognition language list
        /// Try
        ///    ' Note: " ENG" is not equal to " ENGLISH"
        ///    outputManager.Settings.LanguagesPlus &= " ENG"
        /// Catch lex As ImGearRecLangNotInstalledException
        ///    ' ENG language is not installed - show error
        ///    Console.WriteLine(lex.Message)
        /// End Try
        /// </code>
        /// </example>
        public string LanguagesPlus {
            get {
                StringBuilder value = new StringBuilder(256);
                int error = NativeRecognizer.kRecGetLanguagesPlus
                    (GetSettingsHandle().GetHandle(), value, value.Capacity);
                RecognitionHelper.ThrowIfError(error);
                return value.ToString();
            }
            set {
                // Setting a language that is not installed surfaces as an exception through
                // ThrowIfError.
                int error = NativeRecognizer.kRecSetLanguagesPlus(GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets the collection of enabled ocr languages of recognition engine.
        /// </summary>
        public ImGearRecRecognitionLanguageEnabled LanguageEnabled {
            get { return _languageEnabled; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether spelling is enabled or disabled.
        /// </summary>
        /// <value>The value indicating whether spelling is enabled or disabled.</value>
        public bool SpellingEnabled {
            get {
                int on;
                int error = NativeRecognizer.kRecGetSpell(GetSettingsHandle().GetHandle(), out on);
                RecognitionHelper.ThrowIfError(error);
                return on != 0;
            }
            set {
                int error = NativeRecognizer.kRecSetSpell(GetSettingsHandle().GetHandle(),
                    value ? unchecked((int)0xFFFFFFFF) : 0);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets a value, which represents <see cref="ImGearRecLanguage">language</see> used for spelling.
        /// </summary>
        /// <value><see cref="ImGearRecLanguage">language</see> used for spelling.</value>
        public ImGearRecLanguage SpellingLanguage {
            get {
                ImGearRecLanguage value;
                int error = NativeRecognizer.kRecGetSpellLanguage
                    (GetSettingsHandle().GetHandle(), out value);
                RecognitionHelper.ThrowIfError(error);
                // Out-of-range values from the engine are mapped to NO instead of being passed to
                // callers.
                if (value > ImGearRecLanguage.ZUL || value < ImGearRecLanguage.START) {
                    value = ImGearRecLanguage.NO;
                }
                return value;
            }
            set {
                // The setter rejects the same range that the getter maps to NO. Valid values run
                // from START to ZUL (-3..118).
                if (value > ImGearRecLanguage.ZUL) {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT,
                        Resources.StringTable.GetString(1539843558));
                    return;
                } else if (value < ImGearRecLanguage.START) {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT,
                        Resources.StringTable.GetString(1539843558));
                    return;
                }
                int error = NativeRecognizer.kRecSetSpellLanguage
                    (GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets list of ocr languages during <see cref="ImGearRecOutputManager.Initialize"/>.
        /// </summary>
        public ReadOnlyCollection<ImGearRecLanguage> SpellingLanguages {
            get {
                // Each call wraps the same list in a new read-only view, so callers cannot modify
                // it but do see any later changes to it.
                return new ReadOnlyCollection<ImGearRecLanguage>
                    (this._spellingLanguages);
            }
        }

        /// <summary>
        /// Gets or sets a value, specifying the tradeoff between speed and accuracy.
        /// </summary>
        /// <value>The value indicatig the tradeoff between speed and accuracy.</value>
        public ImGearRecTradeoff Tradeoff {
            get {
                ImGearRecTradeoff value;
                int error = NativeRecognizer.kRecGetRMTradeoff
                    (GetSettingsHandle().GetHandle(), out value);
                RecognitionHelper.ThrowIfError(error);
                return value;
            }
            set {
                int error = NativeRecognizer.kRecSetRMTradeoff(GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets or sets a value, specifying the training file name.
        /// </summary>
        /// <value>The value indicating the training file.</value>
        public string TrainingFilename {
            get {
                StringBuilder value = new StringBuilder(256);
                int error = NativeRecognizer.kRecGetTrainingFileName
                    (GetSettingsHandle().GetHandle(), value, value.Capacity);
                RecognitionHelper.ThrowIfError(error);
                return value.ToString();
            }
            set {
                int error = NativeRecognizer.kRecSetTrainingFileName
                    (GetSettingsHandle().GetHandle(), value);
                RecognitionHelper.ThrowIfError(error);
            }
        }

        /// <summary>
        /// Gets collection of user dictionary items.
        /// </summary>
        public ImGearRecUserDictionary UserDictionary {
            get { return _userDictionary; }
        }

        /// <summary>
        /// Gets or sets a value, indicating the Vertical Dictionary.
        /// </summary>
        public string VerticalDictionary {
            get {
                // The 64-char buffer is bounded, and the count argument of 1 reads or writes
                // exactly one dictionary. The count of remaining characters is ignored.
                StringBuilder value = new StringBuilder(64);
                int charLeftInDictionary;
                int error = NativeRecognizer.kRecGetVerticalDictionaries
                    (GetSettingsHandle().GetHandle(), value, 1, out charLeftInDictionary);
                RecognitionHelper.ThrowIfError(error);
                return value.ToString();
            }
            set {
                int error = NativeRecognizer.kRecSetVerticalDictionaries
                    (GetSettingsHandle().GetHandle(), value, 1);
                RecognitionHelper.ThrowIfError(error);
            }
        }
    }
}
