/*
 * Declares raw P/Invoke entry points into two native recognition libraries, RecAPIPlus.dll and
 * kernelapi.dll. They cover engine start-up and shutdown, image loading and incremental writing,
 * page documents, recognition settings, zones, image processing, user dictionaries and settings
 * files. Every member is static, the class holds no managed state, and each call returns the
 * native int result unchanged, so callers must check results and release native memory themselves.
 * Calls are linked only through the values passed in: the int hROC handle, IntPtr image pointers
 * such as pRecImg, and IntPtr document handles such as hDoc. Six entry points are declared twice,
 * so one native function can take, for example, a managed array or struct in one form and a raw
 * pointer in the other.
 */
namespace Recognition.Interop {
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using App.Layout;
    using ImageHeaders;
    using ImageGear.Recognition;

    /// <summary>
    /// A container of static extern declarations with no fields and no wrapper logic, so nothing
    /// here validates arguments or turns native results into exceptions. Declarations without a
    /// CharSet use the DllImport default, so their String and StringBuilder parameters are
    /// marshaled as ANSI text. The declarations that set CharSet.Unicode send and receive wide
    /// characters instead, so a caller must not assume one encoding for the whole class.
    /// </summary>
    internal sealed class NativeRecognizer {
        /// <summary>
        /// Both strings are marshaled as ANSI because no CharSet is given. The int result is
        /// returned as is, so a failed start-up shows up only in that value. Nothing in this class
        /// records whether this call succeeded, so a later call that depends on it cannot detect
        /// that it was skipped.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecInitPlus")]
        public static extern int RecInitPlus(String szFirst, String szSecond);

        /// <summary>
        /// Takes no handle or argument, so whatever state the matching RecInitPlus call created is
        /// held on the native side and not in this class. A caller must keep the two calls paired.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecQuitPlus")]
        public static extern int RecQuitPlus();

        /// <summary>
        /// Has the same shape as RecInitPlus, two ANSI strings and an int result, but binds to
        /// kernelapi.dll. The two are therefore separate native functions, and a call to one does
        /// not stand in for the other.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecInit")]
        public static extern int kRecInit(String szFirst, String szSecond);

        /// <summary>
        /// Like RecQuitPlus it takes no arguments, so any pairing with kRecInit has to be kept by
        /// the caller. This class holds no flag or count that could enforce it.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecQuit")]
        public static extern int kRecQuit();

        /// <summary>
        /// Passes both strings as ANSI. The native function receives pointers to marshaler-owned
        /// copies that last only for the duration of the call, so it cannot keep them afterwards.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetLicense")]
        public static extern int kRecSetLicense(String szFirst, String szSecond);

        /// <summary>
        /// Each enum argument is passed by value as its underlying integer, so the enum members'
        /// numeric values have to match what the native function expects. Renumbering one of these
        /// enums silently changes what the native side receives.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgFormat")]
        public static extern int kRecSetImgFormat(int hROC, ScanDirection direction, PaddingMode padding, ColorOrder colorOrder);

        /// <summary>
        /// pPalGray is a raw pointer the caller supplies and owns. The flag comes back as an out
        /// int, not a bool, so the caller compares the number itself. A blittable out int is pinned
        /// and written directly during the call.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecIsImgPalette")]
        public static extern int kRecIsImgPalette(int hROC, IntPtr pPalGray, ImageIndex ptPalType, out int isPalette);//isGray

        /// <summary>
        /// Unlike most declarations here, the first parameter is typed IntPtr instead of int. A
        /// caller holding an int hROC must convert it to IntPtr explicitly, because C# has no
        /// implicit int to IntPtr conversion. pPal is a raw pointer whose memory the caller owns.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgPalette")]
        public static extern int kRecSetImgPalette(IntPtr hROC, IntPtr pPal);//SetImagePalette

        /// <summary>
        /// Binds to the same native entry point as the IntPtr overload above, but takes a managed
        /// byte array. The marshaler passes a pointer to the array's data for the duration of the
        /// call, so the caller need not allocate unmanaged memory. This overload also takes a plain
        /// int for hROC, unlike its IntPtr sibling.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgPalette")]
        public static extern int kRecSetImgPalette(IntPtr hROC, [In]byte[] pPal);//SetImagePalette

        /// <summary>
        /// pPalette is marked [In][Out], so its contents go to native code and any writes come back
        /// into the same managed array. The caller has to allocate it large enough before the call.
        /// pPal is a separate raw pointer argument.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgPalette")]
        public static extern int kRecGetImgPalette(int hROC, IntPtr pPal, ImageIndex ptPalType, [In][Out] byte[] pPalette);//GET_GRAY_PALETTE

        /// <summary>
        /// pRecImgInfoEx is passed by ref, so native code sees the caller's ImageHeader by address
        /// and can change its fields. The loaded image comes back in ppRecImg as an unmanaged
        /// pointer that the garbage collector does not track. The caller therefore keeps that
        /// pointer and releases it explicitly.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecLoadImgM")]
        public static extern int kRecLoadImgM(int hROC, IntPtr pRecImg, ref ImageHeader pRecImgInfoEx, out IntPtr ppRecImg);

        /// <summary>
        /// Takes only the image pointer, with no hROC. Once it returns, that IntPtr value must not
        /// be passed to any other declaration here, because this class cannot mark a stale pointer
        /// as invalid.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecFreeImg")]
        public static extern int kRecFreeImg(IntPtr pRecImg);

        /// <summary>
        /// Begins a three-call sequence with kRecWriteImg and kRecStopWriteImg, and passes the
        /// header by ref. The three calls share no managed state; the only argument common to all
        /// three is hROC. The image under construction must therefore be held on the native side,
        /// keyed by that handle, between the calls.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecStartWriteImg")]
        public static extern int kRecStartWriteImg(int hROC, ref ImageHeader pRecImgInfoEx);

        /// <summary>
        /// Each call hands one raw pointer, pRecImgInc, to the native side. The caller owns that
        /// memory and decides how much data it holds, because no length is passed with it.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecWriteImg")]
        public static extern int kRecWriteImg(int hROC, IntPtr pRecImgInc);

        /// <summary>
        /// Receives only hROC, yet returns a finished image through ppRecImg. That works only
        /// because the start and write calls left the image on the native side under the same
        /// handle. Calling this with a different hROC than the one used for the start and write
        /// calls cannot return that image.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecStopWriteImg")]
        public static extern int kRecStopWriteImg(int hROC, out IntPtr ppRecImg);

        /// <summary>
        /// RecInfo is an untyped raw pointer, so the marshaler does no conversion or size check on
        /// it. The caller must pass memory laid out as the native function expects.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecRecognize")]
        public static extern int kRecRecognize(int hROC, IntPtr pRecImg, IntPtr RecInfo);

        /// <summary>
        /// szDocName is marshaled as ANSI and docType as a plain int. The new document handle comes
        /// back in pDocFit as an IntPtr. That handle is the hDoc value that the other Rec*Doc and
        /// page declarations take.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecCreateDoc")]
        public static extern int RecCreateDoc(int hROC, String szDocName, out IntPtr pDocFit, int docType);

        /// <summary>
        /// Opens by ANSI name and returns the handle through an out IntPtr, like RecCreateDoc. If
        /// the call fails, the out value is whatever native code wrote or left there, so check the
        /// int result before using it.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecOpenDoc")]
        public static extern int RecOpenDoc(int hROC, String szDocName, out IntPtr pDocFit);

        /// <summary>
        /// Takes both the handle and a name, so the name passed may differ from the one used to
        /// create or open the document. The name is marshaled as ANSI.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecSaveDoc")]
        public static extern int RecSaveDoc(int hROC, IntPtr hDoc, String szDocName);

        /// <summary>
        /// numPages is an out int, so the count is readable only after the call. Its value is not
        /// meaningful when the returned status reports failure.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecGetPageCount")]
        public static extern int RecGetPageCount(int hROC, IntPtr hDoc, out int numPages);

        /// <summary>
        /// The argument order here is buffer then page number, the reverse of RecUpdatePage.
        /// Because pPageBuffer is IntPtr and pageNumber is int, a swapped call fails to compile,
        /// since int does not convert implicitly to IntPtr.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecInsertPage")]
        public static extern int RecInsertPage(int hROC, IntPtr hDoc, IntPtr pPageBuffer, int pageNumber);

        /// <summary>
        /// Here pageNumber comes before pPageBuffer, the reverse of RecInsertPage. The differing
        /// types keep a swapped call from compiling, so the mismatch shows up at build time.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecUpdatePage")]
        public static extern int RecUpdatePage(int hROC, IntPtr hDoc, int pageNumber, IntPtr pPageBuffer);

        /// <summary>
        /// Identifies the page only by pageNumber. After a deletion, any page numbers a caller
        /// cached may refer to different pages, so the caller should query RecGetPageCount again.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecDeletePage")]
        public static extern int RecDeletePage(int hROC, IntPtr hDoc, int pageNumber);

        /// <summary>
        /// pageNumber and pageIndex are both int, so swapping them compiles without warning and
        /// moves a different page. Callers must keep the order as declared.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecMovePage")]
        public static extern int RecMovePage(int hROC, IntPtr hDoc, int pageNumber, int pageIndex);

        /// <summary>
        /// The source is given by file name as an ANSI string, as the trailing note says. The
        /// native side therefore reads the file itself, and the path must be resolvable from the
        /// process's point of view.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecConvert2Doc")]
        public static extern int RecConvert2Doc(int hROC, IntPtr hDoc, String szSrcFileName);//by name

        /// <summary>
        /// The last call for an hDoc. Nothing here clears the caller's IntPtr afterwards, so the
        /// caller must stop using that value.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecCloseDoc")]
        public static extern int RecCloseDoc(int hROC, IntPtr hDoc);

        //DIRECT_TEXT_FORMATS            
        [DllImport("kernelapi.dll", EntryPoint = "kRecConvert2DTXT")]
        public static extern int kRecConvert2DTXT(int hROC, IntPtr[] pRecImgList, int numpages , String pszFileName);

        /// <summary>
        /// The format is returned by value through out. The enum or struct is written into the
        /// caller's variable, so a later kRecSetDTXTFormat call needs the value passed back
        /// explicitly.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetDTXTFormat")]
        public static extern int kRecGetDTXTFormat(int hROC, out ImGearRecDirectTextFormat format);

        /// <summary>
        /// Passed by value, so native code receives a copy, and changes it makes are not seen in
        /// the caller's variable.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetDTXTFormat")]
        public static extern int kRecSetDTXTFormat(int hROC, ImGearRecDirectTextFormat format);

        /// <summary>
        /// The StringBuilder is marshaled as a writable ANSI buffer whose capacity limits how much
        /// text can come back. pulResSize comes back separately, so a caller can compare it with
        /// the buffer it supplied. The source name is sent as ANSI.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetErrorUIText")]
        public static extern int kRecGetErrorUIText(int wErrCode, int ulAdditionalInfo, String pSourceName, StringBuilder pResBuffer, out int pulResSize);

        /// <summary>
        /// Binds to the same entry point as the StringBuilder overload, but takes a raw pointer.
        /// The caller can then supply and free an unmanaged buffer itself and read the text out
        /// afterwards. The size still comes back through pulResSize.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetErrorUIText")]
        public static extern int kRecGetErrorUIText(int wErrCode, int ulAdditionalInfo, String pSourceName, IntPtr pResBuffer, out int pulResSize);

        /// <summary>
        /// Uses the default ANSI marshaling, unlike kRecCheckCodePage, which sets CharSet.Unicode.
        /// cdCodePage is passed next to the buffer, so the StringBuilder's capacity should be at
        /// least that value for the native write to fit.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetCodePage")]
        public static extern int kRecGetCodePage(int hROC, StringBuilder szCodePage, int cdCodePage);


        /// <summary>
        /// Sends the code page name as ANSI text. It is read-only on the native side, and the
        /// marshaled copy lasts only for the duration of the call.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetCodePage")]
        public static extern int kRecSetCodePage(int hROC, String szCodePage);

        /// <summary>
        /// The output level enum is passed by value as its underlying integer, so its numbering
        /// must match the native side.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecSetOutputLevel")]
        public static extern int RecSetOutputLevel(int hROC, ImGearRecOutputLevel output_level);

        /// <summary>
        /// Reads the level back through out. The caller's variable holds a meaningful value only
        /// when the returned status reports success.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecGetOutputLevel")]
        public static extern int RecGetOutputLevel(int hROC, out ImGearRecOutputLevel output_level);

        //SYMBOLS            
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetMissingSymbol", CharSet = CharSet.Unicode)]
        public static extern int kRecSetMissingSymbol(int hROC, Char symbol);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pSymbol: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetMissingSymbol", CharSet = CharSet.Unicode)]
        public static extern int kRecGetMissingSymbol(int hROC, out Char symbol);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///symbol: char->wchar_t
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetRejectionSymbol", CharSet = CharSet.Unicode)]
        public static extern int kRecSetRejectionSymbol(int hROC, Char symbol);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pSymbol: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetRejectionSymbol", CharSet = CharSet.Unicode)]
        public static extern int kRecGetRejectionSymbol(int hROC, out Char symbol);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szCodePage: char*
        ///cdCodePage: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecCheckCodePage", CharSet = CharSet.Unicode)]
        public static extern int kRecCheckCodePage(int hROC, StringBuilder szCodePage, int cdCodePage);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///szCodePage: char*
        ///cdCodePage: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetFirstCodePage")]
        public static extern int kRecGetFirstCodePage(StringBuilder szCodePage, int cdCodePage);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///szCodePage: char*
        ///cdCodePage: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetNextCodePage")]
        public static extern int kRecGetNextCodePage(StringBuilder szCodePage, int cdCodePage);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///szCodePage: char*
        ///szCodePageInfo: char*
        ///cdCodePageInfo: int
        ///pCodePageType: CODEOUTPUTTYPE*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetCodePageInfo")]
        public static extern int kRecGetCodePageInfo(String szCodePage, StringBuilder szCodePageInfo, int cdCodePageInfo, out ImGearRecOutputCodePageType pCodePageType);

        /// <summary>
        /// The format name is marshaled as ANSI. It is the same kind of string that the enumeration
        /// calls below return, so a value read from them can be passed here unchanged.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecSetOutputFormat")]
        public static extern int RecSetOutputFormat(int hROC, String szOutputFormat);

        /// <summary>
        /// The name is written into the StringBuilder, with cdOutputFormat passed next to it. The
        /// buffer's capacity should not be smaller than that count.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecGetOutputFormat")]
        public static extern int RecGetOutputFormat(int hROC, StringBuilder szOutputFormat, int cdOutputFormat);

        /// <summary>
        /// Takes no hROC, so the enumeration position has to live on the native side. It starts the
        /// walk that RecGetNextOutputFormat continues, and that order of calls is up to the caller.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecGetFirstOutputFormat")]
        public static extern int RecGetFirstOutputFormat(StringBuilder szOutputFormat, int cdOutputFormat);

        /// <summary>
        /// Receives only a buffer and its size, which shows it relies on position state left by
        /// RecGetFirstOutputFormat or an earlier call to itself. Starting a second walk with the
        /// First call resets that shared position for everyone.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecGetNextOutputFormat")]
        public static extern int RecGetNextOutputFormat(StringBuilder szOutputFormat, int cdOutputFormat);

        /// <summary>
        /// ModuleInfo is returned through out, so its managed layout must match the native
        /// structure, or fields will be read at the wrong offsets.
        /// </summary>
        [DllImport("RecAPIPlus.dll", EntryPoint = "RecGetOutputFormatInfo")]
        public static extern int RecGetOutputFormatInfo(String szOutputFormat, out ModuleInfo pOutputInfo);

        /// <summary>
        /// CharSet.Unicode makes the out Char a two-byte wide character. ref byte passes the
        /// address of one byte, so to convert a two-byte sequence held in an array buf, call with
        /// ref buf[0] and pcbMultiByte set to 2. The element is pinned while native code reads the
        /// bytes after it.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecConvertCodePage2Unicode", CharSet = CharSet.Unicode)]
        public static extern int kRecConvertCodePage2Unicode(int hROC, ref byte pszMultiByte, ref uint pcbMultiByte, out Char pwcWChar);

        /// <summary>
        /// The return attribute asks for a four-byte integer, the same as the default for int. The
        /// converted bytes land in a single managed byte passed by out, while pcbMultiByte goes in
        /// and out by ref.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecConvertUnicode2CodePage", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int kRecConvertUnicode2CodePage(int hROC, Char wcWChar, out byte pszMultiByte, ref uint pcbMultiByte);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pLanguages: ImGearRecLanguage*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetLanguages")]
        public static extern int kRecGetLanguages(int hROC, [In][Out] int[] pLanguages);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pLanguages: ImGearRecLanguage*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetLanguages")]
        public static extern int kRecSetLanguages(int hROC, [In][Out] int[] pLanguages);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pSpell: bool*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetSpell")]
        public static extern int kRecGetSpell(int hROC, out int pSpell);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///Spell: _Bool->bool
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetSpell")]
        public static extern int kRecSetSpell(int hROC, int Spell);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pLanguage: ImGearRecLanguage*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetSpellLanguage")]
        public static extern int kRecGetSpellLanguage(int hROC, out ImGearRecLanguage pLanguage);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///language: ImGearRecLanguage
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetSpellLanguage")]
        public static extern int kRecSetSpellLanguage(int hROC, ImGearRecLanguage language);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pLanguage: ImGearRecLanguage*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetFirstSpellLanguage")]
        public static extern int kRecGetFirstSpellLanguage(out ImGearRecLanguage pLanguage);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pLanguage: ImGearRecLanguage*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetNextSpellLanguage")]
        public static extern int kRecGetNextSpellLanguage(out ImGearRecLanguage pLanguage);

        //---------------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szDirPath: char*
        ///cdDirPath: int
        ///pNumSetting: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetVerticalDictionaries")]
        public static extern int kRecGetVerticalDictionaries(int hROC, StringBuilder szDirPath, int cdDirPath, out int pNumSetting);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szUDPath: char*
        ///numSetting: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetVerticalDictionaries")]
        public static extern int kRecSetVerticalDictionaries(int hROC, String szUDPath, int numSetting);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szFilter: char*
        ///cdFilter: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetFilterPlus", CharSet = CharSet.Unicode)]
        public static extern int kRecGetFilterPlus(int hROC, StringBuilder szFilter, int cdFilter);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szFilter: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetFilterPlus", CharSet = CharSet.Unicode)]
        public static extern int kRecSetFilterPlus(int hROC, String szFilter);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szLanguages: char*
        ///cdLanguages: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetLanguagesPlus", CharSet = CharSet.Unicode)]
        public static extern int kRecGetLanguagesPlus(int hROC, StringBuilder szLanguages, int cdLanguages);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///szLanguages: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetLanguagesPlus", CharSet = CharSet.Unicode)]
        public static extern int kRecSetLanguagesPlus(int hROC, String szLanguages);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pFilter: ImGearRecFilter*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetDefaultFilter")]
        public static extern int kRecGetDefaultFilter(int hROC, out ImGearRecFilter pFilter);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///Filter: ImGearRecFilter
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetDefaultFilter")]
        public static extern int kRecSetDefaultFilter(int hROC, ImGearRecFilter Filter);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pFillingMethod: ImGearRecFillingMethod*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetDefaultFillingMethod")]
        public static extern int kRecGetDefaultFillingMethod(int hROC, out ImGearRecFillingMethod pFillingMethod);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///FillingMethod: ImGearRecFillingMethod
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetDefaultFillingMethod")]
        public static extern int kRecSetDefaultFillingMethod(int hROC, ImGearRecFillingMethod FillingMethod);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pSpellCorrection: bool*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetSpellCorrection")]
        public static extern int kRecGetSpellCorrection(int hROC, out int pSpellCorrection);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///SpellCorrection: _Bool->bool
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetSpellCorrection")]
        public static extern int kRecSetSpellCorrection(int hROC, int SpellCorrection);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pMethod: ImGearRecDecompositionMethod*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetDecompMethod")]
        public static extern int kRecGetDecompMethod(int hROC, out ImGearRecDecompositionMethod pMethod);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///Method: ImGearRecDecompositionMethod
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetDecompMethod")]
        public static extern int kRecSetDecompMethod(int hROC, ImGearRecDecompositionMethod Method);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pAllowNongriddedTables: bool*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetNongriddedTableDetect")]
        public static extern int kRecGetNongriddedTableDetect(int hROC, out int pAllowNongriddedTables);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///AllowNongriddedTables: _Bool->bool
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetNongriddedTableDetect")]
        public static extern int kRecSetNongriddedTableDetect(int hROC, int AllowNongriddedTables);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pSingleColumn: bool*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetForceSingleColumn")]
        public static extern int kRecGetForceSingleColumn(int hROC, out int pSingleColumn);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///SingleColumn: _Bool->bool
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetForceSingleColumn")]
        public static extern int kRecSetForceSingleColumn(int hROC, int SingleColumn);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: _RECIMG*
        ///pulCount: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetZoneCount")]
        public static extern int kRecGetZoneCount(IntPtr pRecImg, out int pulCount);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: _RECIMG*
        ///ulItem: ImageIndex
        ///pZone: _RECZONE*
        ///sizeZone: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetZoneInfo")]
        public static extern int kRecGetZoneInfo(IntPtr pRecImg, ImageIndex ulItem, ref ZoneInfo pZone, int sizeZone);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: _RECIMG*
        ///ulItem: ImageIndex
        ///pZone: _RECZONE*
        ///sizeZone: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecInsertZone")]
        public static extern int kRecInsertZone(IntPtr pRecImg, ImageIndex ulItem, ref ZoneInfo pZone, int sizeZone);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: _RECIMG*
        [DllImport("kernelapi.dll", EntryPoint = "kRecDeleteAllZones")]
        public static extern int kRecDeleteAllZones(IntPtr pRecImg);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: _RECIMG*
        ///szPathZone: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSaveZones")]
        public static extern int kRecSaveZones(IntPtr pRecImg, String szPathZone);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: _RECIMG*
        ///szPathZone: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecLoadZones")]
        public static extern int kRecLoadZones(IntPtr pRecImg, String szPathZone);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        [DllImport("kernelapi.dll", EntryPoint = "kRecLocateZones")]
        public static extern int kRecLocateZones(int hROC, IntPtr pRecImg);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pZone: _RECZONE*
        [DllImport("kernelapi.dll", EntryPoint = "kRecInitZone")]
        public static extern int kRecInitZone(ref ZoneInfo pZone);

        /// <summary>
        /// Operates on the image pointer alone, with no hROC. Whatever zones it copies are found
        /// through pRecImg.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecCopyOCRZones")]
        public static extern int kRecCopyOCRZones(IntPtr pRecImg);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///phModules: HGLOBAL*
        ///pulCount: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetModulesInfo")]
        public static extern int kRecGetModulesInfo(out IntPtr phModules, out int pulCount);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///morFaxed: _Bool->bool
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetMorFaxed")]
        public static extern int kRecSetMorFaxed(int hROC, int morFaxed);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pMorFaxed: bool*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetMorFaxed")]
        public static extern int kRecGetMorFaxed(int hROC, out int pMorFaxed);

        //******PROCESSING_OPTIONS**********************//
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgDeskew")]
        public static extern int kRecSetImgDeskew(int hROC, ImGearRecDeskewMode deskew);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///deskew: Rec_Deskew*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgDeskew")]
        public static extern int kRecGetImgDeskew(int hROC, out ImGearRecDeskewMode deskew);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///nDespeckling: short
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgDespeckleMode")]
        public static extern int kRecSetImgDespeckleMode(int hROC, int nDespeckling);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnDespeckling: short*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgDespeckleMode")]
        public static extern int kRecGetImgDespeckleMode(int hROC, out int pnDespeckling);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///invert: Rec_Invert
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgInvert")]
        public static extern int kRecSetImgInvert(int hROC, ImGearRecInvertMode invert);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnInvert: Rec_Invert*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgInvert")]
        public static extern int kRecGetImgInvert(int hROC, out ImGearRecInvertMode pnInvert);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///rotation: Rec_Rotation
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgRotation")]
        public static extern int kRecSetImgRotation(int hROC, ImGearRecOrientationMode rotation);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnRotation: Rec_Rotation*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgRotation")]
        public static extern int kRecGetImgRotation(int hROC, out ImGearRecOrientationMode pnRotation);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///method: ConvMethod
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgConvMode")]
        public static extern int kRecSetImgConvMode(int hROC, ImGearRecReductionMode method);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnConvMode: ConvMethod*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgConvMode")]
        public static extern int kRecGetImgConvMode(int hROC, out ImGearRecReductionMode pnConvMode);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///method: ConvMethod
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgBinarizationMode")]
        public static extern int kRecSetImgBinarizationMode(int hROC, ImGearRecReductionMode method);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnBinarMode: ConvMethod*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgBinarizationMode")]
        public static extern int kRecGetImgBinarizationMode(int hROC, out ImGearRecReductionMode pnBinarMode);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///nBrightness: short
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgBrightness")]
        public static extern int kRecSetImgBrightness(int hROC, int nBrightness);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnBrightness: short*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgBrightness")]
        public static extern int kRecGetImgBrightness(int hROC, out int pnBrightness);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///nThresholdvalue: short
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgThreshold")]
        public static extern int kRecSetImgThreshold(int hROC, int nThresholdvalue);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnThreshold: short*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgThreshold")]
        public static extern int kRecGetImgThreshold(int hROC, out int pnThreshold);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///ResEnhanceMode: ConvMethod
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgResolEnhancement")]
        public static extern int kRecSetImgResolEnhancement(int hROC, ImGearRecResEnhancementMode ResEnhanceMode);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pnResEnhanceMode: ConvMethod*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgResolEnhancement")]
        public static extern int kRecGetImgResolEnhancement(int hROC, out ImGearRecResEnhancementMode pnResEnhanceMode);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pSlope: short
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetImgSlope")]
        public static extern int kRecSetImgSlope(int hROC, int pSlope);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///psSlope: short*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgSlope")]
        public static extern int kRecGetImgSlope(int hROC, out int psSlope);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pStat: RecognitionStats*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetStatistics")]
        public static extern int kRecGetStatistics(int hROC, ref RecognitionStats pStat);

        //*******IMAGE_PROCESSING***********************//
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetImgInfo")]
        public static extern int kRecGetImgInfo(int hROC, IntPtr pRecImg, ImageIndex ptPos, ref ImageHeader pInfo);

        /// <summary>
        /// The rectangle is passed by ref, so native code gets the address of the caller's
        /// BoundingRect. Its field layout must match the native rectangle.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecClearImgArea")]
        public static extern int kRecClearImgArea(int hROC, IntPtr lpRecImg, ref BoundingRect pRect);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        ///angle: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecDeskewImg")]
        public static extern int kRecDeskewImg(int hROC, IntPtr pRecImg, int angle);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        [DllImport("kernelapi.dll", EntryPoint = "kRec3DDeskewImg")]
        public static extern int kRec3DDeskewImg(int hROC, IntPtr pRecImg);

        //-------
        /// hROC: int
        /// pRecImg: _RECIMG*
        /// bIsBlank: bool*
        [DllImport("kernelapi.dll", EntryPoint = "kRecDetectBlankPage")]
        public static extern int kRecDetectBlankPage(int hROC, IntPtr pRecImg, out int bIsBlank);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        [DllImport("kernelapi.dll", EntryPoint = "kRecDespeckleImg")]
        public static extern int kRecDespeckleImg(int hROC, IntPtr pRecImg);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        ///pdAngle: int*
        ///pOrientation: Rec_Rotation*
        [DllImport("kernelapi.dll", EntryPoint = "kRecDetectImgSkew")]
        public static extern int kRecDetectImgSkew(int hROC, IntPtr pRecImg, out int pdAngle, out ImGearRecOrientationMode pOrientation);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        ///pRect: _RECRECT*
        [DllImport("kernelapi.dll", EntryPoint = "kRecInvertImgArea")]
        public static extern int kRecInvertImgArea(int hROC, IntPtr pRecImg, ref BoundingRect pRect);

        /// <summary>
        /// Binds to the same entry point as the BoundingRect overload, but takes a raw pointer in
        /// place of the rectangle. The memory it points to is the caller's to allocate, lay out and
        /// free, and it must stay valid until the call returns.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecInvertImgArea")]
        public static extern int kRecInvertImgArea(int hROC, IntPtr pRecImg, IntPtr deletedAreas);

        /// <summary>
        /// The orientation enum is passed by value. The image is identified by pRecImg, so the call
        /// works on that image rather than producing a new one.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecRotateImg")]
        public static extern int kRecRotateImg(int hROC, IntPtr pRecImg, ImGearRecOrientationMode pnRotation);

        /// <summary>
        /// Takes only the handle and the image pointer. Which processing happens therefore depends
        /// on settings already applied through the Set declarations for the same hROC.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecPreprocessImg")]
        public static extern int kRecPreprocessImg(int hROC, IntPtr pRecImg);

        /// <summary>
        /// The source pRecImg is passed by value, and a separate image comes back through
        /// ppRecImgNew. A successful call can therefore leave the caller with two unmanaged images
        /// to keep track of. dwLow, dwUp and the two mode enums are passed as plain integers.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecConvertImg2BW")]
        public static extern int kRecConvertImg2BW(int hROC, IntPtr pRecImg, ImGearRecReductionMode method, int dwLow, int dwUp, ImGearRecResEnhancementMode enhanceMethod, out IntPtr ppRecImgNew);

        /// <summary>
        /// Passed by ref, the BoundingRect gives native code the address of one struct. To
        /// transform more than one rectangle, pass ref to the first element of an array and set
        /// numPoints to match. That element is pinned while native code reads the structs after it.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecTransformCoordinates")]
        public static extern int kRecTransformCoordinates(IntPtr lpRecImg, ImageIndex ulItem, ImageIndex ulNewCoord, int numPoints, ref BoundingRect pRects);

        /// <summary>
        /// Binds to the same entry point as the rectangle overload, but takes a PointU by ref. The
        /// same rule applies: numPoints must not describe more structs than start at the referenced
        /// address.
        /// </summary>
        [DllImport("kernelapi.dll", EntryPoint = "kRecTransformCoordinates")]
        public static extern int kRecTransformCoordinates(IntPtr lpRecImg, ImageIndex ulItem, ImageIndex ulNewCoord, int numPoints, ref PointU pointXorY);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: _RECIMG*
        ///ulItem: ImageIndex
        ///pLetters: _RECLETTERDATA*
        ///orient: Rec_Rotation
        ///bSuccess: ushort*
        [DllImport("kernelapi.dll", EntryPoint = "kRecStartReadImg")]
        public static extern int kRecStartReadImg(int hROC, IntPtr pRecImg, ImageIndex ulItem, IntPtr pLetters, ImGearRecOrientationMode orient, out ushort bSuccess);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///piPage: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecReadImg")]
        public static extern int kRecReadImg(int hROC, IntPtr piPage);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecStopReadImg")]
        public static extern int kRecStopReadImg(int hROC);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pBackFillMethod: ImGearRecFillingMethod*
        [DllImport("kernelapi.dll", EntryPoint = "kRecDetectFillingMethod")]
        public static extern int kRecDetectFillingMethod(int hROC, IntPtr pRecImg, out ImGearRecFillingMethod pBackFillMethod);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///hROC: int
        ///pRecImg: GlobalHandle*->HGLOBAL
        [DllImport("kernelapi.dll", EntryPoint = "kRecDetectFillingMethod")]
        public static extern int kRecDetectFillingMethod(int hROC, IntPtr pRecImg, IntPtr pixels);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: GlobalHandle*->HGLOBAL
        [DllImport("kernelapi.dll", EntryPoint = "kRecFreeRecognitionData")]
        public static extern int kRecFreeRecognitionData(IntPtr pRecImg);

        //------------
        /// Return Type: RECERR->ImGearRecErr
        ///pRecImg: GlobalHandle*->HGLOBAL
        ///pSymbolsInfo: SYMBOL_INFO**
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetLetters")]
        public static extern int kRecGetLetters(IntPtr pRecImg, ImageIndex item, out IntPtr pSymbolsInfo, out int iNumSymbols);

        //---------------------------------------------
        /// Return Type: RECERR->ImGearRecErr
        ///flags: MatchStrength
        ///pSymbolsInfo: SYMBOL_INFO*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetLetters")]
        public static extern int kRecSetLetters(MatchStrength flags, IntPtr pRecImg, ImageIndex item, IntPtr pSymbolsInfo, int iNumSymbols);

        //****************//
        /// Return Type: RECERR->ImGearRecErr
        [DllImport("kernelapi.dll", EntryPoint = "kRecFree")]
        public static extern int kRecFree(IntPtr pStruct);

        //---------------------------------------------
        /// Return Type: int
        ///ProgramContext: int
        ///func: ProgressCallback
        ///pData: void*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetCBProgMon")]
        public static extern int kRecSetCBProgMon(int ProgramContext, ProgressCallback func, IntPtr pData);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecCreateSettingsCollection")]
        public static extern int kRecCreateSettingsCollection(int hROC);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecDeleteSettingsCollection")]
        public static extern int kRecDeleteSettingsCollection(int hROC);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pFilePath: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecLoadSettings")]
        public static extern int kRecLoadSettings(int hROC, String pFilePath);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pFilePath: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSaveSettings")]
        public static extern int kRecSaveSettings(int hROC, String pFilePath);

        //---------------------------------------------
        /// Return Type: int
        ///hceParamID: HGLOBAL
        ///pElemName: char*
        ///ppVarElement: void**
        ///pdwVarElementSize: unsigned int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSettingGetHandle")]
        public static extern int kRecSettingGetHandle(IntPtr hceParamID, String pElemName, out IntPtr ppVarElement, out int pdwVarElementSize);

        //---------------------------------------------
        /// Return Type: int
        ///nElem: WPARAM
        ///lElem: LPARAM
        ///pElem: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSettingGetInt")]
        public static extern int kRecSettingGetInt(int nElem, IntPtr lElem, out int pElem);

        //---------------------------------------------
        /// Return Type: int
        ///nElem: WPARAM
        ///lElem: LPARAM
        ///pElem: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecSettingSetInt")]
        public static extern int kRecSettingSetInt(int nElem, IntPtr lElem, int pElem);

        //---------------------------------------------
        /// Return Type: int
        ///ROComponent: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetDefaults")]
        public static extern int kRecSetDefaults(int ROComponent);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pTrainName: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetTrainingFileName")]
        public static extern int kRecSetTrainingFileName(int hROC, String pTrainName);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pTrainName: char*
        ///cdTrainName: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetTrainingFileName")]
        public static extern int kRecGetTrainingFileName(int hROC, StringBuilder pTrainName, int cdTrainName);

        //**********UD methods************//
        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pFileName: char*
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetUserDictionary")]
        public static extern int kRecSetUserDictionary(int hROC, String pFileName, String iSettingsPath);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pFileName: char*
        ///iSettingsPath: int*   *->IntPtr
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetUserDictionary")]
        public static extern int kRecSetUserDictionary(int hROC, String pFileName, IntPtr iSettingsPath);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecOpenMaintenanceUD")]
        public static extern int kRecOpenMaintenanceUD(int hROC);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecCloseMaintenanceUD")]
        public static extern int kRecCloseMaintenanceUD(int hROC);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pFilePath: char*
        ///mode: UD_MODE
        [DllImport("kernelapi.dll", EntryPoint = "kRecSaveUD")]
        public static extern int kRecSaveUD(int hROC, String pFilePath, TextSource mode);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pSection: char*
        ///key: wchar_t*
        ///dwSize: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecAddItemUD")]
        public static extern int kRecAddItemUD(int hROC, string pSection, [MarshalAs(UnmanagedType.LPWStr)] string key, int dwSize);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pSection: char*
        ///key: wchar_t*
        ///dwSize: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecDeleteItemUD")]
        public static extern int kRecDeleteItemUD(int hROC, string pSection, [MarshalAs(UnmanagedType.LPWStr)] string key, int dwSize);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pSection: char*
        ///key: wchar_t*
        ///dwSize: int
        ///pFetchSize: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetFirstItemUD")]
        public static extern int kRecGetFirstItemUD(int hROC, string pSection, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder key, int dwSize,
            out uint pFetchSize);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///key: wchar_t*
        ///dwSize: int
        ///pFetchSize: int*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetNextItemUD")]
        public static extern int kRecGetNextItemUD(int hROC, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder key, int dwSize, out uint pFetchSize);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pSection: char*
        ///dwSize: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetFirstSectionUD")]
        public static extern int kRecGetFirstSectionUD(int hROC, StringBuilder pSection, int dwSize);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///pSection: char*
        ///dwSize: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetNextSectionUD")]
        public static extern int kRecGetNextSectionUD(int hROC, StringBuilder pSection, int dwSize);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetUDState")]
        public static extern int kRecGetUDState(int hROC, out int pUDState);

        //***********RM_TRADEOFF*******************//
        [DllImport("kernelapi.dll", EntryPoint = "kRecSetRMTradeoff")]
        public static extern int kRecSetRMTradeoff(int hROC, ImGearRecTradeoff tradeoff);

        //---------------------------------------------
        /// Return Type: int
        ///hROC: int
        ///tradeoff: TRADEOFF*
        [DllImport("kernelapi.dll", EntryPoint = "kRecGetRMTradeoff")]
        public static extern int kRecGetRMTradeoff(int hROC, out ImGearRecTradeoff tradeoff);

    }
}
