/*
 * Holds the recognition enums and two event delegate types that the layout structs and callers use
 * to describe zones, fonts, languages, processing stages and result codes. Most enums are
 * int-backed with implicitly numbered members, so a member after an explicit value continues
 * counting from it; the error codes use uint and the font flags and makeup info use ushort. The
 * [Flags] enums combine with bitwise OR, while several other enums leave gaps in their numbering
 * that no member names.
 */
namespace ImageGear.Recognition
{
    using System;

    /// <summary>
    /// Follows the usual (sender, args) event signature.
    /// </summary>
    public delegate void ImGearRecCheckWordEventHandler(object sender, ImGearRecCheckWordEventArgs e);

    /// <summary>
    /// Values run 0 to 4 in declaration order, IMPOSSIBLE lowest and SURE highest, so opinions can
    /// be compared numerically.
    /// </summary>
    public enum ImGearRecCheckWordOpinion
    {
        IMPOSSIBLE,
        UNLIKELY,
        UNRESOLVED,
        POSSIBLE,
        SURE
    }

    /// <summary>
    /// AUTO is 0, so an unset field or default of this type reads as AUTO.
    /// </summary>
    public enum ImGearRecDecompositionMethod
    {
        AUTO,
        LEGACY,
        STANDARD,
        FAST
    }

    /// <summary>
    /// AUTO is 0 and the default; AUTO_3D takes 3, after SET.
    /// </summary>
    public enum ImGearRecDeskewMode
    {
        AUTO,
        NO,
        SET,
        AUTO_3D
    }

    /// <summary>
    /// The values skip 3 and the type has no [Flags] attribute, so XmlWithCoordinates at 4 is a
    /// separate choice, not a bit to combine; casting 3 gives an unnamed value whose ToString is
    /// "3".
    /// </summary>
    public enum ImGearRecDirectTextFormat
    {
        SimpleText = 0,
        CommaSeparatedText = 1,
        FormattedText = 2,
        XmlWithCoordinates = 4
    }

    /// <summary>
    /// Result codes backed by uint. Each name ending in _ERR, plus API_PROCESS_FINISH, L_ERRORS,
    /// L_FATALERRORS and the L_ERROR_ and L_FERROR_ names, is at least 2147483648, so its top bit
    /// is set; each _WARN name and L_WARNINGS lie below 320000, and REC_OK is 0. Read as int, every
    /// error is negative, e.g. API_BUSY_ERR 2147795989 becomes 2147795989 − 4294967296 =
    /// −2147171307, so a signed result needs an unchecked cast to reach this type.
    /// </summary>
    public enum ImGearRecErrorCodes : uint
    {
        API_BUSY_ERR = 2147795989U,
        API_CRYPT_MISS_WARN = 312348U,
        API_DOTNET30_OR_LATER_MISSING_ERR = 2147795995U,
        API_ERROR_ERR = 2147795981U,
        API_EVALDATE_EXPIRED_ERR = 2147795990U,
        API_FILEFORMAT_ERR = 2147795992U,
        API_GPFAULT_ERR = 2147795982U,
        API_HARDLOCK_ERR = 2147795986U,
        API_HARDTIMEOUT_ERR = 2147795997U,
        API_INCORRECTMODULEVERSION_ERR = 2147795969U,
        API_INIT_ERR = 2147795970U,
        API_INIT_WARN = 312324U,
        API_INVALIDSESSION_ERR = 2147795993U,
        API_LICENSE_ERR = 2147795987U,
        API_MODULEENTRY_ERR = 2147795977U,
        API_MODULEINIT_ERR = 2147795979U,
        API_MODULEINVALID_ERR = 2147795978U,
        API_MODULELOAD_ERR = 2147795976U,
        API_MODULEMISSING_ERR = 2147795975U,
        API_NOT_AVAILABLE_ERR = 2147795980U,
        API_PARAMETER_ERR = 2147795988U,
        API_PLATFORM_ERR = 2147795983U,
        API_PROCESS_ABORTED_ERR = 2147795973U,
        /// <summary>
        /// Has neither an _ERR nor a _WARN suffix, yet its value lies in the high range beside
        /// API_PROCESS_ABORTED_ERR.
        /// </summary>
        API_PROCESS_FINISH = 2147795974U,
        API_QUIT_ERR = 2147795971U,
        API_STS_ERR = 2147795985U,
        API_STS_SYNTAX_ERR = 2147795984U,
        API_TIMEOUT_ERR = 2147795991U,
        APIP_INIT_ERR = 2147799297U,
        APIP_INTERNAL_ERR = 2147799300U,
        APIP_NOMORE_WARN = 315651U,
        APIP_PARAM_ERR = 2147799298U,
        ASN_INIT_ERR = 2147800833U,
        BRA_INIT_ERR = 2147799553U,
        CHR_CODELENGTH_ERR = 2147795717U,
        CHR_ILLEGALCODE_ERR = 2147795713U,
        CHR_ILLEGALSETTING_ERR = 2147795714U,
        CHR_INIT_ERR = 2147795720U,
        CHR_LANG_NOTFOUND_ERR = 2147795722U,
        CHR_LANGSET_CODEPAGE_ERR = 2147795719U,
        CHR_MISSINGEXPORT_ERR = 2147795718U,
        CHR_MULTIPLELANG_FOUND_WARN = 312073U,
        CHR_NOMORE_WARN = 312067U,
        CHR_SETFILE_ERR = 2147795716U,
        DOT_ERR = 2147798017U,
        EXTRACTED_TXT_WARN = 313614U,
        /// <summary>
        /// Members are listed by name, not by value; codes sharing a prefix sit in a narrow band,
        /// e.g. the FILE_ errors span 2147795201 to 2147795229.
        /// </summary>
        FILE_ACCESS_ERR = 2147795207U,
        FILE_ALREADYEXIST_ERR = 2147795215U,
        FILE_CANTCREATE_MUTEX_ERR = 2147795223U,
        FILE_CANTRELEASE_MUTEX_ERR = 2147795224U,
        FILE_CREATE_ERR = 2147795209U,
        FILE_DIRNOTEMPTY_ERR = 2147795219U,
        FILE_DISKFULL_ERR = 2147795212U,
        FILE_ERR = 2147795201U,
        FILE_INIT_ERR = 2147795225U,
        FILE_INVALIDFLAG_ERR = 2147795216U,
        FILE_INVALIDFUNCTION_ERR = 2147795229U,
        FILE_INVALIDHANDLE_ERR = 2147795220U,
        FILE_INVALIDPARAMETER_ERR = 2147795217U,
        FILE_INVALIDPOINTER_ERR = 2147795228U,
        FILE_IO_ERR = 2147795213U,
        FILE_LOCKVIOLATION_ERR = 2147795218U,
        FILE_MEM_ERR = 2147795211U,
        FILE_MUTEX_NOTAVAILABLE_ERR = 2147795222U,
        FILE_NOMORE_WARN = 311582U,
        FILE_NOT_IMPLEMENTED_ERR = 2147795227U,
        FILE_NOTFOUND_ERR = 2147795204U,
        FILE_OPEN_ERR = 2147795203U,
        FILE_QUIT_ERR = 2147795226U,
        FILE_READ_ERR = 2147795205U,
        FILE_REMOVE_ERR = 2147795208U,
        FILE_SEEK_ERR = 2147795210U,
        FILE_SHARE_ERR = 2147795214U,
        FILE_SYNTAX_ERR = 2147795202U,
        FILE_TOOLARGE_ERR = 2147795221U,
        FILE_WRITE_ERR = 2147795206U,
        FRX_INIT_ERR = 2147800577U,
        IMF_APPEND_ERR = 2147796496U,
        IMF_CLOSE_ERR = 2147796485U,
        IMF_COLOR_ERR = 2147796494U,
        IMF_COMP_ERR = 2147796490U,
        IMF_COMP_WARN = 312855U,
        IMF_CREATE_ERR = 2147796486U,
        IMF_EMPTYHANDLE_WARN = 312852U,
        IMF_FAXVIEWMISS_ERR = 2147796498U,
        IMF_FILEFORMAT_ERR = 2147796493U,
        IMF_FILENOTEMPTY_ERR = 2147796497U,
        IMF_IMGFORM_ERR = 2147796491U,
        IMF_INIT_ERR = 2147796483U,
        IMF_MEMORY_ERR = 2147796487U,
        IMF_NOTSUP_ERR = 2147796488U,
        IMF_OPEN_ERR = 2147796484U,
        IMF_PAGENUM_ERR = 2147796492U,
        IMF_PASSWORD_WARN = 312851U,
        IMF_READ_ERR = 2147796481U,
        IMF_READ_WARN = 312854U,
        IMF_TAGMISSING_ERR = 2147796489U,
        IMF_TMPFILE_ERR = 2147796495U,
        IMF_WRITE_ERR = 2147796482U,
        IMG_ACCESS_ERR = 2147796748U,
        IMG_ANCHOR_WARN = 313106U,
        IMG_ANCHORNOTFOUND_ERR = 2147796755U,
        IMG_BITMAPADDRESS_ERR = 2147796743U,
        IMG_BITSPERPIXEL_ERR = 2147796744U,
        IMG_BUFFEROVERFLOW_ERR = 2147796747U,
        IMG_COMPRESSED_ERR = 2147796742U,
        IMG_DPI_ERR = 2147796740U,
        IMG_DPI_WARN = 313105U,
        IMG_HANDLE_ERR = 2147796746U,
        IMG_INVALIDOP_ERR = 2147796751U,
        IMG_NOMORE_WARN = 313101U,
        IMG_NOTATTACHED_ERR = 2147796745U,
        IMG_NOTENOUGHMEMORY_ERR = 2147796738U,
        IMG_NOTFOUND_ERR = 2147796741U,
        IMG_RECT_ERR = 2147796739U,
        IMG_SETTING_ERR = 2147796737U,
        IMG_SIZE_ERR = 2147796750U,
        IMG_ZONE_ERR = 2147796752U,
        L_ERROR_ABORTED = 2147801631U,
        L_ERROR_APPSET = 2147801626U,
        L_ERROR_BADVERSION = 2147801621U,
        L_ERROR_CALL = 2147801619U,
        L_ERROR_CONV_LECSO = 2147801633U,
        L_ERROR_CONV_NODOCUMENT = 2147801632U,
        L_ERROR_CONVERTER = 2147801620U,
        L_ERROR_DOCFORMATTER = 2147801635U,
        L_ERROR_DTK = 2147801623U,
        L_ERROR_FILE = 2147801610U,
        L_ERROR_FILE_CLOSE = 2147801612U,
        L_ERROR_FILE_FORMAT = 2147801616U,
        L_ERROR_FILE_OPEN = 2147801611U,
        L_ERROR_FILE_READ = 2147801614U,
        L_ERROR_FILE_SEEK = 2147801613U,
        L_ERROR_FILE_WRITE = 2147801615U,
        L_ERROR_IMAGE = 2147801622U,
        L_ERROR_MASTERSOFT = 2147801630U,
        L_ERROR_NOACCESS = 2147801628U,
        L_ERROR_NOID = 2147801607U,
        L_ERROR_NOTIMPLEMENTED = 2147801629U,
        L_ERROR_OBJID = 2147801608U,
        L_ERROR_OBJTYPE = 2147801609U,
        L_ERROR_OUTPUT_MODE = 2147801625U,
        L_ERROR_PARAMETER = 2147801617U,
        L_ERROR_PRERENDERING = 2147801627U,
        L_ERROR_RANGE = 2147801618U,
        L_ERROR_READONLY = 2147801624U,
        L_ERROR_STOP = 2147801636U,
        L_ERROR_TOO_MANY_SHEETS = 2147801634U,
        /// <summary>
        /// L_ERRORS is one below the lowest L_ERROR_ value (2147801607), L_FATALERRORS likewise
        /// sits just below the L_FERROR_ values, and L_WARNINGS 317953 sits just below the
        /// L_WARNING_ values.
        /// </summary>
        L_ERRORS = 2147801606U,
        L_FATALERRORS = 2147801857U,
        L_FERROR_FILEFORMAT = 2147801860U,
        L_FERROR_INDEX = 2147801861U,
        L_FERROR_INTERNAL = 2147801859U,
        L_FERROR_MEMORY = 2147801858U,
        L_FERROR_MISSING = 2147801865U,
        L_FERROR_NOSET = 2147801863U,
        L_FERROR_PERMISSION = 2147801864U,
        L_FERROR_RECAPI = 2147801862U,
        L_WARNING_MISSING = 317956U,
        L_WARNING_NOTFOUND = 317954U,
        L_WARNING_NOTOPENED = 317955U,
        L_WARNING_SUBSTITUTED = 317957U,
        L_WARNINGS = 317953U,
        MEM_INVALIDPOINTER_ERR = 2147795458U,
        MEM_NOTENOUGH_ERR = 2147795457U,
        MGR_ERR = 2147797249U,
        MNG_INIT_ERR = 2147801089U,
        MOR_BCTCORRUPTED_ERR = 2147797508U,
        MOR_BCTNOTFOUND_ERR = 2147797507U,
        MOR_BCTVERSION_ERR = 2147797509U,
        MOR_DOS_ERR = 2147797506U,
        MOR_FILECORRUPTED_ERR = 2147797511U,
        MOR_GPFAULT_ERR = 2147797513U,
        MOR_INIT_ERR = 2147797505U,
        MOR_INTERNAL_ERR = 2147797512U,
        MOR_TOOLARGE_ERR = 2147797510U,
        MTX_INIT_ERR = 2147800321U,
        NO_TXT_WARN = 313602U,
        NOT_IMPL_ERR = 2147795994U,
        OCR_NO_MODULE_WARN = 313603U,
        PAGE_HANDLE_ERR = 2147796994U,
        PAGE_NOTFOUND_ERR = 2147796993U,
        /// <summary>
        /// The only member equal to 0, so default(ImGearRecErrorCodes) is REC_OK.
        /// </summary>
        REC_OK = 0U,
        SPL_BADFILEFORMAT_ERR = 2147799046U,
        SPL_BADWORD_ERR = 2147799055U,
        SPL_CLOSE_ERR = 2147799048U,
        SPL_DUPWORD_ERR = 2147799053U,
        SPL_EXISTSECT_WARN = 315410U,
        SPL_FOPEN_ERR = 2147799043U,
        SPL_FREAD_ERR = 2147799044U,
        SPL_FWRITE_ERR = 2147799045U,
        SPL_HANDLE_ERR = 2147799050U,
        SPL_INIT_ERR = 2147799047U,
        SPL_INTERNAL_ERR = 2147799052U,
        SPL_LANG_ERR = 2147799049U,
        SPL_MEMORY_ERR = 2147799041U,
        SPL_NOINIT_ERR = 2147799042U,
        SPL_NOMORE_WARN = 315403U,
        SPL_NOTFOUND_ERR = 2147799054U,
        SPL_REGEXP_SYNTAX_ERR = 2147799057U,
        SPL_UDSECT_ERR = 2147799056U,
        STSMN_BADORMISSINGREF_ERR = 2147801353U,
        STSMN_BADTYPE_ERR = 2147801347U,
        STSMN_FULLSAVEDTREE_WARN = 317704U,
        STSMN_HANDLE_ERR = 2147801345U,
        STSMN_INVALIDFILE_ERR = 2147801350U,
        STSMN_NOSETTING_ERR = 2147801346U,
        STSMN_NOTFOUND_ERR = 2147801351U,
        STSMN_OPNOTALLOWED_ERR = 2147801348U,
        STSMN_PARAMETER_ERR = 2147801349U,
        ZONE_EXISTING_SEQ_ERR = 2147797255U,
        ZONE_FILE_ERR = 2147797256U,
        ZONE_IMAGE_DOWNSAMPLED_WARN = 313611U,
        ZONE_NO_FIELDNAME_WARN = 313613U,
        ZONE_NOTFOUND_ERR = 2147797252U,
        ZONE_NOTFOUND_WARN = 313605U,
        ZONE_POSITION_ERR = 2147797254U,
        ZONE_SHAPE_ERR = 2147797258U,
        ZONE_SIZE_ERR = 2147797257U,
        ZONE_SIZE_WARN = 313612U
    }

    /// <summary>
    /// Implicit numbering resumes after each explicit value: DEFAULT 0, OMNIFONT 1, DRAFTDOT9 2,
    /// DRAFTDOT24 7, OCRA 8, OCRB 9, ASIAN 14, NO_OCR 16. Inserting a member after DRAFTDOT24 would
    /// shift OCRA and OCRB, and ZoneInfo carries these numbers across the marshaling boundary.
    /// </summary>
    public enum ImGearRecFillingMethod
    {
        DEFAULT,
        OMNIFONT,
        DRAFTDOT9,
        DRAFTDOT24 = 7,
        OCRA,
        OCRB,
        ASIAN = 14,
        NO_OCR = 0x10
    }

    [Flags]
    public enum ImGearRecFilter
    {
        /// <summary>
        /// Zero, so HasFlag(DEFAULT) is true for every value and (x &amp; DEFAULT) is always 0;
        /// test for it with equality.
        /// </summary>
        DEFAULT = 0,
        DIGIT = 1,
        UPPERCASE = 2,
        LOWERCASE = 4,
        PUNCTUATION = 8,
        MISCELLANEOUS = 0x10,
        PLUS = 0x20,
        USER_DICT = 0x40,
        /// <summary>
        /// 0x1f is DIGIT|UPPERCASE|LOWERCASE|PUNCTUATION|MISCELLANEOUS (1+2+4+8+16); PLUS and
        /// USER_DICT are not part of it.
        /// </summary>
        ALL = 0x1f,
        /// <summary>
        /// 6 is UPPERCASE|LOWERCASE.
        /// </summary>
        ALPHA = 6,
        /// <summary>
        /// 0x21 is DIGIT|PLUS, so NUMBERS is not a subset of ALL.
        /// </summary>
        NUMBERS = 0x21
    }

    /// <summary>
    /// ushort with all 16 bits named, INVERTED being the top bit 0x8000. NO_ITALIC/ITALIC and
    /// NO_BOLD/BOLD are separate bits, so a value can carry both or neither of a pair and each bit
    /// has to be tested on its own.
    /// </summary>
    [Flags]
    public enum ImGearRecFontFlags : ushort
    {
        NO_ITALIC = 1,
        ITALIC = 2,
        NO_BOLD = 4,
        BOLD = 8,
        SANSSERIF = 0x10,
        SERIF = 0x20,
        PROPORTIONAL = 0x40,
        MONOSPACED = 0x80,
        SMALLCAPS = 0x100,
        UNDERLINE = 0x200,
        STRIKETHROUGH = 0x400,
        SUBSCRIPT = 0x800,
        SUPERSCRIPT = 0x1000,
        DROPCAP = 0x2000,
        POPCAP = 0x4000,
        INVERTED = 0x8000
    }

    /// <summary>
    /// NO 0, YES 1, AUTO 2, unlike ImGearRecResEnhancementMode where AUTO is 4.
    /// </summary>
    public enum ImGearRecInvertMode
    {
        NO,
        YES,
        AUTO
    }

    /// <summary>
    /// Every value is explicit and members are listed by code, not in numeric order; ENG is 0, so
    /// default(ImGearRecLanguage) is ENG rather than NO or AUTO.
    /// </summary>
    public enum ImGearRecLanguage
    {
        /// <summary>
        /// START and UD share -3, and ToString or Enum.GetName for -3 yields only one of the two
        /// names, so a name round trip cannot tell them apart.
        /// </summary>
        START = -3,
        UD = -3,
        AUTO = -2,
        NO = -1,
        AFR = 0x27,
        ALB = 0x17,
        ENG = 0,
        AYM = 40,
        BAS = 0x29,
        BEL = 0x22,
        BEM = 0x2a,
        BLA = 0x2b,
        BRA = 0x2d,
        BRE = 0x2c,
        BUG = 0x2e,
        BUL = 0x21,
        CAT = 11,
        CHA = 0x2f,
        CHE = 0x25,
        /// <summary>
        /// CHS, CHT, JPN and KRN take 120, 121, 119 and 122, above the 0 to 118 range of the other
        /// language values.
        /// </summary>
        CHS = 120,
        CHT = 0x79,
        CHU = 0x30,
        COR = 0x31,
        CRO = 0x15,
        CRW = 0x32,
        CZH = 0x11,
        DAN = 7,
        DUT = 3,
        EST = 0x19,
        ESK = 0x33,
        ESP = 0x1c,
        FAR = 0x34,
        FIJ = 0x35,
        FIN = 6,
        FRE = 2,
        FRI = 0x36,
        FRU = 0x37,
        GAL = 0x0c,
        GAN = 0x3a,
        GER = 1,
        GLI = 0x38,
        GLS = 0x39,
        GRE = 15,
        GUA = 0x3b,
        HAN = 60,
        HAW = 0x3d,
        HUN = 0x13,
        ICE = 8,
        IDO = 0x3e,
        IND = 0x3f,
        INT = 0x40,
        ITA = 0x0d,
        JPN = 0x77,
        KAB = 0x26,
        KAS = 0x41,
        KAW = 0x42,
        KIK = 0x43,
        KON = 0x44,
        KPE = 0x45,
        KRN = 0x7a,
        KUR = 70,
        LAT = 0x1a,
        LIT = 0x1b,
        LTN = 0x47,
        LUB = 0x48,
        LUX = 0x49,
        MAC = 0x1f,
        MAL = 14,
        MAO = 0x4d,
        MAY = 0x4e,
        MIA = 0x4f,
        MIN = 80,
        MLG = 0x4a,
        MLN = 0x4c,
        MLY = 0x4b,
        MOH = 0x51,
        MOL = 0x20,
        NAH = 0x52,
        NOR = 4,
        NYA = 0x53,
        OCC = 0x54,
        OJI = 0x55,
        PAP = 0x56,
        PID = 0x57,
        POL = 0x10,
        POR = 9,
        PRO = 0x58,
        QUE = 0x59,
        RHA = 90,
        ROM = 0x16,
        ROY = 0x5b,
        RUA = 0x5c,
        RUN = 0x5d,
        RUS = 0x24,
        SAM = 0x5e,
        SAR = 0x5f,
        SHO = 0x60,
        SIO = 0x61,
        SLK = 0x12,
        SLN = 20,
        SMI = 0x62,
        SML = 0x63,
        SMN = 100,
        SMS = 0x65,
        SOM = 0x66,
        SOT = 0x67,
        SPA = 10,
        SRB = 30,
        SRL = 0x1d,
        SUN = 0x68,
        SWA = 0x69,
        SWE = 5,
        SWZ = 0x6a,
        TAG = 0x6b,
        TAH = 0x6c,
        TIN = 0x6d,
        TON = 110,
        TUN = 0x6f,
        TUR = 0x18,
        UKR = 0x23,
        VIS = 0x70,
        WEL = 0x71,
        WEN = 0x72,
        WOL = 0x73,
        XHO = 0x74,
        ZAP = 0x75,
        ZUL = 0x76
    }

    /// <summary>
    /// Ocr 0, FormattedOutput 1, AsianOcr 2 in declaration order.
    /// </summary>
    public enum ImGearRecLicenseFeature
    {
        Ocr,
        FormattedOutput,
        AsianOcr
    }

    /// <summary>
    /// Not [Flags], yet 0x01 to 0x80 are distinct single bits, and ToString of a mix of them prints
    /// the number. Text direction is a field under TEXT_DIR_MASK 0x700: NORMTEXT 0, VERTTEXT 0x100,
    /// LEFTTEXT 0x200, RIGHTTEXT 0x300. RIGHTTEXT holds both the VERTTEXT and LEFTTEXT bits, so
    /// compare (x &amp; TEXT_DIR_MASK) with a member: for x = 0x305 the mask gives 0x300,
    /// RIGHTTEXT, while (x &amp; LEFTTEXT) != 0 is also true.
    /// </summary>
    public enum ImGearRecMakeupInfo : ushort
    {
        ENDOFCELL = 0x20,
        ENDOFLINE = 1,
        ENDOFPAGE = 0x10,
        ENDOFPARA = 2,
        ENDOFROW = 0x40,
        ENDOFWORD = 4,
        ENDOFZONE = 8,
        INTABLE = 0x80,
        LEFTTEXT = 0x200,
        NORMTEXT = 0,
        RIGHTTEXT = 0x300,
        TEXT_DIR_MASK = 0x700,
        VERTTEXT = 0x100
    }

    /// <summary>
    /// Implicit values resume after each explicit one: API 0, MOR 1, DOT 2, DCM 6, IMG 7, IMF 8,
    /// CHR 9, TXT 10, SPL 11, RSD 12, MGR 14, MTX 15, PLUS2W 18, FRX 19, PLUS3W 20, ASN 21, XOCR
    /// 22; 3 to 5, 13, 16 and 17 have no name.
    /// </summary>
    public enum ImGearRecModule
    {
        API,
        MOR,
        DOT,
        DCM = 6,
        IMG,
        IMF,
        CHR,
        TXT,
        SPL,
        RSD,
        MGR = 14,
        MTX,
        PLUS2W = 18,
        FRX,
        PLUS3W,
        ASN,
        XOCR
    }

    /// <summary>
    /// Each flipped value is 0x80 OR-ed with a base member: FLIPPED 0x81 with NO (1), RIGHT_FLIPPED
    /// 0x82 with RIGHT, DOWN_FLIPPED 0x83 with DOWN, LEFT_FLIPPED 0x84 with LEFT. So (x &amp; 0x7F)
    /// gives the unflipped member, and 0x80 alone (AUTO with the bit) has no name.
    /// </summary>
    public enum ImGearRecOrientationMode
    {
        AUTO,
        NO,
        RIGHT,
        DOWN,
        LEFT,
        FLIPPED = 0x81,
        RIGHT_FLIPPED,
        DOWN_FLIPPED,
        LEFT_FLIPPED
    }

    /// <summary>
    /// Values run 0 to 6 in declaration order, with CODEP_UNKNOWN as the default 0.
    /// </summary>
    public enum ImGearRecOutputCodePageType
    {
        CODEP_UNKNOWN,
        SPECIFIC,
        ASCII_BASED,
        ANSI_BASED,
        MAC_BASED,
        INTERNAL_CP,
        ASIAN_CODEPAGE
    }

    /// <summary>
    /// AUTO is 0 and the default; NOFORMAT to SPREADSHEET follow as 1 to 5.
    /// </summary>
    public enum ImGearRecOutputLevel
    {
        AUTO,
        NOFORMAT,
        RFP,
        TRUEPAGE,
        FLOWINGPAGE,
        SPREADSHEET
    }

    /// <summary>
    /// Values run 0 to 11 in declaration order, so RECOGNITION3 is 10, not next to RECOGNITION1 and
    /// RECOGNITION2 (4 and 5), and UNKNOWN is 11; sorting stages by value does not group the
    /// recognition passes.
    /// </summary>
    public enum ImGearRecProcess
    {
        IMGINPUT,
        IMGSAVE,
        IMGPREPROCESS,
        DECOMPOSITION,
        RECOGNITION1,
        RECOGNITION2,
        SPELLING,
        READRDF,
        WRITEFOUTDOC,
        CONVERTIMG,
        RECOGNITION3,
        UNKNOWN
    }

    /// <summary>
    /// Same (sender, args) shape as the word check handler.
    /// </summary>
    public delegate void ImGearRecProgressEventHandler(object sender, ImGearRecProgressEventArgs e);

    /// <summary>
    /// AUTO 0, OMNIFONT_MTX 1, OMNIFONT_MOR 2, DOT 3, then OMNIFONT_PLUS2W 11, OMNIFONT_FRX 12,
    /// OMNIFONT_PLUS3W 13, ASIAN 14. These differ from ImGearRecModule, where MTX is 15 and FRX 19,
    /// so casting one enum to the other does not map matching names.
    /// </summary>
    public enum ImGearRecRecognitionModule
    {
        AUTO,
        OMNIFONT_MTX,
        OMNIFONT_MOR,
        DOT,
        OMNIFONT_PLUS2W = 11,
        OMNIFONT_FRX,
        OMNIFONT_PLUS3W,
        ASIAN
    }

    public enum ImGearRecReductionMode
    {
        AUTO,
        SET,
        NO,
        GLOBAL,
        GRAY
    }

    /// <summary>
    /// AUTO is 4, leaving 2 and 3 unnamed.
    /// </summary>
    public enum ImGearRecResEnhancementMode
    {
        NO,
        YES,
        AUTO = 4
    }

    /// <summary>
    /// Space is 0 and the default, Tab 1, and the three leader kinds 2 to 4.
    /// </summary>
    public enum ImGearRecSpaceType
    {
        Space,
        Tab,
        DotLeader,
        LineLeader,
        HyphenLeader
    }

    /// <summary>
    /// ACCURATE is 0, so it is the default value.
    /// </summary>
    public enum ImGearRecTradeoff
    {
        ACCURATE,
        BALANCED,
        FAST
    }

    /// <summary>
    /// The low half holds ten option bits from 0x1 to 0x200. Each _USED bit in the high half is its
    /// _PROHIBIT counterpart shifted left 16: LANGDICT_PROHIBIT 1 &lt;&lt; 16 = 0x10000 =
    /// LANGDICT_USED, and VERTDICT_PROHIBIT 8 &lt;&lt; 16 = 0x80000 = VERTDICT_USED.
    /// </summary>
    [Flags]
    public enum ImGearRecZoneCheckingFlags
    {
        LANGDICT_PROHIBIT = 1,
        USERDICT_PROHIBIT = 2,
        CHECKCBF_PROHIBIT = 4,
        VERTDICT_PROHIBIT = 8,
        IGNORE_WHITESPACE = 0x10,
        IGNORE_CASE = 0x20,
        PASS_LINES = 0x40,
        CORRECTION_DISABLE = 0x80,
        INCLUDE_PUNCTUATION = 0x100,
        CORRECT_PROPERNAME = 0x200,
        LANGDICT_USED = 0x10000,
        USERDICT_USED = 0x20000,
        CHECKCBF_USED = 0x40000,
        VERTDICT_USED = 0x80000
    }

    /// <summary>
    /// FLOW 0 to DOCUMENT 3, IGNORE 4 (explicit but equal to the implicit value), then VERTTEXT 6,
    /// LEFTTEXT 7, RIGHTTEXT 8, with 5 unnamed. These three names carry 6 to 8 here but 0x100 to
    /// 0x300 in ImGearRecMakeupInfo.
    /// </summary>
    public enum ImGearRecZoneType
    {
        FLOW,
        TABLE,
        GRAPHIC,
        DOCUMENT,
        IGNORE = 4,
        VERTTEXT = 6,
        LEFTTEXT,
        RIGHTTEXT
    }
}
