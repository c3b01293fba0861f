using ImageGear.Core;
using ImageGear.Recognition;
using Licensing;

namespace ImageGear19.Recognition.Tests;

public class StartupTests : EngineTest
{
    [Fact]
    public void StartWithoutLicenceIsRefused()
    {
        ImGearException e = Assert.Throws<ImGearException>(() => new ImGearRecognition());
        Assert.Equal(ImGearErrorCodes.NO_LICENSE, e.ErrorCode);
    }

    [Fact]
    public void LicensedEngineStartsListsModulesAndStops()
    {
        ImGearRecognition recognition = StartLicensed();
        ImGearRecModuleSettings omnifont = recognition.Modules[ImGearRecModule.MTX];
        Assert.Equal(ImGearRecErrorCodes.REC_OK, omnifont.InitError);
        Assert.True(omnifont.Version > 0);
        // The Asian module is not covered by the OCR licence.
        Assert.Equal(ImGearRecErrorCodes.API_INIT_ERR, recognition.Modules[ImGearRecModule.ASN].InitError);
        recognition.Recognition.Tradeoff = ImGearRecTradeoff.FAST;
        recognition.Dispose();

        // Stopping the engine dropped what it held, so a new start has the defaults again.
        using ImGearRecognition again = new ImGearRecognition();
        Assert.Equal(ImGearRecTradeoff.ACCURATE, again.Recognition.Tradeoff);

        // An instance disposed twice, or one whose start was refused, gives back no reference it
        // does not hold, so the engine keeps running for the live one with its settings.
        again.Recognition.Tradeoff = ImGearRecTradeoff.FAST;
        ImGearRecognition other = new ImGearRecognition();
        other.Dispose();
        other.Dispose();
        ImGearLicense.Revoke(LicenseCode.InternationalOCR);
        Assert.Throws<ImGearException>(() => new ImGearRecognition());
        ImGearLicense.Grant(LicenseCode.InternationalOCR);
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.Equal(ImGearRecTradeoff.FAST, again.Recognition.Tradeoff);
    }

    [Fact]
    public void UniqueEngineWorksOnItsOwnSettingsCollection()
    {
        using ImGearRecognition shared = StartLicensed();
        ImGearRecognition unique = new ImGearRecognition(true);
        unique.Recognition.Tradeoff = ImGearRecTradeoff.FAST;
        shared.Preprocessing.ReductionThreshold = 99;
        Assert.Equal(ImGearRecTradeoff.ACCURATE, shared.Recognition.Tradeoff);
        Assert.NotEqual(99, unique.Preprocessing.ReductionThreshold);

        // Disposing the unique engine deletes its collection in the engine.
        unique.Dispose();
        Assert.Throws<ImGearException>(() => unique.Recognition.Tradeoff);
    }
}
