// Stand-in for the native recognition engine (kernelapi.dll): the user dictionary of a settings
// collection (sections of words and regular expressions) and its text file.
#include "kernel.h"
#include <fstream>
#include <regex>

using namespace eng;

// Dictionary file: a header line, then "[section]" lines each followed by its items, one a line:
// "W " and a word or "R " and a regular expression (UTF-8, escaped).
static const char* dictHeader = "[recognition engine user dictionary]";

static UserDict* dictionary(int32_t hROC, int32_t& rc) {
    rc = findCollection(hROC) ? REC_OK : STSMN_HANDLE_ERR;
    UserDict* dict = rc ? nullptr : session(hROC).dict.get();
    if (!rc && !dict) rc = SPL_NOINIT_ERR;
    return dict;
}

static std::string sectionName(const UserDict& dict, const char* section) {
    return section ? section : dict.defaultSection;
}

static int32_t loadDictionary(const char* path, UserDict& dict) {
    std::ifstream file(path);
    if (!file) return SPL_FOPEN_ERR;
    std::string line, section;
    if (!std::getline(file, line) || line != dictHeader) return SPL_BADFILEFORMAT_ERR;
    while (std::getline(file, line)) {
        if (line.empty()) continue;
        if (line.size() >= 2 && line.front() == '[' && line.back() == ']') {
            section = unescape(line.substr(1, line.size() - 2));
            dict.sections[section];
        } else if (line.size() >= 2 && (line[0] == 'W' || line[0] == 'R') && line[1] == ' ') {
            dict.sections[section].push_back(DictItem{toUtf16(unescape(line.substr(2))), line[0] == 'R'});
        } else {
            return SPL_BADFILEFORMAT_ERR;
        }
    }
    return REC_OK;
}

// A null path makes a new empty dictionary; the default section is created when missing.
REC_API int32_t kRecSetUserDictionary(int32_t hROC, const char* path, const char* defaultSection) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    std::unique_ptr<UserDict> dict(new UserDict);
    if (path)
        if (int32_t rc = loadDictionary(path, *dict)) return rc;
    dict->defaultSection = defaultSection ? defaultSection : "Default";
    dict->sections[dict->defaultSection];
    session(hROC).dict = std::move(dict);
    return REC_OK;
}

REC_API int32_t kRecOpenMaintenanceUD(int32_t hROC) {
    int32_t rc;
    if (UserDict* dict = dictionary(hROC, rc)) dict->maintenance = true;
    return rc;
}

REC_API int32_t kRecCloseMaintenanceUD(int32_t hROC) {
    int32_t rc;
    if (UserDict* dict = dictionary(hROC, rc)) dict->maintenance = false;
    return rc;
}

REC_API int32_t kRecGetUDState(int32_t hROC, int32_t* changed) {
    int32_t rc;
    if (UserDict* dict = dictionary(hROC, rc)) *changed = dict->changed ? 1 : 0;
    return rc;
}

REC_API int32_t kRecSaveUD(int32_t hROC, const char* path, int32_t) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    std::ofstream file(path ? path : "");
    if (!file) return SPL_FOPEN_ERR;
    file << dictHeader << "\n";
    for (const auto& section : dict->sections) {
        file << "[" << escape(section.first) << "]\n";
        for (const DictItem& item : section.second)
            file << (item.regExp ? "R " : "W ") << escape(toUtf8(item.text)) << "\n";
    }
    if (!file.flush()) return SPL_FWRITE_ERR;
    dict->changed = false;
    return REC_OK;
}

REC_API int32_t kRecAddItemUD(int32_t hROC, const char* section, const char16_t* text, int32_t isRegExp) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    DictItem item{fromPtr(text), isRegExp != 0};
    if (item.regExp) {
        std::u16string& t = item.text;
        try {
            std::wregex check(std::wstring(t.begin(), t.end()));
        } catch (const std::regex_error&) {
            return SPL_REGEXP_SYNTAX_ERR;
        }
    }
    std::vector<DictItem>& items = dict->sections[sectionName(*dict, section)];
    for (const DictItem& old : items)
        if (old.text == item.text && old.regExp == item.regExp) return SPL_DUPWORD_ERR;
    items.push_back(item);
    dict->changed = true;
    return REC_OK;
}

REC_API int32_t kRecDeleteItemUD(int32_t hROC, const char* section, const char16_t* text, int32_t isRegExp) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    auto found = dict->sections.find(sectionName(*dict, section));
    if (found == dict->sections.end()) return SPL_NOTFOUND_ERR;
    std::vector<DictItem>& items = found->second;
    std::u16string key = fromPtr(text);
    for (auto it = items.begin(); it != items.end(); ++it) {
        if (it->text == key && it->regExp == (isRegExp != 0)) {
            items.erase(it);
            dict->changed = true;
            return REC_OK;
        }
    }
    return SPL_NOTFOUND_ERR;
}

REC_API int32_t kRecGetNextItemUD(int32_t hROC, char16_t* buffer, int32_t size, uint32_t* isRegExp) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    auto found = dict->sections.find(dict->itemSection);
    if (found == dict->sections.end() || dict->itemPos >= found->second.size()) return SPL_NOMORE_WARN;
    const DictItem& item = found->second[dict->itemPos++];
    copyOut(buffer, size, item.text);
    *isRegExp = item.regExp ? 1 : 0;
    return REC_OK;
}

REC_API int32_t kRecGetFirstItemUD(int32_t hROC, const char* section, char16_t* buffer, int32_t size,
                                   uint32_t* isRegExp) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    dict->itemSection = sectionName(*dict, section);
    dict->itemPos = 0;
    return kRecGetNextItemUD(hROC, buffer, size, isRegExp);
}

REC_API int32_t kRecGetNextSectionUD(int32_t hROC, char* buffer, int32_t size) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    auto next = dict->sectionStarted ? dict->sections.upper_bound(dict->sectionPos) : dict->sections.begin();
    if (next == dict->sections.end()) return SPL_NOMORE_WARN;
    dict->sectionPos = next->first;
    dict->sectionStarted = true;
    copyOut(buffer, size, next->first);
    return REC_OK;
}

REC_API int32_t kRecGetFirstSectionUD(int32_t hROC, char* buffer, int32_t size) {
    int32_t rc;
    UserDict* dict = dictionary(hROC, rc);
    if (!dict) return rc;
    dict->sectionStarted = false;
    return kRecGetNextSectionUD(hROC, buffer, size);
}
