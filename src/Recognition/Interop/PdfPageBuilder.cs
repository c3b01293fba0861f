using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Recognition;
using ImageGear.Formats.PDF;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using App.Layout;
using ImagePixels;
using Resources;

namespace Recognition.Interop {
internal sealed class PdfPageBuilder
{
    //Should not be called. static methods only
    public PdfPageBuilder() { }

    //Creates PDEFont using ImGear_PDE SYSTEM fonts
    private static ImGearPDEFont
    CreateSystemFont(string fontName, string fontType)
    {
        ImGearPDEFontAttrs AttributeInfo = new ImGearPDEFontAttrs();
        ImGearPDEFont Font = null;  // This is the font screen text

        // set this type (System) 
        AttributeInfo.Name = new ImGearPDFAtom(fontName);
        AttributeInfo.Type = new ImGearPDFAtom(fontType);

        AttributeInfo.Encoding = new ImGearPDFAtom("WinAnsiEncoding");

        // Create the font which will be used to show the text
        Font = new ImGearPDEFont(AttributeInfo, 0, 255, null, null, null, null, 0, 0, 0);
        return Font;
    }

    //Creates PDEFont using ImGear_PDE CID fonts (MBCS only)
    private static ImGearPDEFont
    CreateCidFont(string fontName, string fontType, string encodingName)
    {
        ImGearPDEFontAttrs FontAttributes = new ImGearPDEFontAttrs();

        // set this type (System) 
        FontAttributes.Name = new ImGearPDFAtom(fontName);
        FontAttributes.Type = new ImGearPDFAtom(fontType);

        // Look for system font on host platform 
        ImGearPDFSysFont SysFont = ImGearPDFSysFont.FindSysFont(FontAttributes, 0);

        // Initialize a CID system encoding according to its name
        ImGearPDFSysEncoding MBEncoding = new ImGearPDFSysEncoding(new ImGearPDFAtom(encodingName));

        // Create font from system font and encoding (MBCS only)
        ImGearPDEFont PDEFont = new ImGearPDEFont(SysFont, MBEncoding, FontAttributes.Name, ImGearPDEFontCreateFlags.FORCE_EMBED | ImGearPDEFontCreateFlags.SUBSET | ImGearPDEFontCreateFlags.ENCODE_BY_GID | ImGearPDEFontCreateFlags.TO_UNICODE);

        return PDEFont;
    }

    private static ImGearPDEText
    CreateText(string text, ImGearPDEFont font, int fontSize, bool useUnicode, int x, int y, int width, bool hidden)
    {
        ImGearPDEText Text = null;        // text to be drawn on the page
        ImGearPDFAtom Name;
        ImGearPDEColorSpace csFill;
        ImGearPDEGraphicState gsStroke;
        ImGearPDFFixedMatrix TextMatrix;

        // Set font to the proper color space.
        Name = new ImGearPDFAtom("DeviceGray"); // device gray
        csFill = new ImGearPDEColorSpace(Name);

        // Create graphics state with the right color space
        // state will be used to control how text is drawn (filled
        // with 100% black or stroked with 100% black depending on
        // what we're drawing for).
        gsStroke = new ImGearPDEGraphicState();
        gsStroke.StrokeColorSpec.Space = csFill;
        gsStroke.FillColorSpec.Space = csFill;
        // The values are in 16.16 fixed point, where 65536 equals 1.0. This gives a miter limit of
        // 10, a flatness of 1 and a line width of 1.
        gsStroke.MiterLimit = 10 * 65536;
        gsStroke.Flatness = 65536;
        gsStroke.LineWidth = 65536;

        // Starting text point is lower left corner of the text
        TextMatrix = new ImGearPDFFixedMatrix();
        // A and D scale glyph space to the font size. H and V set the baseline origin in page
        // points.
        TextMatrix.A = ImGearPDF.IntToFixed(fontSize);
        TextMatrix.D = ImGearPDF.IntToFixed(fontSize);
        TextMatrix.H = ImGearPDF.IntToFixed(x);
        TextMatrix.V = ImGearPDF.IntToFixed(y);

        // Create a new text object.
        Text = new ImGearPDEText();
        // add the text to the object.
        if (useUnicode)
            Text.Add(ImGearPDETextFlags.TAGGED, 0,
                        text, font, gsStroke, null, TextMatrix);
        else
            Text.Add(ImGearPDETextFlags.TAGGED, 0,
                        text, font, gsStroke, null, TextMatrix, null);

        // Stretch the text to fit the bounding box of the letters
        // so that it covers the same area as on the image.
        ImGearPDFFixedRect textBBox = Text.GetBBox(ImGearPDETextFlags.TAGGED, 0);
        double textBoxWidth = ImGearPDF.FixedToDouble(textBBox.Right) - ImGearPDF.FixedToDouble(textBBox.Left);
        // With zero natural width the scale would divide by zero, so the text is left unscaled. In
        // that case the hidden render mode is not applied either.
        if (textBoxWidth != 0)
        {
            // now get the text state, because we're going to set the
            // horizontal scaling factor and possibly the rendering mode.
            ImGearPDETextState TextState = Text.GetState(ImGearPDETextFlags.TAGGED, 0);

            // The text state's horizontal scale is a percentage, so the target width divided by
            // the natural width is multiplied by 100. Example: a 200 unit box with 160 units of
            // natural text width gives 125.
            double scaleFactor = width / textBoxWidth * 100.0;
            TextState.Scale = ImGearPDF.DoubleToFixed(scaleFactor);
            if (hidden)
            {
                // Render mode 3 draws neither fill nor stroke, so the text can still be searched
                // and selected but is not seen over the image.
                TextState.RenderMode = 3; // turn off drawing
            }
            Text.RunSetState(0, TextState);
        }
        
        csFill.Dispose();
        gsStroke.Dispose();
        return Text;
    }
    //Extracts Unpaletted image data from the Recognition page
    private static byte[]
    GetImageData(ImGearRecPage page)
    {
        byte[] imageData = null;
        int imageStride;
        int result;
        
        int Width = page.Image.Width;
        int Height = page.Image.Height;
        int BPP = page.Image.BitsPerPixel;
        // Rows are packed to whole bytes with no extra padding. Example: 1 bpp at 1001 pixels wide
        // gives (1001 + 7) / 8 = 126 bytes.
        int RowBytes = (Width * BPP + 7) / 8;
        imageStride = RowBytes;
        
        // create a buffer to hold the image
        imageData = new byte[imageStride * Height];
        
        ushort bmiSize;

        // Starting the read reports the buffer size needed for one row in bmiSize. Every row is
        // then read into that one buffer.
        result = NativeRecognizer.kRecStartReadImg(page.GetSettingsHandle().GetHandle(), page.GetHandle(), ImageIndex.II_CURRENT, IntPtr.Zero, ImGearRecOrientationMode.NO, out bmiSize);

        RecognitionHelper.ThrowIfError(result);
        
        IntPtr imagePtr = IntPtr.Zero;
        
        try
        {
            imagePtr = Marshal.AllocCoTaskMem(bmiSize);
            
            //Get image data
            int imageOffset = 0;
            for (int i = 0; i < Height; i++)
            {
                // get a line of data
                result = NativeRecognizer.kRecReadImg(page.GetSettingsHandle().GetHandle(), imagePtr);
                RecognitionHelper.ThrowIfError(result);
                
                // copy it into the output
                Marshal.Copy(imagePtr, imageData, imageOffset, RowBytes);

                // if necessary, reverse red and blue for this row
                if (BPP == 24)
                    PixelSwapper.SwapRedBlue(imageData, imageOffset, Width);
                
                // move to the next row
                imageOffset += RowBytes;
            }
        }
        finally
        {
            // free the resources
            result = NativeRecognizer.kRecStopReadImg(page.GetSettingsHandle().GetHandle());
            if (imagePtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(imagePtr);
        }

        return imageData;
    }
    //Extracts color palette from the Recognition page
    private static ImGearRGBQuad[]
    GetColorTable(ImGearRecPage page)
    {
        int bitsPerPixel = page.Image.BitsPerPixel;
        switch (bitsPerPixel)
        {
            case 1:
                ImGearRGBQuad[] res1 = new ImGearRGBQuad[2];

                //White entry
                res1[0].Red = res1[0].Green = res1[0].Blue = 255;

                //Black entry
                res1[1].Red = res1[1].Green = res1[1].Blue = 0;

                return res1;

            case 8:

                int hasPalette, result;

                // find out whether the image has a palette
                hasPalette = 0;
                result = NativeRecognizer.kRecIsImgPalette(page.GetSettingsHandle().GetHandle(), page.GetHandle(), ImageIndex.II_CURRENT, out hasPalette);

                RecognitionHelper.ThrowIfError(result);

                // An 8-bit image without a palette returns null here, which gives it a non-indexed
                // colour space.
                if (hasPalette == 0)
                {
                    // the image has no palette
                    return null;
                }

                // create the color table
                return page.Image.GetPalette();

            default:
                return null;
        }
    }
    //Creates PDEImageColorSpace for image
    private static ImGearPDEColorSpace
    CreateImageColorSpace(int bitsPerPixel, ImGearRGBQuad[] palette)
    {
        ImGearPDEColorSpace ImageCS = null;
        ImGearPDEColorSpace BaseCS = null;

        //Create color space for image
        switch (bitsPerPixel)
        {
            case 1:
                BaseCS = new ImGearPDEColorSpace(new ImGearPDFAtom(LocalStringTable.GetString(1539843555)));
                break;
            case 4:
                ImageCS = new ImGearPDEColorSpace(new ImGearPDFAtom("DeviceGray"));
                break;
            case 8:
                if (palette == null)
                    ImageCS = new ImGearPDEColorSpace(new ImGearPDFAtom(StringTable.GetString(1539843566)));
                else
                    BaseCS = new ImGearPDEColorSpace(new ImGearPDFAtom("DeviceRGB"));
                break;
            case 24:
                ImageCS = new ImGearPDEColorSpace(new ImGearPDFAtom("DeviceRGB"));
                break;
            default:
                ImGearException.ThrowError(ImGearErrorCodes.INCOMPATIBLE_BITSPERPIXEL, StringTable.GetString(1539843553), bitsPerPixel);
                break;
        }

        // Only the 1-bit case and the 8-bit case with a palette set BaseCS; these build an indexed
        // space. All other cases return the direct space.
        if (BaseCS == null)
            return ImageCS;

        ImGearPDEColorDataIndexed IndexedCD = new ImGearPDEColorDataIndexed();

        IndexedCD.BaseColorSpace = BaseCS;
        // HiVal is the highest valid index, one less than the number of palette entries. LookUp
        // holds three bytes per entry, in RGB order.
        IndexedCD.HiVal = palette.Length - 1;
        IndexedCD.LookUp = new byte[palette.Length * 3];

        for (int i = 0; i < palette.Length; i++)
        {
            IndexedCD.LookUp[i * 3 + 0] = palette[i].Red;
            IndexedCD.LookUp[i * 3 + 1] = palette[i].Green;
            IndexedCD.LookUp[i * 3 + 2] = palette[i].Blue;
        }

        ImageCS = new ImGearPDEColorSpace(new ImGearPDFAtom("Indexed"), IndexedCD);

        return ImageCS;
    }
    // function to create the image attributes.  Has to be called
    // before we create the PDE image data...
    private static ImGearPDEImageAttrs
    CreateImageAttributes(int width, int height, int bitsPerPixel)
    {
        ImGearPDEImageAttrs FullAttrs = new ImGearPDEImageAttrs();

        FullAttrs.Flags = ImGearPDEImageAttrFlags.DATA_OWNER;

        // bitonal image is flagged as indexed
        if (bitsPerPixel == 1)
            FullAttrs.Flags |= ImGearPDEImageAttrFlags.INDEXED;

        FullAttrs.Width = width;
        FullAttrs.Height = height;
        // A 24-bit image is stored as three components of 8 bits. For the other depths, the pixel
        // depth is also the component depth.
        FullAttrs.BitsPerComponent = (bitsPerPixel == 24 ? 8 : bitsPerPixel);

        return FullAttrs;
    }

    //Creates transformation matrix for image
    private static ImGearPDFFixedMatrix
    CreateImageMatrix(int x, int y, int width, int height)
    {
        // Create fixed matrix for resulting PDE Image object.
        // A and D hold the horizontal and vertical size,
        // H and V hold the horizontal and vertical position.

        ImGearPDFFixedMatrix Matrix = new ImGearPDFFixedMatrix();

        //Width
        Matrix.A = ImGearPDF.IntToFixed(width);

        //Height
        Matrix.D = ImGearPDF.IntToFixed(height);

        // Not rotated
        Matrix.B = 0;
        Matrix.C = 0;

        //X
        Matrix.H = ImGearPDF.IntToFixed(x);

        //Y
        Matrix.V = ImGearPDF.IntToFixed(y);

        return Matrix;
    }

    //Creates an "Encoding" filter for PDEFilterArray
    private static ImGearPDEFilterSpec
    CreateEncodingFilter(ImGearPDFTextEncoding encoding)
    {
        ImGearPDEFilterSpec FilterSpec = new ImGearPDEFilterSpec();

        switch (encoding)
        {
            case ImGearPDFTextEncoding.PDF_WIN_ANSI:
                FilterSpec.Name = new ImGearPDFAtom("WinAnsiEncoding");
                break;
            case ImGearPDFTextEncoding.PDF_MAC_ROMAN:
                FilterSpec.Name = new ImGearPDFAtom("MacRomanEncoding");
                break;
            default:
                break;
        }

        return FilterSpec;
    }

    // Creates filter (filter spec) for image data
    private static ImGearPDEFilterSpec
    CreateImageFilter(ImGearPDFDocument document, ref ImGearPDFBasDict parameters, int width, int height, int bitsPerPixel, ImGearCompressions compression)
    {
        ImGearPDEFilterSpec ImageFilter = new ImGearPDEFilterSpec();
        ImGearPDFAtom KeyName = new ImGearPDFAtom();

        switch (compression)
        {
            case ImGearCompressions.CCITTFAX3:
            case ImGearCompressions.CCITTFAX4:
            case ImGearCompressions.CCITTRLE:
                ImageFilter.Name = new ImGearPDFAtom("CCITTFaxDecode");
                parameters = new ImGearPDFBasDict(document, false, 2);

                // K selects the CCITT encoding scheme
                KeyName.String = "K";
                // K = 0 selects Group 3 one-dimensional coding, and K < 0 selects Group 4. The
                // positive value here goes with the RLE case.
                if (compression == ImGearCompressions.CCITTFAX3)
                    parameters.PutInt(KeyName, false, 0);
                else if (compression == ImGearCompressions.CCITTFAX4)
                    parameters.PutInt(KeyName, false, -1);
                else
                    parameters.PutInt(KeyName, false, 4);

                KeyName.String = "Columns";
                parameters.PutInt(KeyName, false, width);

                ImageFilter.DecodeParams = parameters;
                ImageFilter.EncodeParams = parameters;
                break;

            case ImGearCompressions.FLATE:
                ImageFilter.Name = new ImGearPDFAtom("FlateDecode");
                parameters = new ImGearPDFBasDict(document, false, 3);

                // Append filter parameters to the image dictionary
                KeyName.String = "Columns";
                parameters.PutInt(KeyName, false, width);

                KeyName.String = StringTable.GetString(1539843564);
                parameters.PutInt(KeyName, false, height);
                
                KeyName.String = "BitsPerComponent";
                // The bits per component, as set in the image attributes: 8 for 24 bits.
                parameters.PutInt(KeyName, false, (bitsPerPixel == 24) ? 8 : bitsPerPixel);

                ImageFilter.DecodeParams = parameters;
                ImageFilter.EncodeParams = parameters;
                break;

            case ImGearCompressions.DCTJPEG:
                ImageFilter.Name = new ImGearPDFAtom("DCTDecode");
                break;

            case ImGearCompressions.WAVELETJPEG2000:
                ImageFilter.Name = new ImGearPDFAtom("JPXDecode");
                break;

            case ImGearCompressions.LZW:
                ImageFilter.Name = new ImGearPDFAtom("LZWDecode");
                break;

            case ImGearCompressions.LOSSYWAVELET:
                // A null filter spec is not added to the filter array, so the data is written
                // without a compression filter.
                ImageFilter = null;
                break;

            default:
                ImGearException.ThrowError(ImGearErrorCodes.INCOMPATIBLE_COMPRESSION);
                break;

        }

        return ImageFilter;
    }
    private static ImGearPDEImage
    CreateImage(ImGearRecPage page, ImGearPDFDocument document, ImGearCompressions compression, int x, int y, int width, int height)
    {
        int Width = page.Image.Width;
        int Height = page.Image.Height;
        int BPP = page.Image.BitsPerPixel;

        // get the uncompressed bits.
        byte[] imageData = GetImageData(page);

        //Get color map
        ImGearRGBQuad[] QuadArray = GetColorTable(page);

        ImGearPDEColorSpace ImageCS = CreateImageColorSpace(BPP, QuadArray);

        ImGearPDEImageAttrs ImageAttributes = CreateImageAttributes(Width, Height, BPP);

        ImGearPDFFixedMatrix AspectMatrix = CreateImageMatrix(x, y, width, height);

        ImGearPDEFilterArray Filters = new ImGearPDEFilterArray();

        ImGearPDEFilterSpec EncodingSpec = CreateEncodingFilter(ImGearPDFTextEncoding.PDF_WIN_ANSI);

        if (EncodingSpec != null)
            Filters.AddSpec(EncodingSpec);

        // choose a compression suitable for the image when none is given
        if (compression == ImGearCompressions.NONE)
        {
            switch (BPP)
            {
                case 1:
                    compression = ImGearCompressions.CCITTFAX4;
                    break;
                case 4:
                case 8:
                    compression = ImGearCompressions.LZW;
                    break;
                case 24:
                    compression = ImGearCompressions.FLATE;
                    break;
            }
        }

        ImGearPDEImageDataFlags DeviceFlags = 0;

        ImGearPDFBasDict dict = null;
        ImGearPDEFilterSpec FilterSpec = CreateImageFilter(document, ref dict, Width, Height, BPP, compression);
        if (FilterSpec != null)
            Filters.AddSpec(FilterSpec);
        
        ImGearPDEImage PDEImage;
        // Width and Height are the image's pixel size, while the matrix stretches it over the page
        // size in points.
        PDEImage = new ImGearPDEImage(ImageAttributes, AspectMatrix, DeviceFlags, ImageCS, null, Filters, null, imageData);

        if (ImageCS != null)
            ImageCS.Dispose();

        if (dict != null)
            dict.Dispose();

        return PDEImage;
    }

    private static bool IsWhitespace(char c)
    {
        return c == ' ' || c == '\t';   //Space or Tab
    }

    private static bool IsEndOfRun(ImGearRecLetter[] letters, int index, int count)
    {
        // The first two checks end a run at a line break or a divider, so a single run never spans
        // two lines.
        if ((letters[index].Makeup & ImGearRecMakeupInfo.ENDOFCELL) != 0)
            return true;

        if ((letters[index].Makeup & ImGearRecMakeupInfo.ENDOFLINE) != 0)
            return true;

        // The last letter always ends a run. This check also stops the read of letters[index + 1]
        // from going past the end of the array.
        if (index == count - 1)
            return true;

        // A run ends wherever the text switches between whitespace and non-whitespace, so words
        // and the gaps between them become separate text objects. Each one is stretched to its own
        // box.
        return IsWhitespace(letters[index].Code) ^ IsWhitespace(letters[index + 1].Code);
    }

    /// <summary>
    ///	The following function allows you to output the processed image
    /// through an PDF interface. 
    /// </summary>
    /// 
    /// <remarks>
    ///	This method adds a new pdf page to the end of an existing pdf
    /// document, if the destination pdf page is null. In this case a blank
    /// page will be created, if the destination page is not null the image and
    /// the text will be saved to this page.
    /// When you wish to output the PDF image on a fresh PDF page, you
    /// must set the PDF page to NULL.
    /// </remarks>
    /// 
    /// <param name="page" >[in] ImGearRecPage page of already recognized document 
    ///						on the base of which which you want recognized information saved. </param>
    /// <param name="document" >[in] Ready to use pdfobject </param>
    /// <param name="pdfPage" >[in] Page in that document where text/image will be placed</param>
    /// <param name="options" >[in] Recognition settings with which the recognition was done customized
    ///						following properties are used by the engine:
    ///	VisibleImage, VisibleText;
    /// ImageCompression;
    /// FontSerif, FontSans, FontCourier;
    /// UseUnicodeText; ForceProportional. </param>
    public static void
    WriteRecognizedPage(ImGearRecPage page, ImGearPDFDocument document, ImGearPDFPage pdfPage, ImGearRecPDFOutputOptions options)
    {
        int pdf_Width;
        int pdf_Height;

        ImGearPDFFixedRect MediaBox;

        int xRes, yRes;
        double dpi_Width;
        double dpi_Height;
        ImGearPDEFont SerifFont = null, SansFont = null, CourFont = null;
        bool pdfSerif = false, pdfSans = false, pdfCourier = false;

        xRes = page.Image.XRes;
        yRes = page.Image.YRes;

        if (options == null)
        {
            options = new ImGearRecPDFOutputOptions();
            // Without options, a page that already exists gets only the text and no image. This
            // way its current content is not covered.
            if (pdfPage != null)
                options.VisibleImage = false;
        }

        //Font initialization
        // We need three fonts in order to emulate PDF-Letter:
        // serif, sans-serif and fixed-pitch

        if (options.UseUnicodeText)
        {
            SerifFont = options.FontSerif == null ?
                CreateCidFont(StringTable.GetString(1539843565), "Type0", "Utf8H") :
                CreateCidFont(options.FontSerif.GetAttributes().Name.String,
                    options.FontSerif.GetAttributes().Type.String, "Utf8H");
            SansFont = options.FontSans == null ?
                CreateCidFont(StringTable.GetString(1539843562), "Type0", StringTable.GetString(1539843564)) :
                CreateCidFont(options.FontSans.GetAttributes().Name.String,
                    options.FontSans.GetAttributes().Type.String, "Utf8H");
            CourFont = options.FontCourier == null ?
                CreateCidFont(LocalStringTable.GetString(1539843562), "Type0", "Utf8H") :
                CreateCidFont(options.FontCourier.GetAttributes().Name.String,
                    options.FontCourier.GetAttributes().Type.String, "Utf8H");
        }
        else
        {
            SerifFont = options.FontSerif == null ?
                    CreateSystemFont(StringTable.GetString(1539843565), "WordProc") : options.FontSerif;
            SansFont = options.FontSans == null ?
                CreateSystemFont(StringTable.GetString(1539843562), "WordProc") : options.FontSans;
            CourFont = options.FontCourier == null ?
                CreateSystemFont(StringTable.GetString(1539843563), "WordProc") : options.FontCourier;
        }

        // This converts image pixels to PDF points, at 72 points per inch. Example: at 300 dpi the
        // factor is 0.24, so a 2550 pixel wide image becomes 612 points.
        dpi_Width = 72.0 / xRes;
        dpi_Height = 72.0 / yRes;

        // Adding 0.5 before the int cast rounds to the nearest point instead of truncating.
        pdf_Width = (int)(page.Image.Width * dpi_Width + 0.5);
        pdf_Height = (int)(page.Image.Height * dpi_Height + 0.5);

        if (pdfPage == null)
        {
            MediaBox = new ImGearPDFFixedRect(0,
                ImGearPDF.IntToFixed(pdf_Height), ImGearPDF.IntToFixed(pdf_Width), 0);

            // If destination page is null, create a blank page
            pdfPage = document.CreateNewPage(document.Pages.Count - 1, MediaBox);
        }
        else
        {
            //Calculate adjustment according to pdf page RECT, whose fixed-point values are turned into points
            int pdf_Page_Width = (int)ImGearPDF.FixedToDouble(pdfPage.GetMediaRect().Right - pdfPage.GetMediaRect().Left);
            int pdf_Page_Height = (int)ImGearPDF.FixedToDouble(pdfPage.GetMediaRect().Top - pdfPage.GetMediaRect().Bottom);
            // On an existing page, the factors are rescaled so that the whole image maps onto that
            // page's media box, whatever its size. The page's own width and height then replace
            // the computed ones.
            dpi_Width *= (double)pdf_Page_Width / pdf_Width;
            dpi_Height *= (double)pdf_Page_Height / pdf_Height;

            pdf_Width = pdf_Page_Width;
            pdf_Height = pdf_Page_Height;
        }

        // Get the page content.
        ImGearPDEContent PageContent = pdfPage.GetContent();

        // letters on this page
        ImGearRecLetter[] letters = page.GetLetters();
        // and the number of letters.
        int LetCnt = letters.Length;
        //Count of characters collected into a string
        int ChrCnt = 0;

        //Rectangle must be collected for a string
        ImGearRectangle MinRect = new ImGearRectangle();

        //Text to insert into the PDF page.
        string PageText = "";
        for (int i = 0; i < LetCnt; i++)
        {
            ImGearRecLetter letter = letters[i];

            //multibyte languages (chs, krn, cht and jpn) can't be
            //output on a PDF page.
            if (letter.Language == ImGearRecLanguage.CHS ||
                letter.Language == ImGearRecLanguage.CHT ||
                letter.Language == ImGearRecLanguage.KRN ||
                letter.Language == ImGearRecLanguage.JPN)
            {
                ImGearException.ThrowError(ImGearErrorCodes.CANT_USE_CJK_FONT,
                   StringTable.GetString(1539843560), 0);
            }

            //Who is in the group to be inserted?
            bool bInsert = false;

            // if we just started a new line, remember the starting point
            if (ChrCnt == 0)
            {
                MinRect = new ImGearRectangle();
                MinRect.Left = letter.Rect.Left;
            }
            //Collect Bottom for the string
            MinRect.Bottom += letter.Baseline;

            ++ChrCnt;

            //It is time to save the string collected?
            bInsert = IsEndOfRun(letters, i, LetCnt);

            // Add Letter
            PageText += letter.Code;

            if (bInsert)
            {
                // position on each line
                int px = (int)(MinRect.Left * dpi_Width);
                // The y coordinate is the page height minus the average baseline of the run,
                // because PDF measures y upwards from the bottom while the image measures it
                // downwards from the top. MinRect.Bottom holds the sum of the baselines, so
                // dividing by the run length gives their mean. Example: three letters with
                // baselines 300, 302 and 304 give 906 / 3 = 302.
                int py = (int)(pdf_Height - MinRect.Bottom * dpi_Height / PageText.Length + 0.5);
                int width = (int)(dpi_Width * (letter.Rect.Right - MinRect.Left + 1) + 1);

                ImGearPDEFont font = SerifFont;

                // choose the correct font based on the characteristics
                int chrType = (int)(letter.FontAttribute & ImGearRecFontFlags.PROPORTIONAL);
                // Letters not flagged as proportional use the fixed-pitch font, unless
                // ForceProportional is set. Otherwise the sans-serif flag selects the sans font,
                // and everything else falls back to serif.
                if (chrType == 0 && !options.ForceProportional)
                {
                    font = CourFont;
                }
                else if ((letter.FontAttribute & ImGearRecFontFlags.SANSSERIF) != 0)
                {
                    font = SansFont;
                }

                // if we're using unicode text, remember which fonts were
                // used and check that the font can show the text.
                if (options.UseUnicodeText)
                {
                    string textType = StringTable.GetString(1539843559);
                    if (font == SerifFont)
                    {
                        pdfSerif = true;
                        textType = LocalStringTable.GetString(1539843560);
                    }
                    else if (font == SansFont)
                    {
                        pdfSans = true;
                        textType = StringTable.GetString(1539843560);
                    }
                    else if (font == CourFont)
                    {
                        pdfCourier = true;
                        textType = StringTable.GetString(1539843563);
                    }

                    // Characters the font cannot show only raise a warning. The text is still
                    // written.
                    if (!font.IsTextRepresentable(PageText))
                    {
                        IEnumerable<char> unrepChars =
                            font.FindUnrepresentableCharacters(PageText);
                        string unrepString = string.Empty;
                        foreach (char c in unrepChars)
                        {
                            if (unrepString != string.Empty)
                            {
                                unrepString += ", ";
                            }
                            unrepString += c;
                        }
                        
                        ImGearWarning.Report(ImGearErrorCodes.TEXT_NOT_REPRESENTABLE,
                            string.Format("Font {0} ({1}) doesn't contain {2}.",
                                textType, font.GetAttributes().Name.String, unrepString));
                    }
                }
                
                // CapitalLetterHeight is in image pixels. Dividing by YRes and scaling by 100
                // turns it into a point size for the font. Example: 50 pixels at 300 dpi gives 50
                // * 100 / 300 + 0.5, which is 17 after truncation.
                int fontsize = (int)(letter.CapitalLetterHeight * 100.0 / page.Image.YRes + 0.5);

                ImGearPDEText PageTextText = CreateText(PageText, font, fontsize,
                                    options.UseUnicodeText, px, py, width, !options.VisibleText);

                if (PageTextText != null)
                {
                    PageContent.AddElement((int)ImGearPDEInsertElement.AT_END, PageTextText);
                    PageTextText.Dispose();
                }

                // Both the counter and the text buffer must be reset together. ChrCnt == 0 is what
                // starts a fresh rectangle for the next run.
                ChrCnt = 0;
                PageText = "";
            }
        }
        {//Attach image
            {
                if (options.VisibleImage)
                {
                    ImGearPDEImage PageImage = CreateImage(page, document, options.ImageCompression, 0, 0, pdf_Width, pdf_Height);
                    ImGearPDEInsertElement placement = ImGearPDEInsertElement.AT_END;
                    // With visible text, the image is placed ABOVE_ALL. In the content list this
                    // appears to put it before the text, so the text is drawn over the image.
                    if (options.VisibleText)
                    {
                        placement = ImGearPDEInsertElement.ABOVE_ALL;
                    }
                    if (PageImage != null)
                    {
                        PageContent.AddElement((int)placement, PageImage);//Append image
                        PageImage.Dispose();
                        PageImage = null;
                    }
                }
                // SetContent must come before EmbedFont and ReleaseContent, so that the fonts are
                // embedded after the text using them has been written to the page.
                pdfPage.SetContent();

                // Only fonts flagged while writing Unicode text get their ToUnicode map, widths
                // and subset built. In the non-Unicode path nothing is embedded here.
                if (pdfSans)
                    EmbedFont(SansFont, document);

                if (pdfSerif)
                    EmbedFont(SerifFont, document);

                if (pdfCourier)
                    EmbedFont(CourFont, document);

                pdfPage.ReleaseContent();

                // if we're not using user fonts, release them.
                if (SerifFont != null && SerifFont != options.FontSerif)
                    SerifFont.Dispose();

                if (SansFont != null && SansFont != options.FontSans)
                    SansFont.Dispose();

                if (CourFont != null && CourFont != options.FontCourier)
                    CourFont.Dispose();

                // release the content
                if (PageContent != null)
                    PageContent.Dispose();
                PageContent = null;
                pdfPage = null;
            }
        }
    }

    // create font widths and the like
    private static void
    EmbedFont(ImGearPDEFont font, ImGearPDFDocument document)
    {
        font.CreateToUnicodeNow(document);
        font.CreateWidthsNow(document);
        font.SubsetNow(document);
    }
}
}
