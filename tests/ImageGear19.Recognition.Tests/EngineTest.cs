using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Recognition;
using Licensing;

namespace ImageGear19.Recognition.Tests;

// Base of the tests: every test starts and ends with nothing licensed and evaluation mode on,
// and with no engine left behind (the engine's reference count is process-wide).
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        ResetLicences();
    }

    public void Dispose()
    {
        ResetLicences();
        // A recognition object whose start was refused is finalized here, while no engine runs.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    private static void ResetLicences()
    {
        foreach (LicenseCode code in Enum.GetValues<LicenseCode>())
            ImGearLicense.Revoke(code);
        ImGearLicense.SetEvaluation(true);
    }

    protected static ImGearRecognition StartLicensed(params LicenseCode[] codes)
    {
        ImGearLicense.Grant(LicenseCode.InternationalOCR);
        foreach (LicenseCode code in codes)
            ImGearLicense.Grant(code);
        return new ImGearRecognition();
    }

    protected static string DataFile(string name)
    {
        return Path.Combine(AppContext.BaseDirectory, "data", name);
    }

    protected static ImGearRasterPage LoadImage(string name)
    {
        return ImGearPageLoader.Load(DataFile(name));
    }

    protected static string TempFile(string extension)
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }

    protected static string Text(ImGearRecLetter[] letters)
    {
        return string.Concat(letters.Select(l => (l.Makeup & ImGearRecMakeupInfo.ENDOFLINE) != 0 ? "\n" : l.Code.ToString()));
    }
}
