// Stand-in for the native recognition engine (kernelapi.dll and RecAPIPlus.dll): the state that
// both libraries share. RecAPIPlus.dll links against kernelapi.dll, so there is one engine.
// Records marked "packed" are read and written by the managed side and must keep their layout.
#pragma once
#include <cstdint>
#include <map>
#include <string>
#include <vector>

#define REC_API extern "C" __attribute__((visibility("default")))
#define ENG_SHARED __attribute__((visibility("default")))

namespace eng {

// Error codes, the values of ImGearRecErrorCodes.
constexpr int32_t REC_OK = 0;
constexpr int32_t API_INIT_ERR = (int32_t)2147795970u;
constexpr int32_t API_LICENSE_ERR = (int32_t)2147795987u;
constexpr int32_t API_PARAMETER_ERR = (int32_t)2147795988u;
constexpr int32_t API_PROCESS_ABORTED_ERR = (int32_t)2147795973u;
constexpr int32_t API_MODULEMISSING_ERR = (int32_t)2147795975u;
constexpr int32_t NOT_IMPL_ERR = (int32_t)2147795994u;
constexpr int32_t FILE_NOTFOUND_ERR = (int32_t)2147795204u;
constexpr int32_t FILE_OPEN_ERR = (int32_t)2147795203u;
constexpr int32_t FILE_WRITE_ERR = (int32_t)2147795206u;
constexpr int32_t FILE_SYNTAX_ERR = (int32_t)2147795202u;
constexpr int32_t MEM_INVALIDPOINTER_ERR = (int32_t)2147795458u;
constexpr int32_t IMG_HANDLE_ERR = (int32_t)2147796746u;
constexpr int32_t IMG_BITSPERPIXEL_ERR = (int32_t)2147796744u;
constexpr int32_t IMG_DPI_ERR = (int32_t)2147796740u;
constexpr int32_t IMG_INVALIDOP_ERR = (int32_t)2147796751u;
constexpr int32_t IMG_NOMORE_WARN = 313101;
constexpr int32_t CHR_NOMORE_WARN = 312067;
constexpr int32_t NO_TXT_WARN = 313602;
constexpr int32_t CHR_LANG_NOTFOUND_ERR = (int32_t)2147795722u;
constexpr int32_t CHR_ILLEGALSETTING_ERR = (int32_t)2147795714u;
constexpr int32_t CHR_ILLEGALCODE_ERR = (int32_t)2147795713u;
constexpr int32_t SPL_NOMORE_WARN = 315403;
constexpr int32_t SPL_NOINIT_ERR = (int32_t)2147799042u;
constexpr int32_t SPL_FOPEN_ERR = (int32_t)2147799043u;
constexpr int32_t SPL_BADFILEFORMAT_ERR = (int32_t)2147799046u;
constexpr int32_t SPL_DUPWORD_ERR = (int32_t)2147799053u;
constexpr int32_t SPL_FWRITE_ERR = (int32_t)2147799045u;
constexpr int32_t SPL_NOTFOUND_ERR = (int32_t)2147799054u;
constexpr int32_t SPL_REGEXP_SYNTAX_ERR = (int32_t)2147799057u;
constexpr int32_t STSMN_HANDLE_ERR = (int32_t)2147801345u;
constexpr int32_t STSMN_INVALIDFILE_ERR = (int32_t)2147801350u;
constexpr int32_t ZONE_NOTFOUND_ERR = (int32_t)2147797252u;
constexpr int32_t ZONE_FILE_ERR = (int32_t)2147797256u;
constexpr int32_t APIP_NOMORE_WARN = 315651;
constexpr int32_t APIP_PARAM_ERR = (int32_t)2147799298u;
constexpr int32_t PAGE_NOTFOUND_ERR = (int32_t)2147796993u;
constexpr int32_t PAGE_HANDLE_ERR = (int32_t)2147796994u;

// ImGearRecMakeupInfo
constexpr uint16_t MAKEUP_ENDOFLINE = 0x01, MAKEUP_ENDOFPARA = 0x02, MAKEUP_ENDOFWORD = 0x04,
                   MAKEUP_ENDOFZONE = 0x08, MAKEUP_ENDOFPAGE = 0x10, MAKEUP_ENDOFCELL = 0x20;
// ImGearRecFontFlags
constexpr uint16_t FONT_NO_ITALIC = 0x01, FONT_ITALIC = 0x02, FONT_NO_BOLD = 0x04, FONT_BOLD = 0x08,
                   FONT_SANSSERIF = 0x10, FONT_SERIF = 0x20, FONT_PROPORTIONAL = 0x40, FONT_MONOSPACED = 0x80,
                   FONT_SMALLCAPS = 0x100, FONT_UNDERLINE = 0x200;

#pragma pack(push, 2)
struct BoundingRect { int32_t left, top, right, bottom; };

// One letter, as ImGearRecPage marshals it (Recognition.Interop.NativeLetter). packed
struct RecLetter {
    int32_t left, top, right, bottom;  // box in image pixels, right and bottom inclusive
    uint16_t code;                     // UTF-16 code unit
    uint16_t baseline;                 // y of the baseline in image pixels
    uint16_t capHeight;                // capital letter height in pixels
    uint16_t makeup;                   // MAKEUP_* flags
    uint16_t font;                     // FONT_* flags
    uint16_t rejected;                 // nonzero: the engine rejects the letter
    int32_t language;                  // ImGearRecLanguage
};

// ImageHeaders.ImageHeader. packed
struct ImageHeader {
    uint32_t width, height;
    uint32_t xres, yres;
    uint32_t bytesPerLine;
    int32_t isPalette;
    uint16_t bitsPerPixel;
};

typedef int32_t (*WordCheckFn)(int32_t zoneIndex, const char16_t* word, int32_t* opinion, void* userData);

// ImageHeaders.ZoneInfo. packed
struct ZoneInfo {
    BoundingRect rect;
    int32_t type;               // ImGearRecZoneType (DOCUMENT = 3)
    uint32_t userData;
    uint32_t chkControl;        // ImGearRecZoneCheckingFlags
    int32_t fillingMethod;      // ImGearRecFillingMethod
    int32_t recognitionModule;  // ImGearRecRecognitionModule
    int32_t filter;             // ImGearRecFilter
    WordCheckFn checkFn;
    char chkSect[16];
};

// ImageHeaders.NativeInitInfo, one a module, indexed by ImGearRecModule. packed
struct InitInfo { int32_t version; uint32_t initError; };

// ImageHeaders.ModuleInfo (output format information). packed
struct ModuleInfo { char name[64]; char dll[16]; char ext[8]; };

// ImageHeaders.RecognitionStats. packed
struct Stats {
    int32_t chrNumber, wordNumber, chrRejected, correctedWord;
    int32_t recognitionTime, readingTime, scanTime, preprocTime, decompTime;
};

struct ProgressInfo { int32_t processId, percent; };
#pragma pack(pop)

typedef int32_t (*ProgressFn)(ProgressInfo* info, void* userData);

// An engine image; its address is the handle the managed side holds (kRecFreeImg deletes it).
struct Image {
    uint32_t width = 0, height = 0, xres = 0, yres = 0;
    uint16_t bpp = 0;            // 1, 4, 8 or 24
    uint32_t stride = 0;         // bytes of one row in bits
    std::vector<uint8_t> bits;   // rows top-down; 1 bpp: first pixel in the high bit, 1 = black;
                                 // 8 bpp: palette index, or grey level without a palette; 24 bpp: B, G, R
    bool hasPalette = false;
    std::vector<uint8_t> palette;  // R, G, B triples when hasPalette
    std::vector<RecLetter> letters;
    bool lettersFinal = false;     // set by kRecSetLetters with LTS_FINAL; kept by kRecRecognize
    std::vector<ZoneInfo> userZones;
    std::vector<ZoneInfo> ocrZones;
};

// One settings collection (id 0 is the default one). Settings are kept by name in `values`;
// a name that is not there has its default, so an empty map is the default settings.
struct Collection {
    std::map<std::string, std::string> values;
    ProgressFn progress = nullptr;
    void* progressData = nullptr;
    Stats stats{};
};

// Defined in kernelapi.dll, exported for RecAPIPlus.dll.
ENG_SHARED Collection* findCollection(int32_t hROC);            // nullptr when there is no such collection
ENG_SHARED std::string getSetting(int32_t hROC, const std::string& name, const std::string& fallback);
ENG_SHARED int32_t getIntSetting(int32_t hROC, const std::string& name, int32_t fallback);
ENG_SHARED void setSetting(int32_t hROC, const std::string& name, const std::string& value);
// Reports progress to the collection's callback; returns nonzero when the caller asked to abort.
ENG_SHARED int32_t reportProgress(int32_t hROC, int32_t process, int32_t percent);
// Live images: every Image is made by newImage and released by freeImage; isImage checks a handle.
ENG_SHARED Image* newImage();
ENG_SHARED bool isImage(const void* handle);
ENG_SHARED void freeImage(Image* image);
// Drops what the engine holds: every collection but the default one, which returns to defaults.
ENG_SHARED void quitEngine();

}  // namespace eng
