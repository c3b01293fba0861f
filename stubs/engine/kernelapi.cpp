// Stand-in for the native recognition engine (kernelapi.dll): engine state shared with
// RecAPIPlus.dll (settings collections, images, progress), the settings entry points, languages,
// modules, error texts and start/stop.
#include "kernel.h"
#include <tesseract/baseapi.h>
#include <cstdio>
#include <cstdlib>
#include <fstream>
#include <mutex>
#include <set>
#include <sstream>
#include <sys/stat.h>

namespace eng {
namespace {
std::map<int32_t, Collection>& collections() {
    static std::map<int32_t, Collection> all{{0, Collection{}}};
    return all;
}
int32_t nextCollection = 1;
std::set<const void*> liveImages;
std::mutex imageMutex;  // images are also freed from the managed finalizer thread
std::map<int32_t, Session> sessions;
}  // namespace

Collection* findCollection(int32_t hROC) {
    auto it = collections().find(hROC);
    return it == collections().end() ? nullptr : &it->second;
}

std::string getSetting(int32_t hROC, const std::string& name, const std::string& fallback) {
    Collection* c = findCollection(hROC);
    if (!c) return fallback;
    auto it = c->values.find(name);
    return it == c->values.end() ? fallback : it->second;
}

int32_t getIntSetting(int32_t hROC, const std::string& name, int32_t fallback) {
    std::string value = getSetting(hROC, name, "");
    return value.empty() ? fallback : (int32_t)std::strtol(value.c_str(), nullptr, 10);
}

void setSetting(int32_t hROC, const std::string& name, const std::string& value) {
    if (Collection* c = findCollection(hROC)) c->values[name] = value;
}

int32_t reportProgress(int32_t hROC, int32_t process, int32_t percent) {
    Collection* c = findCollection(hROC);
    if (!c || !c->progress) return 0;
    ProgressInfo info{process, percent};
    return c->progress(&info, c->progressData);
}

Image* newImage() {
    std::lock_guard<std::mutex> lock(imageMutex);
    Image* image = new Image;
    liveImages.insert(image);
    return image;
}

bool isImage(const void* handle) {
    std::lock_guard<std::mutex> lock(imageMutex);
    return handle && liveImages.count(handle);
}

void freeImage(Image* image) {
    std::lock_guard<std::mutex> lock(imageMutex);
    liveImages.erase(image);
    delete image;
}

void quitEngine() {
    collections().clear();
    collections()[0] = Collection{};
    dropSessions(-1);
    quitOcr();
}

Session& session(int32_t hROC) { return sessions[hROC]; }

void dropSessions(int32_t hROC) {
    if (hROC < 0) sessions.clear();
    else sessions.erase(hROC);
}

// ---- text helpers

std::u16string toUtf16(const std::string& utf8) {
    std::u16string out;
    for (size_t i = 0; i < utf8.size();) {
        unsigned char c = utf8[i];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        uint32_t cp = extra == 0 ? c : c & (0x3F >> extra);
        for (int k = 1; k <= extra && i + k < utf8.size(); k++) cp = (cp << 6) | (utf8[i + k] & 0x3F);
        i += extra + 1;
        if (cp >= 0x10000) {
            cp -= 0x10000;
            out += (char16_t)(0xD800 + (cp >> 10));
            out += (char16_t)(0xDC00 + (cp & 0x3FF));
        } else {
            out += (char16_t)cp;
        }
    }
    return out;
}

std::string toUtf8(const std::u16string& utf16) {
    std::string out;
    for (size_t i = 0; i < utf16.size(); i++) {
        uint32_t cp = utf16[i];
        if (cp >= 0xD800 && cp < 0xDC00 && i + 1 < utf16.size())
            cp = 0x10000 + ((cp - 0xD800) << 10) + (utf16[++i] - 0xDC00);
        if (cp < 0x80) {
            out += (char)cp;
        } else if (cp < 0x800) {
            out += (char)(0xC0 | (cp >> 6));
            out += (char)(0x80 | (cp & 0x3F));
        } else if (cp < 0x10000) {
            out += (char)(0xE0 | (cp >> 12));
            out += (char)(0x80 | ((cp >> 6) & 0x3F));
            out += (char)(0x80 | (cp & 0x3F));
        } else {
            out += (char)(0xF0 | (cp >> 18));
            out += (char)(0x80 | ((cp >> 12) & 0x3F));
            out += (char)(0x80 | ((cp >> 6) & 0x3F));
            out += (char)(0x80 | (cp & 0x3F));
        }
    }
    return out;
}

std::u16string fromPtr(const char16_t* text) { return text ? std::u16string(text) : std::u16string(); }

void copyOut(char* buffer, int32_t size, const std::string& text) {
    if (!buffer || size <= 0) return;
    size_t n = std::min(text.size(), (size_t)size - 1);
    text.copy(buffer, n);
    buffer[n] = 0;
}

void copyOut(char16_t* buffer, int32_t size, const std::u16string& text) {
    if (!buffer || size <= 0) return;
    size_t n = std::min(text.size(), (size_t)size - 1);
    text.copy(buffer, n);
    buffer[n] = 0;
}

std::string escape(const std::string& text) {
    std::string out;
    for (char c : text) {
        if (c == '\\') out += "\\\\";
        else if (c == '\n') out += "\\n";
        else if (c == '=') out += "\\e";
        else out += c;
    }
    return out;
}

std::string unescape(const std::string& text) {
    std::string out;
    for (size_t i = 0; i < text.size(); i++) {
        if (text[i] != '\\' || i + 1 == text.size()) { out += text[i]; continue; }
        char c = text[++i];
        out += c == 'n' ? '\n' : c == 'e' ? '=' : c;
    }
    return out;
}

// ---- languages

const std::vector<Language>& languages() {
    static const std::vector<Language> table = {
        {0, "ENG", "eng"}, {1, "GER", "deu"}, {2, "FRE", "fra"}, {3, "DUT", "nld"}, {4, "NOR", "nor"},
        {5, "SWE", "swe"}, {6, "FIN", "fin"}, {7, "DAN", "dan"}, {8, "ICE", "isl"}, {9, "POR", "por"},
        {10, "SPA", "spa"}, {11, "CAT", "cat"}, {12, "GAL", "glg"}, {13, "ITA", "ita"}, {14, "MAL", "mlt"},
        {15, "GRE", "ell"}, {16, "POL", "pol"}, {17, "CZH", "ces"}, {18, "SLK", "slk"}, {19, "HUN", "hun"},
        {20, "SLN", "slv"}, {21, "CRO", "hrv"}, {22, "ROM", "ron"}, {23, "ALB", "sqi"}, {24, "TUR", "tur"},
        {25, "EST", "est"}, {26, "LAT", "lav"}, {27, "LIT", "lit"}, {28, "ESP", "epo"},
        {29, "SRL", "srp_latn"}, {30, "SRB", "srp"}, {31, "MAC", "mkd"}, {33, "BUL", "bul"},
        {34, "BEL", "bel"}, {35, "UKR", "ukr"}, {36, "RUS", "rus"}, {39, "AFR", "afr"}, {41, "BAS", "eus"},
        {44, "BRE", "bre"}, {52, "FAR", "fao"}, {54, "FRI", "fry"}, {56, "GLI", "gle"}, {57, "GLS", "gla"},
        {63, "IND", "ind"}, {70, "KUR", "kmr"}, {71, "LTN", "lat"}, {73, "LUX", "ltz"}, {77, "MAO", "mri"},
        {78, "MAY", "msa"}, {84, "OCC", "oci"}, {89, "QUE", "que"}, {104, "SUN", "sun"}, {105, "SWA", "swa"},
        {107, "TAG", "tgl"}, {110, "TON", "ton"}, {113, "WEL", "cym"}, {119, "JPN", "jpn"},
        {120, "CHS", "chi_sim"}, {121, "CHT", "chi_tra"}, {122, "KRN", "kor"}};
    return table;
}

const Language* languageByValue(int32_t value) {
    for (const Language& l : languages()) if (l.value == value) return &l;
    return nullptr;
}

const Language* languageByName(const std::string& name) {
    for (const Language& l : languages()) if (name == l.name) return &l;
    return nullptr;
}

const Language* languageByCode(const std::string& code) {
    for (const Language& l : languages()) if (code == l.code) return &l;
    return nullptr;
}

std::string tessdataDir() {
    const char* prefix = std::getenv("TESSDATA_PREFIX");
    return prefix && *prefix ? prefix : "/usr/share/tesseract-ocr/5/tessdata";
}

bool installed(const Language& lang) {
    struct stat st;
    return stat((tessdataDir() + "/" + lang.code + ".traineddata").c_str(), &st) == 0;
}

std::vector<int32_t> enabledLanguages(int32_t hROC) {
    std::vector<int32_t> values;
    std::stringstream list(getSetting(hROC, KEY_LANGUAGES, "0"));
    for (std::string item; std::getline(list, item, ',');)
        if (!item.empty()) values.push_back(std::atoi(item.c_str()));
    return values;
}

std::string tesseractLanguages(int32_t hROC) {
    std::vector<const Language*> chosen;
    for (int32_t value : enabledLanguages(hROC)) chosen.push_back(languageByValue(value));
    std::stringstream plus(getSetting(hROC, KEY_LANGUAGESPLUS, ""));
    for (std::string name; plus >> name;) chosen.push_back(languageByName(name));
    std::string codes;
    for (const Language* l : chosen) {
        if (!l || !installed(*l) || ("+" + codes + "+").find(std::string("+") + l->code + "+") != std::string::npos)
            continue;
        codes += (codes.empty() ? "" : "+") + std::string(l->code);
    }
    return codes.empty() ? "eng" : codes;
}

}  // namespace eng

using namespace eng;

// ---- start and stop

REC_API int32_t kRecInit(const char*, const char*) { return REC_OK; }

REC_API int32_t kRecQuit() {
    quitEngine();
    return REC_OK;
}

REC_API int32_t kRecSetLicense(const char*, const char*) { return API_LICENSE_ERR; }

// ---- settings collections

REC_API int32_t kRecCreateSettingsCollection(int32_t) {
    int32_t id = nextCollection++;
    collections()[id] = Collection{};
    return id;
}

REC_API int32_t kRecDeleteSettingsCollection(int32_t hROC) {
    if (hROC == 0 || !findCollection(hROC)) return STSMN_HANDLE_ERR;
    collections().erase(hROC);
    dropSessions(hROC);
    return REC_OK;
}

REC_API int32_t kRecSetDefaults(int32_t hROC) {
    Collection* c = findCollection(hROC);
    if (!c) return STSMN_HANDLE_ERR;
    c->values.clear();
    return REC_OK;
}

static const char* settingsHeader = "[recognition engine settings]";

REC_API int32_t kRecSaveSettings(int32_t hROC, const char* path) {
    Collection* c = findCollection(hROC);
    if (!c) return STSMN_HANDLE_ERR;
    std::ofstream file(path ? path : "");
    if (!file) return FILE_OPEN_ERR;
    file << settingsHeader << "\n";
    for (const auto& value : c->values) file << escape(value.first) << "=" << escape(value.second) << "\n";
    return file.flush() ? REC_OK : FILE_WRITE_ERR;
}

REC_API int32_t kRecLoadSettings(int32_t hROC, const char* path) {
    Collection* c = findCollection(hROC);
    if (!c) return STSMN_HANDLE_ERR;
    std::ifstream file(path ? path : "");
    if (!file) return FILE_NOTFOUND_ERR;
    std::string line;
    if (!std::getline(file, line) || line != settingsHeader) return STSMN_INVALIDFILE_ERR;
    std::map<std::string, std::string> values;
    while (std::getline(file, line)) {
        if (line.empty()) continue;
        size_t eq = line.find('=');
        if (eq == std::string::npos) return STSMN_INVALIDFILE_ERR;
        values[unescape(line.substr(0, eq))] = unescape(line.substr(eq + 1));
    }
    c->values = values;
    return REC_OK;
}

// Named settings: the handle is the registered name; every named setting is an integer (type 0).
static std::set<std::string> namedSettings;

REC_API int32_t kRecSettingGetHandle(void*, const char* name, void** handle, int32_t* type) {
    if (!name) return API_PARAMETER_ERR;
    *handle = (void*)&*namedSettings.insert(name).first;
    *type = 0;
    return REC_OK;
}

REC_API int32_t kRecSettingGetInt(int32_t hROC, void* handle, int32_t* value) {
    return getInt(hROC, ((const std::string*)handle)->c_str(), 0, value);
}

REC_API int32_t kRecSettingSetInt(int32_t hROC, void* handle, int32_t value) {
    return setInt(hROC, ((const std::string*)handle)->c_str(), value);
}

// Integer settings with their defaults.
int32_t eng::setInt(int32_t hROC, const char* key, int32_t value) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    setSetting(hROC, key, std::to_string(value));
    return REC_OK;
}

int32_t eng::getInt(int32_t hROC, const char* key, int32_t fallback, int32_t* value) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    *value = getIntSetting(hROC, key, fallback);
    return REC_OK;
}

#define INT_SETTING(name, fallback)                                         \
    REC_API int32_t kRecSet##name(int32_t hROC, int32_t value) {            \
        return setInt(hROC, "Kernel." #name, value);                        \
    }                                                                       \
    REC_API int32_t kRecGet##name(int32_t hROC, int32_t* value) {           \
        return getInt(hROC, "Kernel." #name, fallback, value);              \
    }

INT_SETTING(Spell, 0)
INT_SETTING(SpellLanguage, LANG_ENG)
INT_SETTING(SpellCorrection, 0)
INT_SETTING(DefaultFilter, 0)                 // DEFAULT
INT_SETTING(DefaultFillingMethod, FM_OMNIFONT)
INT_SETTING(DecompMethod, 0)                  // AUTO
INT_SETTING(NongriddedTableDetect, 0)
INT_SETTING(ForceSingleColumn, 0)
INT_SETTING(RMTradeoff, 0)                    // ACCURATE
INT_SETTING(MorFaxed, 0)
INT_SETTING(ImgDeskew, 1)                     // NO
INT_SETTING(ImgDespeckleMode, 0)
INT_SETTING(ImgInvert, 0)                     // NO
INT_SETTING(ImgRotation, 1)                   // NO
INT_SETTING(ImgConvMode, 0)                   // AUTO
INT_SETTING(ImgBinarizationMode, 0)           // AUTO
INT_SETTING(ImgBrightness, 50)
INT_SETTING(ImgThreshold, 128)
INT_SETTING(ImgResolEnhancement, 0)           // NO
INT_SETTING(ImgSlope, 0)

// Text settings.
REC_API int32_t kRecSetFilterPlus(int32_t hROC, const char16_t* filter) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    setSetting(hROC, "Kernel.FilterPlus", toUtf8(fromPtr(filter)));
    return REC_OK;
}

REC_API int32_t kRecGetFilterPlus(int32_t hROC, char16_t* buffer, int32_t size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    copyOut(buffer, size, toUtf16(getSetting(hROC, "Kernel.FilterPlus", "")));
    return REC_OK;
}

REC_API int32_t kRecSetLanguagesPlus(int32_t hROC, const char16_t* text) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    std::string value = toUtf8(fromPtr(text));
    std::stringstream names(value);
    for (std::string name; names >> name;) {
        const Language* lang = languageByName(name);
        if (!lang || !installed(*lang)) return CHR_LANG_NOTFOUND_ERR;
    }
    setSetting(hROC, KEY_LANGUAGESPLUS, value);
    return REC_OK;
}

REC_API int32_t kRecGetLanguagesPlus(int32_t hROC, char16_t* buffer, int32_t size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    copyOut(buffer, size, toUtf16(getSetting(hROC, KEY_LANGUAGESPLUS, "")));
    return REC_OK;
}

REC_API int32_t kRecSetTrainingFileName(int32_t hROC, const char* name) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    setSetting(hROC, "Kernel.TrainingFileName", name ? name : "");
    return REC_OK;
}

REC_API int32_t kRecGetTrainingFileName(int32_t hROC, char* buffer, int32_t size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    copyOut(buffer, size, getSetting(hROC, "Kernel.TrainingFileName", ""));
    return REC_OK;
}

REC_API int32_t kRecSetVerticalDictionaries(int32_t hROC, const char* path, int32_t count) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    setSetting(hROC, "Kernel.VerticalDictionaries", path ? path : "");
    setSetting(hROC, "Kernel.VerticalDictionaryCount", std::to_string(count));
    return REC_OK;
}

// The managed side passes a 64-char buffer and the dictionary count (1), not the buffer size.
REC_API int32_t kRecGetVerticalDictionaries(int32_t hROC, char* buffer, int32_t, int32_t* count) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    copyOut(buffer, 64, getSetting(hROC, "Kernel.VerticalDictionaries", ""));
    *count = getIntSetting(hROC, "Kernel.VerticalDictionaryCount", 0);
    return REC_OK;
}

// ---- languages

REC_API int32_t kRecGetLanguages(int32_t hROC, int32_t* mask) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    std::fill(mask, mask + LANG_COUNT, 0);
    for (int32_t value : enabledLanguages(hROC))
        if (value >= 0 && value < LANG_COUNT) mask[value] = 1;
    return REC_OK;
}

REC_API int32_t kRecSetLanguages(int32_t hROC, const int32_t* mask) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    std::string list;
    for (int32_t i = 0; i < LANG_COUNT; i++)
        if (mask[i]) list += (list.empty() ? "" : ",") + std::to_string(i);
    setSetting(hROC, KEY_LANGUAGES, list);
    return REC_OK;
}

static size_t spellPosition = 0;

REC_API int32_t kRecGetNextSpellLanguage(int32_t* language) {
    while (spellPosition < languages().size()) {
        const Language& lang = languages()[spellPosition++];
        if (installed(lang)) {
            *language = lang.value;
            return REC_OK;
        }
    }
    return SPL_NOMORE_WARN;
}

REC_API int32_t kRecGetFirstSpellLanguage(int32_t* language) {
    spellPosition = 0;
    return kRecGetNextSpellLanguage(language);
}

// ---- modules: one InitInfo for each managed module enum value

REC_API int32_t kRecGetModulesInfo(void** modules, int32_t* count) {
    enum { API = 0, MOR = 1, DCM = 6, IMG = 7, CHR = 9, TXT = 10, SPL = 11, MGR = 14, MTX = 15,
           PLUS2W = 18, FRX = 19, PLUS3W = 20, ASN = 21, COUNT = 23 };
    static InitInfo info[COUNT];
    int major = 0, minor = 0, patch = 0;
    std::sscanf(tesseract::TessBaseAPI::Version(), "%d.%d.%d", &major, &minor, &patch);
    bool cjk = false;
    for (const char* name : {"CHS", "CHT", "JPN", "KRN"}) cjk = cjk || installed(*languageByName(name));
    for (int i = 0; i < COUNT; i++) {
        // Tesseract does the layout analysis and the omnifont recognition of every OCR module;
        // this library does images, zones, character sets, text output and the user dictionary.
        bool provided = i == API || i == MOR || i == DCM || i == IMG || i == CHR || i == TXT || i == SPL ||
                        i == MGR || i == MTX || i == PLUS2W || i == FRX || i == PLUS3W || (i == ASN && cjk);
        info[i].version = provided ? major * 100 + minor * 10 + patch : 0;
        info[i].initError = provided ? REC_OK : API_MODULEMISSING_ERR;
    }
    *modules = info;
    *count = COUNT;
    return REC_OK;
}

// ---- progress and statistics

REC_API int32_t kRecSetCBProgMon(int32_t hROC, ProgressFn callback, void* userData) {
    Collection* c = findCollection(hROC);
    if (!c) return STSMN_HANDLE_ERR;
    c->progress = callback;
    c->progressData = userData;
    return REC_OK;
}

REC_API int32_t kRecGetStatistics(int32_t hROC, Stats* stats) {
    Collection* c = findCollection(hROC);
    if (!c) return STSMN_HANDLE_ERR;
    *stats = c->stats;
    return REC_OK;
}

// ---- error texts

REC_API int32_t kRecGetErrorUIText(int32_t code, int32_t, const char*, char* buffer, int32_t* size) {
    static const std::map<int32_t, const char*> texts = {
        {REC_OK, "REC_OK: no error"},
        {API_INIT_ERR, "API_INIT_ERR: the engine could not be initialized"},
        {API_LICENSE_ERR, "API_LICENSE_ERR: no valid license"},
        {API_PARAMETER_ERR, "API_PARAMETER_ERR: invalid parameter"},
        {API_PROCESS_ABORTED_ERR, "API_PROCESS_ABORTED_ERR: the process was aborted"},
        {API_MODULEMISSING_ERR, "API_MODULEMISSING_ERR: a module is missing"},
        {NOT_IMPL_ERR, "NOT_IMPL_ERR: not implemented"},
        {FILE_NOTFOUND_ERR, "FILE_NOTFOUND_ERR: file not found"},
        {FILE_OPEN_ERR, "FILE_OPEN_ERR: the file cannot be opened"},
        {FILE_WRITE_ERR, "FILE_WRITE_ERR: the file cannot be written"},
        {FILE_SYNTAX_ERR, "FILE_SYNTAX_ERR: syntax error in the file"},
        {MEM_INVALIDPOINTER_ERR, "MEM_INVALIDPOINTER_ERR: invalid pointer"},
        {IMG_HANDLE_ERR, "IMG_HANDLE_ERR: invalid image handle"},
        {IMG_BITSPERPIXEL_ERR, "IMG_BITSPERPIXEL_ERR: unsupported bits per pixel"},
        {IMG_DPI_ERR, "IMG_DPI_ERR: invalid resolution"},
        {IMG_INVALIDOP_ERR, "IMG_INVALIDOP_ERR: invalid image operation"},
        {IMG_NOMORE_WARN, "IMG_NOMORE_WARN: no more image data"},
        {CHR_NOMORE_WARN, "CHR_NOMORE_WARN: no more items"},
        {CHR_LANG_NOTFOUND_ERR, "CHR_LANG_NOTFOUND_ERR: language not found or not installed"},
        {CHR_ILLEGALSETTING_ERR, "CHR_ILLEGALSETTING_ERR: illegal setting"},
        {CHR_ILLEGALCODE_ERR, "CHR_ILLEGALCODE_ERR: illegal code"},
        {SPL_NOMORE_WARN, "SPL_NOMORE_WARN: no more items"},
        {SPL_NOINIT_ERR, "SPL_NOINIT_ERR: no user dictionary is set"},
        {SPL_FOPEN_ERR, "SPL_FOPEN_ERR: the dictionary file cannot be opened"},
        {SPL_FWRITE_ERR, "SPL_FWRITE_ERR: the dictionary file cannot be written"},
        {SPL_BADFILEFORMAT_ERR, "SPL_BADFILEFORMAT_ERR: bad dictionary file format"},
        {SPL_DUPWORD_ERR, "SPL_DUPWORD_ERR: the item is already in the dictionary"},
        {SPL_NOTFOUND_ERR, "SPL_NOTFOUND_ERR: the item is not in the dictionary"},
        {SPL_REGEXP_SYNTAX_ERR, "SPL_REGEXP_SYNTAX_ERR: regular expression syntax error"},
        {STSMN_HANDLE_ERR, "STSMN_HANDLE_ERR: invalid settings handle"},
        {STSMN_INVALIDFILE_ERR, "STSMN_INVALIDFILE_ERR: invalid settings file"},
        {ZONE_NOTFOUND_ERR, "ZONE_NOTFOUND_ERR: zone not found"},
        {ZONE_FILE_ERR, "ZONE_FILE_ERR: zone file error"},
        {APIP_NOMORE_WARN, "APIP_NOMORE_WARN: no more items"},
        {APIP_PARAM_ERR, "APIP_PARAM_ERR: invalid parameter"},
        {PAGE_NOTFOUND_ERR, "PAGE_NOTFOUND_ERR: page not found"},
        {PAGE_HANDLE_ERR, "PAGE_HANDLE_ERR: invalid page handle"}};
    auto it = texts.find(code);
    char fallback[32];
    std::snprintf(fallback, sizeof fallback, "error 0x%08X", (uint32_t)code);
    std::string text = it != texts.end() ? it->second : fallback;
    *size = (int32_t)text.size() + 1;
    copyOut(buffer, *size, text);
    return REC_OK;
}
