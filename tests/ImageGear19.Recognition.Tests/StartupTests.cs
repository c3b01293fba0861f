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
