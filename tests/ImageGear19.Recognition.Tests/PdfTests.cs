/*
 * Checks that recognized pages become PDF pages. CreatePDFPage builds a new page sized from the
 * image's resolution, holding text runs and the page image. PopulatePDFPage adds only text to a
 * page the caller already made. Each test imports a raster page, usually recognizes it, and writes
 * into a fresh PDF document. It then reads the content back through the helpers at the end, which
 * walk elements by index. Positions are compared in points: fixed-point values go through Points,
 * and pixels are scaled by 72 over the resolution or by the page size over the image size.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using ImageGear.Recognition;
using Licensing;

namespace ImageGear19.Recognition.Tests;

public class PdfTests : EngineTest
{
    /// <summary>
    /// Builds a colour source from the test image, so that the written image data can be checked
    /// byte for byte against its own R, G, B values. It also checks page size, word runs, hidden
    /// text, font size and placement.
    /// </summary>
    [Fact]
    public void CreatePdfPageAddsSizedPageWithWordRunsAndRgbImage()
    {
        using ImGearRecognition recognition = StartLicensed();
        // Evaluation is switched off so recognition yields the real words; with it on, the text is
        // overwritten, as EvaluationFillOverwritesWordsAndKeepsThem shows.
        ImGearLicense.SetEvaluation(false);
        // The text image in sepia, so that red, green and blue differ; rgb holds its pixels.
        ImGearDIB grey = LoadImage("text-24bit.png").DIB;
        // A 24-bit RGB image with no palette, with the same size and resolution as the loaded one,
        // so the scales below are the same for both.
        ImGearRasterPage source = new ImGearRasterPage(new ImGearDIB(grey.Width, grey.Height, 24, null,
            ImGearColorSpaceIDs.RGB, grey.GetXResolution(), grey.GetYResolution()));
        // Three bytes per pixel, row after row with no padding, in R, G, B order: the exact layout
        // the PDF image data is expected to have.
        byte[] rgb = new byte[grey.Width * grey.Height * 3];
        for (int y = 0; y < grey.Height; y++)
        {
            for (int x = 0; x < grey.Width; x++)
            {
                // The low byte of the packed pixel is taken as the level. at is the pixel's red
                // byte, e.g. x 2, y 1 in a 1000-wide image gives (1000 + 2) * 3 = 3006.
                int level = grey.GetRaster(y).Content[x] & 255, at = (y * grey.Width + x) * 3;
                rgb[at] = (byte)level;
                // The colour is set by fixed ratios, e.g. level 200 gives 200, 150, 100, so the
                // three channels differ and a swapped channel order would fail.
                rgb[at + 1] = (byte)(level * 3 / 4);
                rgb[at + 2] = (byte)(level / 2);
                // The pixel is packed with red in bits 16 to 23, e.g. 200, 150, 100 becomes
                // 0xC89664.
                source.DIB.GetRaster(y).Content[x] = rgb[at] << 16 | rgb[at + 1] << 8 | rgb[at + 2];
            }
        }
        using ImGearRecPage page = recognition.ImportPage(source);
        page.Recognize();
        // The letters are read before the PDF is written so the written text can be compared to
        // them.
        ImGearRecLetter[] letters = page.GetLetters();
        using ImGearPDFDocument document = new ImGearPDFDocument();

        // Null options give the defaults checked below: hidden text, the WinAnsi simple font and a
        // Flate-compressed image.
        page.CreatePDFPage(document, null);

        // The page is the image's size in points.
        Assert.Single(document.Pages);
        // There are 72 points per inch, and the resolution is pixels per inch. At 300 dpi, for
        // example, a pixel is 0.24 pt, so a 1000-pixel width becomes 240 pt.
        double xScale = 72.0 / page.Image.XRes, yScale = 72.0 / page.Image.YRes;
        ImGearPDFFixedRect media = document.Pages[0].GetMediaRect();
        // Only the right and top edges are compared, so the media box is taken to start at the
        // origin; the expected size is rounded to a whole point.
        Assert.Equal(Math.Round(source.DIB.Width * xScale), Points(media.Right));
        Assert.Equal(Math.Round(source.DIB.Height * yScale), Points(media.Top));

        // One run a word and one a gap, holding every letter, hidden (drawn with render mode 3)
        // in the simple WinAnsi font; the image follows them.
        ImGearPDEContent content = document.Pages[0].GetContent();
        // Runs collects the runs of every text element in content order, so gap runs are included.
        List<ImGearPDETextRun> runs = Runs(content);
        // The joined run texts must equal the joined letter codes, so no letter is dropped or
        // added, including the gap letters.
        Assert.Equal(string.Concat(letters.Select(l => l.Code)), string.Concat(runs.Select(r => r.Text)));
        // The runs that are not blank are the five words, in reading order; the blank runs are the
        // gaps between them.
        Assert.Equal(new[] { "HELLO", "WORLD", "Quick", "brown", "fox" }, runs.Select(r => r.Text).Where(t => t.Trim() != ""));
        // In PDF, text render mode 3 neither fills nor strokes, so the text can be searched but is
        // not seen.
        Assert.All(runs, r => Assert.Equal(3, r.State.RenderMode));
        Assert.All(runs, r => Assert.False(r.Unicode));
        Assert.All(runs, r => Assert.Equal("WinAnsiEncoding", r.Font.GetAttributes().Encoding.String));

        // "WORLD" covers its letters and stands on their baseline; its capitals are as tall as
        // theirs (a capital is 0.72 em).
        ImGearRecLetter w = letters.First(l => l.Code == 'W'), d = letters.First(l => l.Code == 'D');
        // Box finds the text element whose first run is exactly the word and returns its bounding
        // box in page points.
        ImGearPDFFixedRect box = Box(content, "WORLD");
        // The left edge may lie up to one point left of the first letter's edge, but not to its
        // right.
        Assert.InRange(Points(box.Left), w.Rect.Left * xScale - 1, w.Rect.Left * xScale);
        // The letter's Right is treated as the last pixel it covers, so one is added to reach its
        // outer edge. The box may end one point short of it or 1.5 points past it.
        Assert.InRange(Points(box.Right), (d.Rect.Right + 1) * xScale - 1, (d.Rect.Right + 1) * xScale + 1.5);
        // PDF y grows upward from the bottom of the page, while image rows grow downward, so
        // baseline row b lies at pageTop - b * yScale. E.g. 72 - 120 * 0.24 = 43.2.
        Assert.InRange(Points(box.Bottom), Points(media.Top) - w.Baseline * yScale - 1, Points(media.Top) - w.Baseline * yScale + 1);
        ImGearPDETextRun world = runs.First(r => r.Text == "WORLD");
        // For an unrotated run, Matrix.A is the font size in points. A capital is 0.72 of that, so
        // a 50-pixel capital at 0.24 pt a pixel (12 pt) needs a size near 16.7.
        Assert.InRange(Points(world.Matrix.A) * 0.72, w.CapitalLetterHeight * yScale - 1, w.CapitalLetterHeight * yScale + 1);

        // The image covers the page, Flate-compressed, with the source's pixels in RGB order.
        ImGearPDEImage image = Assert.IsType<ImGearPDEImage>(content[content.Count - 1]);
        // Exactly one element besides the runs: the page holds nothing else.
        Assert.Equal(runs.Count + 1, content.Count);
        // A PDF image fills the unit square, so its matrix's A and D are its drawn width and
        // height; both must equal the page's.
        Assert.Equal(Points(media.Right), Points(image.Matrix.A));
        Assert.Equal(Points(media.Top), Points(image.Matrix.D));
        Assert.Equal(8, image.Attributes.BitsPerComponent);
        Assert.Equal("DeviceRGB", image.ColorSpace.Name.String);
        // The Flate decode parameters give Columns as the image width in pixels.
        Assert.Equal(source.DIB.Width, Filter(image, "FlateDecode").DecodeParams.GetInt(new ImGearPDFAtom("Columns")));
        // The data is compared uncompressed, which proves the R, G, B order and the absence of row
        // padding.
        Assert.Equal(rgb, image.Data);
    }

    /// <summary>
    /// Writes unrecognized pages of three kinds (1-bit, 8-bit grey, 8-bit with a colour palette)
    /// and checks the colour space, palette, filter and pixel data chosen for each.
    /// </summary>
    [Fact]
    public void CreatePdfPageWritesEachDepthWithItsPaletteAndCompression()
    {
        using ImGearRecognition recognition = StartLicensed();

        // 1 bit: indexed white and black, CCITT group 4; each pixel keeps its colour.
        ImGearRasterPage bitonal = LoadImage("text-1bit.png");
        // PageImage returns the only content element of the new page, which must be the image.
        ImGearPDEImage image = PageImage(recognition, bitonal);
        Assert.Equal(1, image.Attributes.BitsPerComponent);
        Assert.True(image.Attributes.Flags.HasFlag(ImGearPDEImageAttrFlags.INDEXED));
        Assert.Equal("Indexed", image.ColorSpace.Name.String);
        // Three bytes an entry: index 0 is white and index 1 is black.
        Assert.Equal(new byte[] { 255, 255, 255, 0, 0, 0 }, image.ColorSpace.IndexedData.LookUp);
        // In the CCITT fax parameters, K of -1 selects pure two-dimensional (Group 4) coding.
        Assert.Equal(-1, Filter(image, "CCITTFaxDecode").DecodeParams.GetInt(new ImGearPDFAtom("K")));
        // One bit a pixel, rows rounded up to whole bytes: a width of 1000 gives 125 bytes, and
        // 1001 gives 126.
        int rowBytes = (bitonal.DIB.Width + 7) / 8;
        for (int y = 0; y < bitonal.DIB.Height; y++)
        {
            int[] row = bitonal.DIB.GetRaster(y).Content;
            for (int x = 0; x < bitonal.DIB.Width; x++)
            {
                // The most significant bit is the leftmost pixel, e.g. x 10 reads byte 1 of the
                // row, shifted right by 7 - 2 = 5.
                int index = (image.Data[y * rowBytes + x / 8] >> (7 - x % 8)) & 1;
                // The source index and the PDF index may differ. What must match is the colour
                // each maps to, compared by its red value in the two palettes.
                Assert.Equal(bitonal.DIB.Palette[row[x]].Red, image.ColorSpace.IndexedData.LookUp[index * 3]);
            }
        }

        // 8-bit grey: the engine holds no palette, so the space is direct; LZW.
        ImGearRasterPage grey = LoadImage("text-8bit-grey.png");
        // The grey page is written direct with one byte a pixel, so it has no lookup table.
        image = PageImage(recognition, grey);
        Assert.Null(image.ColorSpace.IndexedData);
        Assert.Equal(8, image.Attributes.BitsPerComponent);
        Assert.NotNull(Filter(image, "LZWDecode"));
        // One sample pixel is checked: row 100, column 50 sits at 100 * width + 50 in the unpadded
        // data.
        Assert.Equal((byte)grey.DIB.GetRaster(100).Content[50], image.Data[100 * grey.DIB.Width + 50]);

        // 8 bits with a colour palette: indexed over RGB with the image's palette.
        ImGearRGBQuad[] palette = new ImGearRGBQuad[256];
        for (int i = 0; i < palette.Length; i++)
            palette[i] = new ImGearRGBQuad((byte)i, (byte)(i * 3 / 4), (byte)(i / 2));
        ImGearDIB sepia = new ImGearDIB(grey.DIB.Width, grey.DIB.Height, 8, palette, ImGearColorSpaceIDs.RGB,
            grey.DIB.GetXResolution(), grey.DIB.GetYResolution());
        // The grey indices are copied unchanged, so only the palette gives the image its colour.
        for (int y = 0; y < sepia.Height; y++)
            grey.DIB.GetRaster(y).Content.CopyTo(sepia.GetRaster(y).Content, 0);
        image = PageImage(recognition, new ImGearRasterPage(sepia));
        Assert.Equal("Indexed", image.ColorSpace.Name.String);
        Assert.Equal("DeviceRGB", image.ColorSpace.IndexedData.BaseColorSpace.Name.String);
        // HiVal is the highest index in the table, so 256 entries give 255.
        Assert.Equal(255, image.ColorSpace.IndexedData.HiVal);
        // The lookup table is the palette flattened as R, G, B for each entry, in index order.
        Assert.Equal(palette.SelectMany(q => new[] { q.Red, q.Green, q.Blue }), image.ColorSpace.IndexedData.LookUp);
    }

    /// <summary>
    /// Fills a page the caller made, rather than a new page, and checks that only hidden text is
    /// added, scaled from image pixels to that page's own size.
    /// </summary>
    [Fact]
    public void PopulatePdfPageWithoutOptionsAddsHiddenTextScaledToThePage()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearLicense.SetEvaluation(false);
        ImGearRasterPage source = LoadImage("text-24bit.png");
        using ImGearRecPage page = recognition.ImportPage(source);
        page.Recognize();
        ImGearRecLetter[] letters = page.GetLetters();
        using ImGearPDFDocument document = new ImGearPDFDocument();
        // The media box is 612 by 792 points, which is 8.5 by 11 inches.
        ImGearPDFPage target = document.CreateNewPage(-1,
            new ImGearPDFFixedRect(0, ImGearPDF.IntToFixed(792), ImGearPDF.IntToFixed(612), 0));

        // Null options, as with CreatePDFPage, give hidden text; no image is added here.
        page.PopulatePDFPage(document, target, null);

        // The page keeps its size and gets only text, hidden, placed as the letters are on the image.
        Assert.Single(document.Pages);
        Assert.Equal(612, Points(target.GetMediaRect().Right));
        ImGearPDEContent content = target.GetContent();
        // Every element is text, so no image element was added.
        Assert.All(Enumerable.Range(0, content.Count), i => Assert.IsType<ImGearPDEText>(content[i]));
        Assert.All(Runs(content), r => Assert.Equal(3, r.State.RenderMode));
        Assert.Equal(string.Concat(letters.Select(l => l.Code)), string.Concat(Runs(content).Select(r => r.Text)));
        // The scale comes from the page and image sizes, not from the resolution. A
        // 1000-pixel-wide image gives 0.612 pt a pixel across.
        double xScale = 612.0 / source.DIB.Width, yScale = 792.0 / source.DIB.Height;
        ImGearRecLetter q = letters.First(l => l.Code == 'Q'), k = letters.First(l => l.Code == 'k');
        ImGearPDFFixedRect box = Box(content, "Quick");
        Assert.InRange(Points(box.Left), q.Rect.Left * xScale - 1, q.Rect.Left * xScale);
        Assert.InRange(Points(box.Right), (k.Rect.Right + 1) * xScale - 1, (k.Rect.Right + 1) * xScale + 1.5);
        // The baseline is flipped against the page's 792-point top, as in the first test.
        Assert.InRange(Points(box.Bottom), 792 - q.Baseline * yScale - 1, 792 - q.Baseline * yScale + 1);
    }

    /// <summary>
    /// Checks visible text, the chosen image compression, and the caller's fonts: courier by
    /// default and serif with ForceProportional. The fonts must stay undisposed.
    /// </summary>
    [Fact]
    public void VisibleTextCompressionAndUserFontOptionsAreFollowed()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearLicense.SetEvaluation(false);
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        page.Recognize();
        using ImGearPDFDocument document = new ImGearPDFDocument();
        using ImGearPDEFont serif = new ImGearPDEFont(Attributes("Times-Roman", "Type1"), 0, 255, null, null, null, null, 0, 0, 0);
        using ImGearPDEFont courier = new ImGearPDEFont(Attributes("Courier", "Type1"), 0, 255, null, null, null, null, 0, 0, 0);
        // The same options object is used twice below, first as set here and then with
        // ForceProportional added.
        ImGearRecPDFOutputOptions options = new ImGearRecPDFOutputOptions
        {
            VisibleText = true,
            ImageCompression = ImGearCompressions.DCTJPEG,
            FontSerif = serif,
            FontCourier = courier
        };

        // Each call appends a new page, so the first call's result is Pages[0] and the second
        // call's is Pages[1].
        page.CreatePDFPage(document, options);
        options.ForceProportional = true;
        page.CreatePDFPage(document, options);

        // The image comes first so that the visible text is drawn over it. Tesseract gives no font
        // details, so no letter is marked proportional: the runs use the caller's fixed-pitch font,
        // unless ForceProportional asks for the serif one. The caller still owns both fonts.
        ImGearPDEContent content = document.Pages[0].GetContent();
        ImGearPDEImage image = Assert.IsType<ImGearPDEImage>(content[0]);
        Assert.NotNull(Filter(image, "DCTDecode"));
        List<ImGearPDETextRun> runs = Runs(content);
        // Every element after the image carries exactly one run, so the run count is one less than
        // the element count.
        Assert.Equal(content.Count - 1, runs.Count);
        // Render mode 0 fills the glyphs, so the text is visible.
        Assert.All(runs, r => Assert.Equal(0, r.State.RenderMode));
        Assert.All(runs, r => Assert.Same(courier, r.Font));
        Assert.All(Runs(document.Pages[1].GetContent()), r => Assert.Same(serif, r.Font));
        Assert.False(serif.IsDisposed || courier.IsDisposed);
    }

    /// <summary>
    /// Checks that Unicode text goes through a CID font derived from the caller's font, and that a
    /// letter no font can draw is reported by a warning but still written.
    /// </summary>
    [Fact]
    public void UnicodeTextUsesEmbeddedCidFontsAndWarnsOfCharactersTheyCannotShow()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearLicense.SetEvaluation(false);
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        page.Recognize();
        // The gap after "HELLO" becomes a tab, which no font has a glyph for.
        ImGearRecLetter[] letters = page.GetLetters();
        // Only the first space is changed. The letters go back through SetLetters, so the PDF is
        // built from the edited set.
        letters.First(l => l.Code == ' ').Code = '\t';
        page.SetLetters(letters);
        using ImGearPDFDocument document = new ImGearPDFDocument();
        using ImGearPDEFont courier = new ImGearPDEFont(Attributes("Courier", "TrueType"), 0, 255, null, null, null, null, 0, 0, 0);
        // Warnings arrive through a static event, so the handler is removed in finally; otherwise
        // it would stay attached after this test and keep collecting.
        List<ImGearErrorCodes> warnings = new List<ImGearErrorCodes>();
        Action<ImGearErrorCodes, string> onWarning = (code, text) => warnings.Add(code);
        ImGearWarning.Warning += onWarning;
        try
        {
            // With VisibleImage off, the page holds only text, so runs[0] below is a text run.
            page.CreatePDFPage(document, new ImGearRecPDFOutputOptions { UseUnicodeText = true, VisibleImage = false, FontCourier = courier });
        }
        finally
        {
            ImGearWarning.Warning -= onWarning;
        }

        // The text is written as Unicode in a CID font made from the fixed-pitch font's name and type,
        // embedded (ToUnicode, widths, subset); the tab is reported and still written.
        List<ImGearPDETextRun> runs = Runs(document.Pages[0].GetContent());
        // Exactly one warning, so the other letters raised none.
        Assert.Equal(new[] { ImGearErrorCodes.TEXT_NOT_REPRESENTABLE }, warnings);
        Assert.Contains(runs, r => r.Text == "\t");
        // A single font object serves every run, so one font was made for the whole page.
        ImGearPDEFont font = runs[0].Font;
        Assert.All(runs, r => Assert.True(r.Unicode));
        Assert.All(runs, r => Assert.Same(font, r.Font));
        Assert.Equal("Courier", font.GetAttributes().Name.String);
        Assert.Equal("TrueType", font.GetAttributes().Type.String);
        Assert.Equal("Utf8H", font.GetAttributes().Encoding.String);
        Assert.True(font.CreateFlags.HasFlag(ImGearPDEFontCreateFlags.TO_UNICODE));
        Assert.True(font.HasToUnicode && font.HasWidths && font.IsSubset);
        // The CID font made for the page is released once it is embedded; the caller's font is not.
        Assert.True(font.IsDisposed);
        Assert.False(courier.IsDisposed);
    }

    /// <summary>
    /// Checks two refusals: a compression value the writer cannot use, and Japanese letters, for
    /// which no font can be made.
    /// </summary>
    [Fact]
    public void CompressionItCannotWriteAndAsianLettersAreRefused()
    {
        using (ImGearRecognition recognition = StartLicensed())
        using (ImGearRecPage page = recognition.ImportPage(LoadImage("text-1bit.png")))
        using (ImGearPDFDocument document = new ImGearPDFDocument())
        {
            // The enum value is forced by a cast; the call refuses it with
            // INCOMPATIBLE_COMPRESSION.
            ImGearRecPDFOutputOptions options = new ImGearRecPDFOutputOptions { ImageCompression = (ImGearCompressions)99 };
            ImGearException e = Assert.Throws<ImGearException>(() => page.CreatePDFPage(document, options));
            Assert.Equal(ImGearErrorCodes.INCOMPATIBLE_COMPRESSION, e.ErrorCode);
        }

        // With the Asian licence alone the engine recognizes Japanese only, so the letters are Japanese.
        ImGearLicense.Revoke(LicenseCode.InternationalOCR);
        ImGearLicense.Grant(LicenseCode.AsianOCR);
        ImGearLicense.SetEvaluation(false);
        using (ImGearRecognition recognition = new ImGearRecognition())
        using (ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png")))
        using (ImGearPDFDocument document = new ImGearPDFDocument())
        {
            page.Recognize();
            Assert.Equal(ImGearRecLanguage.JPN, page.GetLetters()[0].Language);
            // Default options are used, and they still fail on Japanese letters.
            ImGearException e = Assert.Throws<ImGearException>(() => page.CreatePDFPage(document, null));
            Assert.Equal(ImGearErrorCodes.CANT_USE_CJK_FONT, e.ErrorCode);
        }
    }

    // The image of a new PDF page made from the raster page (no letters: not recognized).
    private static ImGearPDEImage PageImage(ImGearRecognition recognition, ImGearRasterPage source)
    {
        using ImGearRecPage page = recognition.ImportPage(source);
        using ImGearPDFDocument document = new ImGearPDFDocument();
        page.CreatePDFPage(document, null);
        ImGearPDEContent content = document.Pages[0].GetContent();
        // An unrecognized page has no letters, so the image must be the only element.
        Assert.Equal(1, content.Count);
        return Assert.IsType<ImGearPDEImage>(content[0]);
    }

    private static List<ImGearPDETextRun> Runs(ImGearPDEContent content)
    {
        // Elements that are not text, such as the image, are skipped; the runs are flattened in
        // element order.
        return Enumerable.Range(0, content.Count).Select(i => content[i]).OfType<ImGearPDEText>().SelectMany(t => t.Runs).ToList();
    }

    private static ImGearPDFFixedRect Box(ImGearPDEContent content, string text)
    {
        // Only each element's first run is matched, and First throws if no element starts with the
        // text.
        ImGearPDEText element = Enumerable.Range(0, content.Count).Select(i => content[i]).OfType<ImGearPDEText>()
            .First(t => t.Runs[0].Text == text);
        return element.GetBBox(ImGearPDETextFlags.TAGGED, 0);
    }

    private static ImGearPDEFilterSpec Filter(ImGearPDEImage image, string name)
    {
        // Single requires exactly one filter with that name. A filter without a name is skipped by
        // the null-conditional instead of throwing.
        return Enumerable.Range(0, image.Filters.Count).Select(i => image.Filters[i]).Single(f => f.Name?.String == name);
    }

    private static ImGearPDEFontAttrs Attributes(string name, string type)
    {
        // Every font made here uses WinAnsi encoding, whatever its name and type.
        return new ImGearPDEFontAttrs { Name = new ImGearPDFAtom(name), Type = new ImGearPDFAtom(type), Encoding = new ImGearPDFAtom("WinAnsiEncoding") };
    }

    /// <summary>
    /// PDF coordinates and matrix values are fixed-point; this turns them into doubles in points.
    /// </summary>
    private static double Points(int value)
    {
        return ImGearPDF.FixedToDouble(value);
    }
}
