/*
 * Tests of the output side of a licensed engine, run through its output manager: direct text in
 * each format, the licence checks, the listing and choice of output formats and code pages, the
 * missing and rejection symbols, and multi-page documents kept in a data file and written out.
 * Most tests recognize the same 24-bit test image and then overwrite its first letter, so pages
 * differ in one character and the expected output can be spelled out in full. Written writes to a
 * fresh temporary file, reads it back in a given code page and deletes it, so each assertion
 * compares whole file contents.
 */
using System.Text;
using System.Xml.Linq;
using ImageGear.Core;
using ImageGear.Recognition;
using Licensing;

namespace ImageGear19.Recognition.Tests;

public class OutputTests : EngineTest
{
    /// <summary>
    /// The test image's text as simple text: two lines, each ended by a newline, the last one
    /// included.
    /// </summary>
    private const string Page = "HELLO WORLD\nQuick brown fox\n";

    static OutputTests()
    {
        // Registering the code-page provider makes Encoding.GetEncoding(1252) and (1251) available
        // on .NET, where only a few encodings are built in; Written and the Cyrillic checks depend
        // on it.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    // The test image recognized with its own text; its first letter becomes `first` when given.
    private static ImGearRecPage Recognized(ImGearRecognition recognition, char first = 'H')
    {
        ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        page.Recognize();
        ImGearRecLetter[] letters = page.GetLetters();
        // Only letter 0 changes, so the rest of the page stays identical; for example 'J' turns
        // the first line into JELLO WORLD.
        letters[0].Code = first;
        page.SetLetters(letters);
        return page;
    }

    // What write puts into a new file, read in the code page.
    private static string Written(Action<string> write, int codePage = 1252)
    {
        string path = TempFile(".out");
        try
        {
            write(path);
            // The file is read as raw bytes and decoded here, so the test chooses the encoding;
            // callers pass 1251 when the output code page is Windows Cyrillic.
            return Encoding.GetEncoding(codePage).GetString(File.ReadAllBytes(path));
        }
        finally
        {
            // The file is deleted whether write succeeds or throws.
            File.Delete(path);
        }
    }

    [Fact]
    public void DirectTextHoldsThePagesInTheChosenFormat()
    {
        // Evaluation mode is switched off, as in each test here that compares written text in
        // full.
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecOutputManager output = recognition.OutputManager;
        using ImGearRecPage first = Recognized(recognition);
        using ImGearRecPage second = Recognized(recognition, 'J');

        output.DirectTextFormat = ImGearRecDirectTextFormat.SimpleText;
        // Reading the setter back shows the chosen format is kept before anything is written.
        Assert.Equal(ImGearRecDirectTextFormat.SimpleText, output.DirectTextFormat);
        Assert.Equal(Page, Written(path => output.WriteDirectText(first, path)));

        // Several pages are separated by a form feed.
        output.DirectTextFormat = ImGearRecDirectTextFormat.CommaSeparatedText;
        Assert.Equal("HELLO,WORLD\nQuick,brown,fox\n\fJELLO,WORLD\nQuick,brown,fox\n",
            Written(path => output.WriteDirectText(new[] { first, second }, path)));

        // Laid out as on the page: both lines start at the same column, after the left margin.
        output.DirectTextFormat = ImGearRecDirectTextFormat.FormattedText;
        // Formatted lines carry spaces for their position on the page, so they are trimmed before
        // comparing; the last, empty piece comes from the final newline.
        string[] lines = Written(path => output.WriteDirectText(first, path)).Split('\n');
        Assert.Equal(new[] { "HELLO WORLD", "Quick brown fox", "" }, lines.Select(l => l.Trim()));
        Assert.True(lines[0].IndexOf('H') > 0);
        // H past column 0 shows the left margin, and equal columns show both lines start at the
        // same left edge.
        Assert.Equal(lines[0].IndexOf('H'), lines[1].IndexOf('Q'));

        // Each word with its rectangle: HELLO's is the box around its letters.
        output.DirectTextFormat = ImGearRecDirectTextFormat.XmlWithCoordinates;
        XElement[] words = XDocument.Parse(Written(path => output.WriteDirectText(first, path))).Descendants("word").ToArray();
        Assert.Equal(new[] { "HELLO", "WORLD", "Quick", "brown", "fox" }, words.Select(w => w.Value));
        ImGearRecLetter[] hello = first.GetLetters().Take(5).ToArray();
        // Expected box: the smallest left and top and the largest right and bottom over the five
        // HELLO letters, compared with the word's attributes in that same order.
        Assert.Equal(new[] { hello.Min(l => l.Rect.Left), hello.Min(l => l.Rect.Top), hello.Max(l => l.Rect.Right), hello.Max(l => l.Rect.Bottom) },
            new[] { "left", "top", "right", "bottom" }.Select(a => (int)words[0].Attribute(a)));
    }

    [Fact]
    public void DirectTextNeedsALicence()
    {
        using ImGearRecognition recognition = StartLicensed();
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        // The licence is revoked after the page is imported, so only the writes themselves meet
        // the missing licence.
        ImGearLicense.Revoke(LicenseCode.InternationalOCR);
        string path = TempFile(".txt");
        Assert.Equal(ImGearErrorCodes.NO_LICENSE, Assert.Throws<ImGearException>(() => recognition.OutputManager.WriteDirectText(page, path)).ErrorCode);
        Assert.Equal(ImGearErrorCodes.NO_LICENSE, Assert.Throws<ImGearException>(() => recognition.OutputManager.WriteDirectText(new[] { page }, path)).ErrorCode);
        // Neither refused write leaves a file behind.
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void OutputFormatsAreListedAndSet()
    {
        using ImGearRecognition recognition = StartLicensed(LicenseCode.FormattedOutput);
        ImGearRecOutputManager output = recognition.OutputManager;
        // Formats is read by index, from 0 to Count - 1.
        ImGearRecOutputFormat[] formats = Enumerable.Range(0, output.Formats.Count).Select(i => output.Formats[i]).ToArray();
        Assert.True(formats.Length >= 2);
        Assert.Contains(formats, f => f.DefaultFileExtension == "txt");
        Assert.All(formats, f => Assert.False(string.IsNullOrEmpty(f.DefaultFileExtension)));
        foreach (ImGearRecOutputFormat format in formats)
        {
            // Every listed name is accepted and reads back unchanged.
            output.Format = format.Name;
            Assert.Equal(format.Name, output.Format);
        }

        // A name the engine does not know is refused and the format stays.
        Assert.Equal(ImGearErrorCodes.CALL_SEQUENCE, Assert.Throws<ImGearException>(() => output.Format = "no such format").ErrorCode);
        // After the loop the last listed format is current, and it must survive the refused name.
        Assert.Equal(formats[^1].Name, output.Format);
    }

    [Fact]
    public void CodePagesConvertAsTheirEncodings()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecOutputManager output = recognition.OutputManager;
        ImGearRecCodePage[] codePages = Enumerable.Range(0, output.CodePages.Count).Select(i => output.CodePages[i]).ToArray();
        Assert.Contains(codePages, c => c.Name == "Windows Cyrillic");
        Assert.All(codePages, c => Assert.True(c.Name.Length > 0 && c.Description.Length > 0 && c.Type != ImGearRecOutputCodePageType.CODEP_UNKNOWN));
        Assert.Equal(ImGearErrorCodes.CALL_SEQUENCE, Assert.Throws<ImGearException>(() => output.CodePage = "no such code page").ErrorCode);

        // Characters the recognition can produce that the code page lacks.
        recognition.Recognition.FilterPlus = "éЖ";
        // Windows ANSI is the code page before any is set.
        Assert.Equal("Windows ANSI", output.CodePage);
        // Of the FilterPlus characters é and Ж only Ж is missing from Windows ANSI; after the
        // switch to Windows Cyrillic only é is.
        Assert.Equal("Ж", output.OutOfCodePageCharacters);
        // A character outside the code page makes the conversion throw instead of giving a byte.
        Assert.Equal(ImGearErrorCodes.CALL_SEQUENCE, Assert.Throws<ImGearException>(() => output.ConvertUnicodeToCodePage('Ж')).ErrorCode);

        output.CodePage = "Windows Cyrillic";
        Assert.Equal("Windows Cyrillic", output.CodePage);
        Assert.Equal("é", output.OutOfCodePageCharacters);
        // The conversions agree with .NET's code page 1251 on every byte it maps to a character.
        Encoding cyrillic = Encoding.GetEncoding(1251);
        for (int value = 0x20; value < 256; value++)
        {
            byte b = (byte)value;
            char c = cyrillic.GetString(new[] { b })[0];
            // Bytes whose 1251 character is a control character are skipped; each other byte must
            // convert both ways, for example 0xC6 to Ж and Ж back to 0xC6.
            if (char.IsControl(c))
                continue;
            Assert.Equal(c, output.ConvertCodePageToUnicode(b));
            Assert.Equal(b, output.ConvertUnicodeToCodePage(c));
        }
    }

    [Fact]
    public void OutputsUseTheMissingAndRejectionSymbols()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecOutputManager output = recognition.OutputManager;
        // At FLOWINGPAGE level this page comes out as words joined by spaces, one line per text
        // line, as the expected text below shows.
        output.Level = ImGearRecOutputLevel.FLOWINGPAGE;
        output.MissingSymbol = '#';
        output.RejectionSymbol = '%';
        Assert.Equal(ImGearRecOutputLevel.FLOWINGPAGE, output.Level);
        Assert.Equal('#', output.MissingSymbol);
        Assert.Equal('%', output.RejectionSymbol);

        // A word check that finds WORLD impossible rejects its letters; Ж is not in Windows ANSI.
        using ImGearRecPage page = recognition.ImportPage(LoadImage("text-24bit.png"));
        ImGearRecZone zone = new ImGearRecZone();
        // The handler marks WORLD as impossible and leaves every other word's opinion as it was.
        zone.CheckWord += (sender, e) => e.Opinion = e.CheckWord == "WORLD" ? ImGearRecCheckWordOpinion.IMPOSSIBLE : e.Opinion;
        page.Zones.Add(zone);
        page.Recognize();
        ImGearRecLetter[] letters = page.GetLetters();
        letters[0].Code = 'Ж';
        page.SetLetters(letters);
        // Ж, absent from the default Windows ANSI, becomes the missing symbol #, and each of
        // WORLD's five rejected letters becomes %.
        Assert.Equal("#ELLO %%%%%\nQuick brown fox\n", Written(path => output.WriteDirectText(page, path)));
    }

    [Fact]
    public void DocumentsKeepTheirPagesAndAreWritten()
    {
        ImGearLicense.SetEvaluation(false);
        using ImGearRecognition recognition = StartLicensed(LicenseCode.FormattedOutput);
        ImGearRecOutputManager output = recognition.OutputManager;
        string dataFile = TempFile(".doc");
        try
        {
            using (ImGearRecDocument document = output.CreateDocument(dataFile))
            {
                // Four pages that differ only in their first letter, so each output page shows
                // which page it came from.
                ImGearRecPage a = Recognized(recognition, 'A'), b = Recognized(recognition, 'B');
                ImGearRecPage c = Recognized(recognition, 'C'), d = Recognized(recognition, 'Ж');
                document.InsertPage(a, 0);
                document.InsertPage(b, 1);
                document.InsertPage(c, 0);                 // C A B
                document.MovePage(0, 2);                   // A B C
                // UpdatePage replaces the page at index 1 instead of inserting, so the count stays
                // at three until the deletion.
                document.UpdatePage(d, 1);                 // A Ж C
                document.DeletePage(2);                    // A Ж
                Assert.Equal(2, document.PageCount);
                // The document owns the pages now.
                Assert.False(a.IsValid);
                // Any call on a page handed to the document throws, here GetLetters.
                Assert.Throws<ImGearException>(() => a.GetLetters());
                // Save(null) stores the pages in the data file the document was created with,
                // which OpenDocument reads back below.
                document.Save(null);
            }

            using ImGearRecDocument opened = output.OpenDocument(dataFile);
            Assert.Equal(2, opened.PageCount);
            // The first format with the txt extension at SPREADSHEET level gives comma-separated
            // words; the file is read as 1251 so that Ж comes back intact.
            output.Format = Enumerable.Range(0, output.Formats.Count).Select(i => output.Formats[i]).First(f => f.DefaultFileExtension == "txt").Name;
            output.Level = ImGearRecOutputLevel.SPREADSHEET;
            output.CodePage = "Windows Cyrillic";
            Assert.Equal("AELLO,WORLD\nQuick,brown,fox\n\fЖELLO,WORLD\nQuick,brown,fox\n",
                Written(path => output.WriteDocument(opened, path), 1251));
        }
        finally
        {
            File.Delete(dataFile);
        }
    }

    [Fact]
    public void DocumentWithoutPathUsesATemporaryDataFile()
    {
        using ImGearRecognition recognition = StartLicensed(LicenseCode.FormattedOutput);
        // saved is named before TMPDIR changes, so it lies outside temp and is not counted with
        // the temporary files.
        string temp = Directory.CreateTempSubdirectory().FullName, saved = TempFile(".doc");
        string tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
        // Pointing TMPDIR at an empty directory makes the data file of a document made without a
        // path visible and countable.
        Environment.SetEnvironmentVariable("TMPDIR", temp);
        try
        {
            ImGearRecDocument document = recognition.OutputManager.CreateDocument(null);
            // One temporary data file appears for the document, and Dispose removes it.
            Assert.Single(Directory.GetFiles(temp));
            document.Dispose();
            Assert.Empty(Directory.GetFiles(temp));

#pragma warning disable CS0618 // the obsolete static members
            using (ImGearRecDocument created = ImGearRecDocument.Create(null))
            {
                Assert.Single(Directory.GetFiles(temp));
                // The page goes in straight from ImportPage, without being recognized first.
                created.InsertPage(recognition.ImportPage(LoadImage("text-24bit.png")), 0);
                created.Save(saved);
            }
            // Saving to another path still leaves the temporary data file for disposal to remove.
            Assert.Empty(Directory.GetFiles(temp));
            using ImGearRecDocument opened = ImGearRecDocument.Open(saved);
            Assert.Equal(1, opened.PageCount);
#pragma warning restore CS0618
        }
        finally
        {
            // The old TMPDIR is restored before the directories are cleaned up, even when an
            // assertion fails.
            Environment.SetEnvironmentVariable("TMPDIR", tmpdir);
            Directory.Delete(temp, true);
            File.Delete(saved);
        }
    }

    [Fact]
    public void DocumentsNeedTheFormattedOutputLicenceAndAPath()
    {
        using ImGearRecognition recognition = StartLicensed();
        ImGearRecOutputManager output = recognition.OutputManager;
        string path = TempFile(".doc");
#pragma warning disable CS0618 // the obsolete static members
        // Without FormattedOutput every route is refused with FEATURE_LOCKED, even
        // OpenDocument(null), so the licence is checked before the path.
        foreach (Action refused in new Action[] {
            () => output.CreateDocument(path), () => output.OpenDocument(path), () => output.OpenDocument(null),
            () => ImGearRecDocument.Create(path), () => ImGearRecDocument.Open(path) })
            Assert.Equal(ImGearErrorCodes.FEATURE_LOCKED, Assert.Throws<ImGearException>(refused).ErrorCode);
        // No refused call creates the file.
        Assert.False(File.Exists(path));

        ImGearLicense.Grant(LicenseCode.FormattedOutput);
        // With the licence, opening a null path is refused as an invalid argument, while creating
        // with null is allowed, as the previous test shows.
        Assert.Equal(ImGearErrorCodes.INVALID_ARGUMENT, Assert.Throws<ImGearException>(() => output.OpenDocument(null)).ErrorCode);
        Assert.Equal(ImGearErrorCodes.INVALID_ARGUMENT, Assert.Throws<ImGearException>(() => ImGearRecDocument.Open(null)).ErrorCode);
#pragma warning restore CS0618
    }
}
