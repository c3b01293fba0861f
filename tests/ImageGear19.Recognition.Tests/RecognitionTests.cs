/*
 * Checks that raster pages reach the engine and what recognition makes of them. It covers letters,
 * statistics, zones, progress reports with abort, zone files, filling-method detection, per-zone
 * word checks, evaluation fill and refused input. Tests import a page from the test images into a
 * licensed recognition object. They then run Recognize or a zone call and compare the joined
 * letter codes with PageText through Text. Evaluation is switched off first in every test except
 * the one that checks evaluation fill.
 */
using ImageGear.Core;
using ImageGear.Recognition;
using Licensing;

namespace ImageGear19.Recognition.Tests;

public class RecognitionTests : EngineTest
{
    /// <summary>
    /// Ten letters in the first line and thirteen in the second make the 23 characters and five
    /// words the statistics report; spaces and line ends are not counted.
    /// </summary>
    private const string PageText = "HELLO WORLD\nQuick brown fox\n";

    // The grey test page as an 8-bit image with a reversed palette (index 0 white), so the engine
    // only reads it right when it holds the palette.
    private static ImGearRasterPage ReversedPalettePage()
    {
        // The reversed page is built from the grey test page, at the same size and resolution.
        ImGearDIB grey = LoadImage("text-8bit-grey.png").DIB;
        ImGearRGBQuad[] palette = new ImGearRGBQuad[256];
        for (int i = 0; i < 256; i++)
            palette[i] = new ImGearRGBQuad((byte)(255 - i), (byte)(255 - i), (byte)(255 - i));
        ImGearDIB dib = new ImGearDIB(grey.Width, grey.Height, 8, palette, ImGearColorSpaceIDs.RGB,
            grey.GetXResolution(), grey.GetYResolution());
        for (int y = 0; y < grey.Height; y++)
        {
            int[] from = grey.GetRaster(y).Content, to = dib.GetRaster(y).Content;
            for (int x = 0; x < grey.Width; x++)
                to[x] = 255 - from[x];
        }
        return new ImGearRasterPage(dib);
    }

    private static ImGearRecZone Zone(int left, int top, int right, int bottom)
    {
        ImGearRecZone zone = new ImGearRecZone { Type = ImGearRecZoneType.FLOW };
        zone.Rect.Left = left;
        zone.Rect.Top = top;
        zone.Rect.Right = right;
        zone.Rect.Bottom = bottom;
        return zone;
    }

    /// <summary>
    /// Imports each kind of page (1-bit, 24-bit, 8-bit grey and 8-bit with a reversed palette) and
    /// checks size, depth, resolution and palette. Each page must then read to the same text.
    /// </summary>
    [Fact]
    public void ImportPageHandsEveryKindOfPageToTheEngine()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        // All four images are 1000 by 300 pixels, as the asserts below require.
        ImGearRasterPage[] rasters =
            { LoadImage("text-1bit.png"), LoadImage("text-24bit.png"), LoadImage("text-8bit-grey.png"), ReversedPalettePage() };
        foreach (ImGearRasterPage raster in rasters)
        {
            using ImGearRecPage page = recognition.ImportPage(raster);
            Assert.Equal(1000, page.Image.Width);
            Assert.Equal(300, page.Image.Height);
            Assert.Equal(raster.DIB.BitsPerPixel, page.Image.BitsPerPixel);
            Assert.Equal(raster.DIB.GetXResolution(), page.Image.XRes);
            Assert.Equal(raster.DIB.GetYResolution(), page.Image.YRes);
            if (raster.DIB.BitsPerPixel == 8)
            {
                // The palette must reach the engine; without it, the reversed page would be read
                // as a negative.
                Assert.Equal(raster.DIB.Palette, page.Image.GetPalette());
            }
            page.Recognize();
            Assert.Equal(PageText, Text(page.GetLetters()));

            // Disposing frees the engine image once; a second Dispose does nothing.
            page.Dispose();
            Assert.False(page.IsValid);
            page.Dispose();
        }
    }

    /// <summary>
    /// Checks the letters' geometry and makeup, the statistics, and the zones left by recognition.
    /// It then checks that letters set by the caller survive a new recognition, and that the data
    /// can be deleted.
    /// </summary>
    [Fact]
    public void RecognizeMakesLettersAndStatisticsFromTheImage()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        page.Recognize();

        ImGearRecLetter[] letters = page.GetLetters();
        Assert.Equal(PageText, Text(letters));
        // Index 0 is 'H' and index 5 is the gap between HELLO and WORLD; index 11 is taken as the
        // end of the first line.
        ImGearRecLetter h = letters[0], space = letters[5], last = letters[11];
        // A bottom above row 150 of the 300-row image places the H in the first line.
        Assert.True(h.Rect.Left < h.Rect.Right && h.Rect.Top < h.Rect.Bottom && h.Rect.Bottom < 150);
        Assert.InRange(h.Baseline, h.Rect.Bottom - 2, h.Rect.Bottom + 2);
        // The capital height must lie between three quarters and five quarters of the box height,
        // in integer division; e.g. a box 40 high allows 30 to 50.
        Assert.InRange(h.CapitalLetterHeight, (h.Rect.Bottom - h.Rect.Top) * 3 / 4, (h.Rect.Bottom - h.Rect.Top) * 5 / 4);
        Assert.Equal(ImGearRecLanguage.ENG, h.Language);
        Assert.Equal(ImGearRecMakeupInfo.NORMTEXT, h.Makeup);
        Assert.Equal(ImGearRecMakeupInfo.ENDOFWORD, space.Makeup);
        Assert.True(space.Rect.Left > letters[4].Rect.Right && space.Rect.Right < letters[6].Rect.Left);
        // Only the ENDOFLINE bit is tested, because other makeup bits may be set on the same
        // letter.
        Assert.Equal(ImGearRecMakeupInfo.ENDOFLINE, last.Makeup & ImGearRecMakeupInfo.ENDOFLINE);
        Assert.Equal(23, page.Statistics.CharCount);
        Assert.Equal(5, page.Statistics.WordCount);
        Assert.Equal(0, page.Statistics.RejectedCharCount);
        Assert.True(page.Statistics.RecognitionTime > 0);
        // The text blocks the engine found became the page's zones, one a line.
        Assert.Equal(2, page.Zones.Count);
        Assert.True(page.Zones[0].Rect.Bottom < page.Zones[1].Rect.Top);

        // Letters set by the caller are final: a later recognition keeps them.
        letters[0].Code = 'J';
        page.SetLetters(letters);
        page.Recognize();
        // Only the edited letter changes, and the count stays 23, so the second Recognize did not
        // read the image again.
        Assert.Equal("JELLO WORLD\nQuick brown fox\n", Text(page.GetLetters()));
        Assert.Equal(23, page.Statistics.CharCount);

        page.DeleteRecognitionData();
        Assert.Empty(page.GetLetters());
    }

    /// <summary>
    /// Checks that an abort in a progress handler stops recognition with no further reports or
    /// letters, and that each process reports its start and finish.
    /// </summary>
    [Fact]
    public void ProgressReportsEveryProcessAndAbortStopsTheWork()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        bool aborted = false;
        int callsAfterAbort = 0;
        // The handler aborts on the first RECOGNITION1 report and then counts any report that
        // still arrives.
        ImGearRecProgressEventHandler abort = (sender, e) =>
        {
            if (aborted)
                callsAfterAbort++;
            else if (e.Process == ImGearRecProcess.RECOGNITION1)
                e.Abort = aborted = true;
        };
        recognition.Progress += abort;
        // The abort reaches the caller as CALL_SEQUENCE.
        ImGearException error = Assert.Throws<ImGearException>(() => page.Recognize());
        Assert.Equal(ImGearErrorCodes.CALL_SEQUENCE, error.ErrorCode);
        Assert.Equal(0, callsAfterAbort);
        Assert.Empty(page.GetLetters());
        // The aborting handler is removed so the next run completes.
        recognition.Progress -= abort;

        List<(ImGearRecProcess, int)> reports = new();
        recognition.Progress += (sender, e) => reports.Add((e.Process, e.Percent));
        page.Recognize();
        // The first report is preprocessing at 0 percent; later ones must include the 100 percent
        // ends.
        Assert.Equal((ImGearRecProcess.IMGPREPROCESS, 0), reports.First());
        Assert.Contains((ImGearRecProcess.IMGPREPROCESS, 100), reports);
        Assert.Contains((ImGearRecProcess.RECOGNITION1, 100), reports);
        reports.Clear();
        // Locating zones on its own ends with decomposition at 100 percent, and filling-method
        // detection ends with recognition at 100 percent.
        page.Zones.Locate();
        Assert.Equal((ImGearRecProcess.DECOMPOSITION, 100), reports.Last());
        reports.Clear();
        page.DetectFillingMethod();
        Assert.Equal((ImGearRecProcess.RECOGNITION1, 100), reports.Last());
    }

    /// <summary>
    /// Checks zone location within a rectangle and over the whole page, saving and reloading zones,
    /// recognition limited to the remaining zones, and filling-method detection for each zone.
    /// </summary>
    [Fact]
    public void ZonesAreLocatedEditedSavedAndDetected()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));

        // Within a rectangle that runs past the image, only the second line is found.
        page.Zones.Locate(new ImGearRectangle { Left = 0, Top = 150, Right = 2000, Bottom = 900 });
        Assert.Equal(1, page.Zones.Count);
        Assert.True(page.Zones[0].Rect.Top > 150 && page.Zones[0].Rect.Bottom < 300);

        page.Zones.Locate();
        Assert.Equal(2, page.Zones.Count);
        ImGearRecZone first = page.Zones[0], second = page.Zones[1];
        Assert.True(first.Rect.Top < 100 && first.Rect.Bottom < second.Rect.Top);
        string path = TempFile(".zon");
        try
        {
            // The zones are saved before the first zone is removed, so the file still holds both.
            page.Zones.SaveToFile(path);
            page.Zones.RemoveAt(0);
            // Only the second zone remains, so only the second line is read.
            page.Recognize();
            Assert.Equal("Quick brown fox\n", Text(page.GetLetters()));

            // The zones are cleared first so the count after loading comes from the file alone.
            page.Zones.Clear();
            page.Zones.LoadFromFile(path);
            Assert.Equal(2, page.Zones.Count);
            Assert.Equal(first.Rect, page.Zones[0].Rect);
            Assert.Equal(second.Rect, page.Zones[1].Rect);
        }
        finally
        {
            File.Delete(path);
        }

        // A zone over the blank right part of the page holds nothing to read.
        page.Zones.Insert(0, Zone(600, 0, 999, 299));
        page.Zones.DetectFillingMethod();
        Assert.Equal(ImGearRecFillingMethod.NO_OCR, page.Zones[0].FillingMethod);
        Assert.Equal(ImGearRecFillingMethod.OMNIFONT, page.Zones[1].FillingMethod);
        Assert.Equal(ImGearRecFillingMethod.OMNIFONT, page.Zones[2].FillingMethod);
        // The page as a whole is still detected as OMNIFONT despite the empty zone.
        Assert.Equal(ImGearRecFillingMethod.OMNIFONT, page.DetectFillingMethod());
    }

    /// <summary>
    /// Checks that each zone's CheckWord handler sees only its own words, in order, and that an
    /// IMPOSSIBLE opinion rejects a word's letters.
    /// </summary>
    [Fact]
    public void WordChecksGetEachZonesWordsAndTheirOpinionCounts()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        page.Zones.Locate();
        List<string> firstWords = new(), secondWords = new();
        page.Zones[0].CheckWord += (sender, e) => firstWords.Add(e.CheckWord);
        page.Zones[1].CheckWord += (sender, e) =>
        {
            secondWords.Add(e.CheckWord);
            if (e.CheckWord == "brown")
                e.Opinion = ImGearRecCheckWordOpinion.IMPOSSIBLE;
        };
        page.Recognize();
        Assert.Equal(new[] { "HELLO", "WORLD" }, firstWords);
        Assert.Equal(new[] { "Quick", "brown", "fox" }, secondWords);
        Assert.Equal(5, page.Statistics.RejectedCharCount);
    }

    /// <summary>
    /// Evaluation is left on. The text then differs from PageText but keeps its length, and a
    /// second recognition gives the same text.
    /// </summary>
    [Fact]
    public void EvaluationFillOverwritesWordsAndKeepsThem()
    {
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        page.Recognize();
        string filled = Text(page.GetLetters());
        Assert.NotEqual(PageText, filled);
        Assert.Equal(PageText.Length, filled.Length);

        page.Recognize();
        Assert.Equal(filled, Text(page.GetLetters()));
    }

    /// <summary>
    /// Checks three refusals: a page with zero resolution is refused at import, and recognition is
    /// refused with no licence for Japanese or with the international licence revoked.
    /// </summary>
    [Fact]
    public void PagesWithoutResolutionAndLanguagesWithoutLicenceAreRefused()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        // A resolution of zero on both axes makes ImportPage fail with STATE_ERROR.
        ImGearDIB noResolution = new ImGearDIB(100, 50, 24, null, ImGearColorSpaceIDs.RGB, 0, 0);
        ImGearException error = Assert.Throws<ImGearException>(() => recognition.ImportPage(new ImGearRasterPage(noResolution)));
        Assert.Equal(ImGearErrorCodes.STATE_ERROR, error.ErrorCode);

        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-1bit.png"));
        // Enabling Japanese without the Asian licence makes Recognize fail with NO_LICENSE.
        recognition.Recognition.LanguageEnabled[ImGearRecLanguage.JPN] = true;
        error = Assert.Throws<ImGearException>(() => page.Recognize());
        Assert.Equal(ImGearErrorCodes.NO_LICENSE, error.ErrorCode);
        recognition.Recognition.LanguageEnabled[ImGearRecLanguage.JPN] = false;
        // Japanese is disabled again first, so this failure comes from the revoked licence alone.
        ImGearLicense.Revoke(LicenseCode.InternationalOCR);
        error = Assert.Throws<ImGearException>(() => page.Recognize());
        Assert.Equal(ImGearErrorCodes.NO_LICENSE, error.ErrorCode);
        // Neither failed call left any letters.
        Assert.Empty(page.GetLetters());
    }
}
