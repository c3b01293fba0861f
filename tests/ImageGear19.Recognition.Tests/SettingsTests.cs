/*
 * Checks that settings written through one recognition object are read back through a second one,
 * so the values are held by the engine and not by each wrapper. Refusals are checked by error code
 * through Refused. Module tests hold only the Asian licence. The blank-page test draws a white PNG
 * with System.Drawing, which is why the platform warning is disabled.
 */
#pragma warning disable CA1416 // System.Drawing runs on Linux through libgdiplus
using System.Drawing;
using System.Drawing.Imaging;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Recognition;
using Licensing;

namespace ImageGear19.Recognition.Tests;

// Engine settings: recognition, preprocessing and module settings, settings files, the user
// dictionary and engine errors. The machine has recognition data for English and Japanese only.
public class SettingsTests : EngineTest
{
    /// <summary>
    /// Assert.Throws requires exactly ImGearException, not a subclass, and the code must then
    /// match.
    /// </summary>
    private static void Refused(Action action, ImGearErrorCodes code)
    {
        Assert.Equal(code, Assert.Throws<ImGearException>(action).ErrorCode);
    }

    [Fact]
    public void RecognitionSettingsReadBackThroughTheEngine()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecRecognitionSettings settings = recognition.Recognition;
        settings.CorrectionEnabled = true;
        settings.DecompMethod = ImGearRecDecompositionMethod.FAST;
        settings.DecompDetectNongriddedTablesEnabled = true;
        settings.DecompSingleColumnModeEnabled = true;
        settings.DefaultFillingMethod = ImGearRecFillingMethod.NO_OCR;
        settings.DefaultFilter = ImGearRecFilter.DIGIT | ImGearRecFilter.PUNCTUATION;
        settings.FilterPlus = "NUMERIC RESOLUTION=300";
        settings.LanguagesPlus = "ENG";
        settings.LanguageEnabled[ImGearRecLanguage.GER] = true;
        settings.LanguageEnabled[ImGearRecLanguage.KRN] = true;
        settings.SpellingEnabled = true;
        settings.SpellingLanguage = ImGearRecLanguage.GER;
        settings.Tradeoff = ImGearRecTradeoff.BALANCED;
        settings.TrainingFilename = "training.dat";
        settings.VerticalDictionary = "vertical.dic";

        // A second object on the same (default) collection sees every value: the engine keeps them.
        using ImGearRecognition other = new ImGearRecognition();
        ImGearRecRecognitionSettings read = other.Recognition;
        Assert.True(read.CorrectionEnabled);
        Assert.Equal(ImGearRecDecompositionMethod.FAST, read.DecompMethod);
        Assert.True(read.DecompDetectNongriddedTablesEnabled);
        Assert.True(read.DecompSingleColumnModeEnabled);
        Assert.Equal(ImGearRecFillingMethod.NO_OCR, read.DefaultFillingMethod);
        Assert.Equal(ImGearRecFilter.DIGIT | ImGearRecFilter.PUNCTUATION, read.DefaultFilter);
        Assert.Equal("NUMERIC RESOLUTION=300", read.FilterPlus);
        Assert.Equal("ENG", read.LanguagesPlus);
        Assert.True(read.LanguageEnabled[ImGearRecLanguage.ENG]);
        Assert.True(read.LanguageEnabled[ImGearRecLanguage.GER]);
        Assert.True(read.LanguageEnabled[ImGearRecLanguage.KRN]);
        Assert.False(read.LanguageEnabled[ImGearRecLanguage.FRE]);
        Assert.True(read.SpellingEnabled);
        Assert.Equal(ImGearRecLanguage.GER, read.SpellingLanguage);
        Assert.Equal(ImGearRecTradeoff.BALANCED, read.Tradeoff);
        Assert.Equal("training.dat", read.TrainingFilename);
        Assert.Equal("vertical.dic", read.VerticalDictionary);
        Assert.Equal(new[] { ImGearRecLanguage.ENG }, read.SpellingLanguages);

        // Disabling all languages through the second object also clears them for the first, so
        // both share the same engine values.
        read.LanguageEnabled.DisableAll();
        Assert.False(settings.LanguageEnabled[ImGearRecLanguage.ENG]);
        Assert.False(settings.LanguageEnabled[ImGearRecLanguage.GER]);
        Assert.False(settings.LanguageEnabled[ImGearRecLanguage.KRN]);

        // French has no recognition data: the engine refuses it.
        Refused(() => settings.LanguagesPlus = "ENG FRE", ImGearErrorCodes.CALL_SEQUENCE);

        // The library refuses spelling languages outside -3..118 before the engine sees them.
        Refused(() => settings.SpellingLanguage = ImGearRecLanguage.JPN, ImGearErrorCodes.INVALID_ARGUMENT);
        Refused(() => settings.SpellingLanguage = (ImGearRecLanguage)(-4), ImGearErrorCodes.INVALID_ARGUMENT);
        // Both refused writes left the earlier German value in place.
        Assert.Equal(ImGearRecLanguage.GER, settings.SpellingLanguage);
    }

    [Fact]
    public void PreprocessingSettingsReadBackThroughTheEngine()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecPreprocessingSettings settings = recognition.Preprocessing;
        settings.DeskewMode = ImGearRecDeskewMode.AUTO_3D;
        settings.DespeckleMode = true;
        settings.InversionMode = ImGearRecInvertMode.AUTO;
        settings.OrientationMode = ImGearRecOrientationMode.LEFT_FLIPPED;
        settings.PrimaryReductionMode = ImGearRecReductionMode.GRAY;
        settings.SecondaryReductionMode = ImGearRecReductionMode.GLOBAL;
        settings.ReductionBrightness = 70;
        settings.ReductionThreshold = 99;
        settings.ResEnhancementMode = ImGearRecResEnhancementMode.AUTO;
        settings.SkewAmount = -12;

        using ImGearRecognition other = new ImGearRecognition();
        ImGearRecPreprocessingSettings read = other.Preprocessing;
        Assert.Equal(ImGearRecDeskewMode.AUTO_3D, read.DeskewMode);
        Assert.True(read.DespeckleMode);
        Assert.Equal(ImGearRecInvertMode.AUTO, read.InversionMode);
        Assert.Equal(ImGearRecOrientationMode.LEFT_FLIPPED, read.OrientationMode);
        Assert.Equal(ImGearRecReductionMode.GRAY, read.PrimaryReductionMode);
        Assert.Equal(ImGearRecReductionMode.GLOBAL, read.SecondaryReductionMode);
        Assert.Equal(70, read.ReductionBrightness);
        Assert.Equal(99, read.ReductionThreshold);
        Assert.Equal(ImGearRecResEnhancementMode.AUTO, read.ResEnhancementMode);
        Assert.Equal(-12, read.SkewAmount);

        // A write through the second object shows through the first, so the sharing works both
        // ways.
        read.DespeckleMode = false;
        Assert.False(settings.DespeckleMode);
    }

    /// <summary>
    /// Checks each module's ID, name, init error and version under the Asian licence alone, the MOR
    /// and Asian settings, and the mapping between modules and recognition modules.
    /// </summary>
    [Fact]
    public void ModulesMorAndAsianSettingsAndModuleMapping()
    {
        // Only the Asian licence: the engine's own report for the modules it covers (and those no
        // licence covers), a licence refusal for the international OCR modules.
        ImGearLicense.Grant(LicenseCode.AsianOCR);
        using ImGearRecognition recognition = new ImGearRecognition();
        ImGearRecModuleCollection modules = recognition.Modules;
        // Modules are indexed in enum order, so position i has the i-th enum value as its ID and
        // that value's name.
        ImGearRecModule[] ids = Enum.GetValues<ImGearRecModule>();
        for (int i = 0; i < ids.Length; i++)
        {
            Assert.Equal(ids[i], modules[i].ID);
            Assert.Equal(ids[i].ToString(), modules[i].Name);
        }
        Assert.Equal(ImGearRecErrorCodes.REC_OK, modules[ImGearRecModule.API].InitError);
        Assert.True(modules[ImGearRecModule.API].Version > 0);
        Assert.Equal(ImGearRecErrorCodes.API_INIT_ERR, modules[ImGearRecModule.MTX].InitError);
        Assert.Equal(0, modules[ImGearRecModule.MTX].Version);
        // Japanese recognition data is installed, so the engine has the Asian module.
        Assert.Equal(ImGearRecErrorCodes.REC_OK, modules[ImGearRecModule.ASN].InitError);
        Assert.True(modules[ImGearRecModule.ASN].Version > 0);

        ImGearRecAsianSettings asian = modules.Asian;
        // Each value is written as true and then as false, with the paired settings set the
        // opposite way. Each read must therefore follow the latest write, not a fixed default.
        foreach (bool value in new[] { true, false })
        {
            modules.MOR.IsFaxed = value;
            Assert.Equal(value, modules.MOR.IsFaxed);
            asian.IgnoreAsianTextForDeskew = value;
            asian.IgnoreAsianTextForRotation = !value;
            asian.AllowFullWidthLatinCharacters = value;
            asian.AllowVerticalPunctuation = !value;
            asian.UseFullCharacterSet = value;
            Assert.Equal(value, asian.IgnoreAsianTextForDeskew);
            Assert.Equal(!value, asian.IgnoreAsianTextForRotation);
            Assert.Equal(value, asian.AllowFullWidthLatinCharacters);
            Assert.Equal(!value, asian.AllowVerticalPunctuation);
            Assert.Equal(value, asian.UseFullCharacterSet);
        }

        // The first enum value is skipped. Every other recognition module must map to a module and
        // back to itself.
        foreach (ImGearRecRecognitionModule module in Enum.GetValues<ImGearRecRecognitionModule>().Skip(1))
            Assert.Equal(module, ImGearRecModuleSettings.ModuleToRecModule(ImGearRecModuleSettings.RecModuleToModule(module)));
        Assert.Equal(ImGearRecRecognitionModule.OMNIFONT_MTX, ImGearRecModuleSettings.ModuleToRecModule(ImGearRecModule.MTX));
        // SPL has no recognition module, and AUTO has no module, so both mappings are refused with
        // ILLEGAL_VALUE.
        Refused(() => ImGearRecModuleSettings.ModuleToRecModule(ImGearRecModule.SPL), ImGearErrorCodes.ILLEGAL_VALUE);
        Refused(() => ImGearRecModuleSettings.RecModuleToModule(ImGearRecRecognitionModule.AUTO), ImGearErrorCodes.ILLEGAL_VALUE);
    }

    [Fact]
    public void SettingsFilesSaveLoadAndReset()
    {
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecognition unique = new ImGearRecognition(true);
        string path = TempFile(".ini");
        string malformed = TempFile(".ini");
        try
        {
            recognition.Recognition.Tradeoff = ImGearRecTradeoff.FAST;
            recognition.Recognition.FilterPlus = "NUMERIC";
            recognition.Preprocessing.ReductionThreshold = 99;
            // The settings are saved before the reset, so the file holds the changed values.
            recognition.SaveSettings(path);

            // Reset gives the values every new collection starts with.
            recognition.ResetToDefaultSettings();
            Assert.Equal(unique.Recognition.Tradeoff, recognition.Recognition.Tradeoff);
            Assert.Equal(unique.Recognition.FilterPlus, recognition.Recognition.FilterPlus);
            Assert.Equal(unique.Preprocessing.ReductionThreshold, recognition.Preprocessing.ReductionThreshold);
            // 99 must differ from the default, or the reset check above would pass trivially.
            Assert.NotEqual(99, recognition.Preprocessing.ReductionThreshold);

            // The file carries the settings into any collection.
            unique.LoadSettings(path);
            Assert.Equal(ImGearRecTradeoff.FAST, unique.Recognition.Tradeoff);
            Assert.Equal("NUMERIC", unique.Recognition.FilterPlus);
            Assert.Equal(99, unique.Preprocessing.ReductionThreshold);

            // A fresh temp file holds no settings and is refused with CALL_SEQUENCE, like the
            // malformed one below.
            Refused(() => unique.LoadSettings(TempFile(".ini")), ImGearErrorCodes.CALL_SEQUENCE);
            File.WriteAllText(malformed, "Tradeoff: fast\n");
            Refused(() => unique.LoadSettings(malformed), ImGearErrorCodes.CALL_SEQUENCE);
        }
        finally
        {
            File.Delete(path);
            File.Delete(malformed);
        }
    }

    /// <summary>
    /// Checks the user dictionary: it refuses work until created, keeps items by section and by
    /// regular-expression flag, and can be saved, closed, reloaded, and loaded with a named default
    /// section.
    /// </summary>
    [Fact]
    public void UserDictionaryEditSaveAndLoad()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecUserDictionary dictionary = recognition.Recognition.UserDictionary;
        // Before Create or Load, every call fails with DICTIONARY_NOT_LOADED.
        Refused(() => dictionary.AddItem(new ImGearRecUDItem(null, "Smith")), ImGearErrorCodes.DICTIONARY_NOT_LOADED);
        Refused(() => dictionary.GetSections(), ImGearErrorCodes.DICTIONARY_NOT_LOADED);

        dictionary.Create();
        dictionary.AddItem(new ImGearRecUDItem(null, "Smith"));
        dictionary.AddItem(new ImGearRecUDItem(null, "Jones"));
        // The same text is added as a regular expression and as plain text. Deleting the plain one
        // leaves the regular expression, so the flag tells the two items apart.
        dictionary.AddItem(new ImGearRecUDItem("Codes", "[A-Z]{2}[0-9]+", true));
        dictionary.AddItem(new ImGearRecUDItem("Codes", "[A-Z]{2}[0-9]+", false));
        dictionary.DeleteItem(new ImGearRecUDItem(null, "Jones"));
        dictionary.DeleteItem(new ImGearRecUDItem("Codes", "[A-Z]{2}[0-9]+", false));
        Assert.True(dictionary.Modified);

        // Items added with a null section go to a default section. Its name is not fixed here, so
        // it is found as the section that is not Codes.
        string[] sections = dictionary.GetSections();
        Assert.Equal(2, sections.Length);
        Assert.Contains("Codes", sections);
        string defaultSection = sections.Single(s => s != "Codes");
        Assert.Equal(new[] { "Smith" }, dictionary.GetItems(null).Select(i => i.ItemText));
        Assert.Equal(new[] { "Smith" }, dictionary.GetItems(defaultSection).Select(i => i.ItemText));
        ImGearRecUDItem code = Assert.Single(dictionary.GetItems("Codes"));
        Assert.Equal("[A-Z]{2}[0-9]+", code.ItemText);
        Assert.True(code.IsRegExp);

        string path = TempFile(".dic");
        try
        {
            // Save clears Modified, and Close unloads the dictionary, so reading fails until Load.
            dictionary.Save(path);
            Assert.False(dictionary.Modified);
            dictionary.Close();
            Refused(() => dictionary.GetItems(null), ImGearErrorCodes.DICTIONARY_NOT_LOADED);

            dictionary.Load(path);
            Assert.Equal(sections, dictionary.GetSections());
            Assert.Equal(new[] { "Smith" }, dictionary.GetItems(defaultSection).Select(i => i.ItemText));
            code = Assert.Single(dictionary.GetItems("Codes"));
            Assert.Equal("[A-Z]{2}[0-9]+", code.ItemText);
            Assert.True(code.IsRegExp);

            // Loaded with a default section of its own: items without a section go there.
            dictionary.Load(path, "Names");
            Assert.Equal(sections.Append("Names").Order(), dictionary.GetSections().Order());
            dictionary.AddItem(new ImGearRecUDItem(null, "Brown"));
            Assert.Equal(new[] { "Brown" }, dictionary.GetItems("Names").Select(i => i.ItemText));
            Assert.Equal(new[] { "Smith" }, dictionary.GetItems(defaultSection).Select(i => i.ItemText));
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// A white page gives one CALL_SEQUENCE warning and no letters, instead of an exception.
    /// </summary>
    [Fact]
    public void BlankPageIsAWarningNotAnError()
    {
        string path = TempFile(".png");
        // The page is 1000 by 300 pixels, 24-bit and white, at 300 dpi, and is saved as PNG so the
        // page loader can read it.
        using (Bitmap bitmap = new Bitmap(1000, 300, PixelFormat.Format24bppRgb))
        {
            bitmap.SetResolution(300, 300);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.White);
            bitmap.Save(path, ImageFormat.Png);
        }
        List<ImGearErrorCodes> warnings = new List<ImGearErrorCodes>();
        Action<ImGearErrorCodes, string> onWarning = (code, text) => warnings.Add(code);
        // The handler is attached before the engine starts, so any warning raised while setting up
        // is also collected; finally removes it.
        ImGearWarning.Warning += onWarning;
        try
        {
            using ImGearRecognition recognition = StartLicensed();
            ImGearLicense.SetEvaluation(false);
            using ImGearRecPage page = recognition.ImportPage(ImGearPageLoader.Load(path));
            page.Recognize();
            Assert.Equal(new[] { ImGearErrorCodes.CALL_SEQUENCE }, warnings);
            Assert.Empty(page.GetLetters());
        }
        finally
        {
            ImGearWarning.Warning -= onWarning;
            File.Delete(path);
        }
    }
}
