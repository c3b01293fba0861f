// Stand-in for the native recognition engine (kernelapi.dll): what the kernel's own source files
// share with each other beyond engine.h. Not used by RecAPIPlus.dll.
#pragma once
#include "engine.h"
#include <map>
#include <memory>
#include <string>
#include <vector>

namespace eng {

// Managed language enum values used here
constexpr int32_t LANG_ENG = 0, LANG_COUNT = 127;  // the managed language mask has 127 slots
// Managed filling method, zone type and process enum values used here
constexpr int32_t FM_DEFAULT = 0, FM_OMNIFONT = 1, FM_NO_OCR = 16;
constexpr int32_t ZT_FLOW = 0, ZT_GRAPHIC = 2, ZT_DOCUMENT = 3, ZT_IGNORE = 4;
constexpr int32_t PROC_IMGPREPROCESS = 2, PROC_DECOMPOSITION = 3, PROC_RECOGNITION1 = 4;

// Setting names (values in Collection::values) and their defaults
#define KEY_LANGUAGES "Kernel.Languages"          // enabled language values, comma separated
#define KEY_LANGUAGESPLUS "Kernel.LanguagesPlus"
#define KEY_FILLINGMETHOD "Kernel.DefaultFillingMethod"
#define KEY_SINGLECOLUMN "Kernel.ForceSingleColumn"

// A user dictionary item and dictionary (one a collection).
struct DictItem { std::u16string text; bool regExp; };
struct UserDict {
    std::string defaultSection;
    std::map<std::string, std::vector<DictItem>> sections;
    bool changed = false, maintenance = false;
    std::string sectionPos, itemSection;  // enumeration positions
    size_t itemPos = 0;
    bool sectionStarted = false;
};

// Per-collection state that is not a setting.
struct Session {
    int32_t direction = 0, padding = 1, colorOrder = 1;  // kRecSetImgFormat: TOP_DOWN, byte rows, BGR
    std::unique_ptr<Image> writing;                       // kRecStartWriteImg .. kRecStopWriteImg
    uint32_t writeRow = 0, writeBytes = 0;
    Image* reading = nullptr;                             // kRecStartReadImg .. kRecStopReadImg
    uint32_t readRow = 0;
    std::unique_ptr<UserDict> dict;
};
// An integer setting of a collection, refused (STSMN_HANDLE_ERR) for an unknown collection.
int32_t setInt(int32_t hROC, const char* key, int32_t value);
int32_t getInt(int32_t hROC, const char* key, int32_t fallback, int32_t* value);

Session& session(int32_t hROC);   // the caller has checked that the collection exists
void dropSessions(int32_t hROC);  // hROC < 0: all of them

// Languages: managed enum value <-> member name <-> Tesseract code.
struct Language { int32_t value; const char* name; const char* code; };
const std::vector<Language>& languages();
const Language* languageByValue(int32_t value);
const Language* languageByName(const std::string& name);
const Language* languageByCode(const std::string& code);
std::string tessdataDir();
bool installed(const Language& lang);
std::vector<int32_t> enabledLanguages(int32_t hROC);  // the mask, as values
std::string tesseractLanguages(int32_t hROC);         // "eng+fra", installed languages only

// Text helpers
std::u16string toUtf16(const std::string& utf8);
std::string toUtf8(const std::u16string& utf16);
std::u16string fromPtr(const char16_t* text);  // NUL-terminated, may be null
void copyOut(char* buffer, int32_t size, const std::string& text);
void copyOut(char16_t* buffer, int32_t size, const std::u16string& text);
std::string escape(const std::string& text);  // \ = and newlines, for the text files
std::string unescape(const std::string& text);

void countLetters(Stats& stats, const std::vector<RecLetter>& letters);  // chr/word/rejected counts
void quitOcr();                                               // releases the Tesseract engine

}  // namespace eng
