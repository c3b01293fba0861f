// Stand-in for the native recognition engine (kernelapi.dll): output code pages (through iconv), the
// missing and rejection symbols, direct text output and the text writers RecAPIPlus.dll shares.
#include "output.h"
#include "kernel.h"
#include <iconv.h>
#include <algorithm>
#include <cstdio>
#include <cstring>
#include <set>
#include <sstream>

using namespace eng;

namespace {

constexpr int32_t CHR_CODELENGTH_ERR = (int32_t)2147795717u;
constexpr int32_t WRITEFOUTDOC = 8;

// ImGearRecOutputCodePageType
enum { CODEP_SPECIFIC = 1, CODEP_ASCII_BASED = 2, CODEP_ANSI_BASED = 3, CODEP_MAC_BASED = 4, CODEP_ASIAN = 6 };

struct CodePage { const char* name; const char* info; const char* charset; int32_t type; };
// The first one is the default. charset is both the iconv name and the XML/HTML encoding name.
const CodePage codePages[] = {
    {"Windows ANSI", "Windows Western European (code page 1252)", "WINDOWS-1252", CODEP_ANSI_BASED},
    {"Windows Central Europe", "Windows Central European (code page 1250)", "WINDOWS-1250", CODEP_ANSI_BASED},
    {"Windows Cyrillic", "Windows Cyrillic (code page 1251)", "WINDOWS-1251", CODEP_ANSI_BASED},
    {"Windows Greek", "Windows Greek (code page 1253)", "WINDOWS-1253", CODEP_ANSI_BASED},
    {"Windows Turkish", "Windows Turkish (code page 1254)", "WINDOWS-1254", CODEP_ANSI_BASED},
    {"Windows Baltic", "Windows Baltic (code page 1257)", "WINDOWS-1257", CODEP_ANSI_BASED},
    {"DOS Latin US", "DOS United States (code page 437)", "IBM437", CODEP_ASCII_BASED},
    {"DOS Latin 1", "DOS Western European (code page 850)", "IBM850", CODEP_ASCII_BASED},
    {"DOS Latin 2", "DOS Central European (code page 852)", "IBM852", CODEP_ASCII_BASED},
    {"DOS Cyrillic Russian", "DOS Cyrillic Russian (code page 866)", "IBM866", CODEP_ASCII_BASED},
    {"ISO Latin 1", "ISO 8859-1 Western European", "ISO-8859-1", CODEP_SPECIFIC},
    {"ISO Latin 2", "ISO 8859-2 Central European", "ISO-8859-2", CODEP_SPECIFIC},
    {"Macintosh Roman", "Macintosh Roman", "MACINTOSH", CODEP_MAC_BASED},
    {"UTF-8", "Unicode UTF-8", "UTF-8", CODEP_SPECIFIC},
    {"Shift JIS", "Japanese Shift JIS", "SHIFT_JIS", CODEP_ASIAN},
};
size_t nextCodePage = 0;  // position of the kRecGetFirst/NextCodePage enumeration

const CodePage* findCodePage(const std::string& name) {
    for (const CodePage& cp : codePages)
        if (name == cp.name) return &cp;
    return nullptr;
}

const CodePage& currentCodePage(int32_t hROC) {
    const CodePage* cp = findCodePage(getSetting(hROC, "CodePage", codePages[0].name));
    return cp ? *cp : codePages[0];
}

int32_t putName(char* buffer, int32_t size, const std::string& text) {
    if (!buffer || size <= (int32_t)text.size()) return API_PARAMETER_ERR;
    memcpy(buffer, text.c_str(), text.size() + 1);
    return REC_OK;
}

// One iconv conversion descriptor.
struct Converter {
    iconv_t cd;
    Converter(const char* to, const char* from) : cd(iconv_open(to, from)) {}
    ~Converter() { if (cd != (iconv_t)-1) iconv_close(cd); }
    // Converts from in (inSize bytes) into out (outSize bytes); sets the bytes used and made.
    // Returns 0, or the errno of a conversion that stopped early.
    int run(const void* in, size_t inSize, void* out, size_t outSize, size_t& used, size_t& made) {
        char* src = (char*)in; char* dst = (char*)out;
        size_t srcLeft = inSize, dstLeft = outSize;
        int err = iconv(cd, &src, &srcLeft, &dst, &dstLeft) == (size_t)-1 ? errno : 0;
        iconv(cd, nullptr, nullptr, nullptr, nullptr);
        used = inSize - srcLeft; made = outSize - dstLeft;
        return err;
    }
};

// Text in the code page: a character the code page lacks becomes the missing symbol (or '?').
std::string encode(const std::u16string& text, const CodePage& cp, char16_t missing) {
    Converter conv(cp.charset, "UTF-16LE");
    std::string out;
    auto put = [&](const char16_t* ch, size_t units) {
        char buffer[16]; size_t used, made;
        if (conv.run(ch, units * 2, buffer, sizeof buffer, used, made) != 0) return false;
        out.append(buffer, made);
        return true;
    };
    for (size_t i = 0; i < text.size(); i++) {
        size_t units = text[i] >= 0xD800 && text[i] < 0xDC00 && i + 1 < text.size() ? 2 : 1;
        if (!put(&text[i], units) && !put(&missing, 1)) out += '?';
        i += units - 1;
    }
    return out;
}

// The letters each language can produce besides digits and ASCII punctuation; latin languages also
// produce A-Z and a-z. ImGearRecLanguage values.
struct Alphabet { int32_t language; bool latin; const char16_t* letters; };
const Alphabet alphabets[] = {
    {0, true, u""},                                                       // ENG
    {1, true, u"ÄÖÜäöüß"},                                                // GER
    {2, true, u"ÀÂÆÇÉÈÊËÎÏÔŒÙÛÜŸàâæçéèêëîïôœùûüÿ"},                        // FRE
    {3, true, u"ÉËÏÓÖÜéëïóöü"},                                           // DUT
    {4, true, u"ÆØÅæøå"},                                                 // NOR
    {5, true, u"ÅÄÖåäö"},                                                 // SWE
    {6, true, u"ÅÄÖåäö"},                                                 // FIN
    {7, true, u"ÆØÅæøå"},                                                 // DAN
    {8, true, u"ÁÐÉÍÓÚÝÞÆÖáðéíóúýþæö"},                                   // ICE
    {9, true, u"ÁÂÃÀÇÉÊÍÓÔÕÚáâãàçéêíóôõú"},                              // POR
    {10, true, u"ÁÉÍÑÓÚÜáéíñóúü¿¡"},                                      // SPA
    {13, true, u"ÀÈÉÌÒÙàèéìòù"},                                          // ITA
    {15, false, u"ΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩαβγδεζηθικλμνξοπρστυφχψωςάέήίόύώ"},  // GRE
    {16, true, u"ĄĆĘŁŃÓŚŹŻąćęłńóśźż"},                                    // POL
    {17, true, u"ÁČĎÉĚÍŇÓŘŠŤÚŮÝŽáčďéěíňóřšťúůýž"},                        // CZH
    {19, true, u"ÁÉÍÓÖŐÚÜŰáéíóöőúüű"},                                    // HUN
    {24, true, u"ÇĞİÖŞÜçğıöşü"},                                          // TUR
    {36, false, u"АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯабвгдеёжзийклмнопрстуфхцчшщъыьэюя"},  // RUS
};

// The characters the collection's recognition settings can produce: those of the enabled languages
// (the language mask and LanguagesPlus) and the characters of FilterPlus.
std::set<char16_t> producibleCharacters(int32_t hROC) {
    std::set<char16_t> chars;
    for (char16_t c = 0x21; c < 0x7F; c++)
        if (!((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))) chars.insert(c);
    std::vector<int32_t> languages = enabledLanguages(hROC);
    std::stringstream plus(getSetting(hROC, KEY_LANGUAGESPLUS, ""));
    for (std::string name; plus >> name;)
        if (const Language* l = languageByName(name)) languages.push_back(l->value);
    for (int32_t language : languages)
        for (const Alphabet& a : alphabets) {
            if (a.language != language) continue;
            if (a.latin)
                for (char16_t c = 'A'; c <= 'Z'; c++) chars.insert({c, char16_t(c + 32)});
            for (const char16_t* p = a.letters; *p; p++) chars.insert(*p);
        }
    for (char16_t c : toUtf16(getSetting(hROC, "Kernel.FilterPlus", "")))
        if (c != ' ') chars.insert(c);
    return chars;
}

// The recognized text of a page as lines of words.
struct Word { std::u16string text; BoundingRect box; };
struct Line { std::vector<Word> words; bool endsParagraph = false; };
struct Page { std::vector<Line> lines; uint32_t width, height; double pitch = 1; };

// Space letters separate words; a letter with MAKEUP_ENDOFLINE ends a line, one with the end of a
// paragraph, zone, cell or page ends a paragraph. A rejected letter is the rejection symbol.
Page readPage(const Image& image, char16_t rejection) {
    Page page;
    page.width = image.width; page.height = image.height;
    Word word; Line line;
    auto endWord = [&] {
        if (!word.text.empty()) line.words.push_back(word);
        word = Word();
    };
    auto endLine = [&](bool paragraph) {
        endWord();
        if (!line.words.empty()) page.lines.push_back(line);
        if (paragraph && !page.lines.empty()) page.lines.back().endsParagraph = true;
        line = Line();
    };
    for (const RecLetter& l : image.letters) {
        if (l.code == '\n' || l.code == '\r') endLine(false);
        else if (l.code == ' ' || l.code == '\t') endWord();
        else {
            BoundingRect& b = word.box;
            if (word.text.empty()) b = {l.left, l.top, l.right, l.bottom};
            b = {std::min(b.left, l.left), std::min(b.top, l.top), std::max(b.right, l.right), std::max(b.bottom, l.bottom)};
            word.text += l.rejected ? rejection : (char16_t)l.code;
        }
        if (l.makeup & (MAKEUP_ENDOFPARA | MAKEUP_ENDOFZONE | MAKEUP_ENDOFCELL | MAKEUP_ENDOFPAGE)) endLine(true);
        else if (l.makeup & MAKEUP_ENDOFLINE) endLine(false);
        else if (l.makeup & MAKEUP_ENDOFWORD) endWord();
    }
    endLine(true);
    // The character pitch: the width of the lines over the characters in them, spaces included.
    int64_t width = 0, chars = 0;
    for (const Line& l : page.lines) {
        width += l.words.back().box.right - l.words.front().box.left + 1;
        chars += l.words.size() - 1;
        for (const Word& w : l.words) chars += w.text.size();
    }
    if (width > 0) page.pitch = (double)width / chars;
    return page;
}

std::u16string toU16(const std::string& ascii) { return std::u16string(ascii.begin(), ascii.end()); }

std::u16string escapeXml(const std::u16string& text) {
    std::u16string out;
    for (char16_t c : text)
        switch (c) {
            case '&': out += u"&amp;"; break;
            case '<': out += u"&lt;"; break;
            case '>': out += u"&gt;"; break;
            case '"': out += u"&quot;"; break;
            default: out += c;
        }
    return out;
}

std::u16string csvCell(const std::u16string& word) {
    if (word.find_first_of(u",\"") == std::u16string::npos) return word;
    std::u16string out = u"\"";
    for (char16_t c : word) out += c == '"' ? u"\"\"" : std::u16string(1, c);
    return out + u"\"";
}

std::u16string joinWords(const Line& line, bool csv) {
    std::u16string out;
    for (const Word& w : line.words) out += (out.empty() ? u"" : csv ? u"," : u" ") + (csv ? csvCell(w.text) : w.text);
    return out;
}

// The text rows of a page in a line-based layout (LINES, CSV, PARAS, GRID).
std::vector<std::u16string> pageRows(const Page& page, TextLayout layout) {
    std::vector<std::u16string> rows;
    if (layout == LAYOUT_GRID) {
        // Column = left / character pitch; row = line order, with blank rows where the gap from
        // the line above is larger than the usual line distance (the lower median of the gaps).
        std::vector<int32_t> gaps;
        for (size_t i = 1; i < page.lines.size(); i++)
            gaps.push_back(page.lines[i].words[0].box.top - page.lines[i - 1].words[0].box.top);
        std::vector<int32_t> sorted = gaps;
        std::sort(sorted.begin(), sorted.end());
        int32_t pitch = sorted.empty() ? 1 : std::max(1, sorted[(sorted.size() - 1) / 2]);
        for (size_t i = 0; i < page.lines.size(); i++) {
            if (i > 0) rows.resize(rows.size() + std::max(0, (gaps[i - 1] + pitch / 2) / pitch - 1));
            std::u16string row;
            for (const Word& w : page.lines[i].words) {
                size_t column = std::max<size_t>(row.empty() ? 0 : row.size() + 1, (size_t)(std::max(0, w.box.left) / page.pitch + 0.5));
                row.resize(column, u' ');
                row += w.text;
            }
            rows.push_back(row);
        }
    } else if (layout == LAYOUT_PARAS) {
        std::u16string paragraph;
        for (const Line& line : page.lines) {
            paragraph += (paragraph.empty() ? u"" : u" ") + joinWords(line, false);
            if (line.endsParagraph) rows.push_back(paragraph), paragraph.clear();
        }
    } else {
        for (const Line& line : page.lines) rows.push_back(joinWords(line, layout == LAYOUT_CSV));
    }
    return rows;
}

std::u16string xmlPage(const Page& page, size_t number) {
    std::u16string out = toU16("<page number=\"" + std::to_string(number) + "\" width=\"" + std::to_string(page.width) +
                               "\" height=\"" + std::to_string(page.height) + "\">\n");
    for (const Line& line : page.lines) {
        out += u"<line>\n";
        for (const Word& w : line.words)
            out += toU16("<word left=\"" + std::to_string(w.box.left) + "\" top=\"" + std::to_string(w.box.top) +
                         "\" right=\"" + std::to_string(w.box.right) + "\" bottom=\"" + std::to_string(w.box.bottom) +
                         "\">") + escapeXml(w.text) + u"</word>\n";
        out += u"</line>\n";
    }
    return out + u"</page>\n";
}

std::u16string htmlPage(const Page& page, TextLayout layout) {
    std::u16string out = u"<div class=\"page\">\n";
    std::vector<std::u16string> rows = pageRows(page, layout);
    if (layout == LAYOUT_GRID) out += u"<pre>";
    for (const std::u16string& row : rows)
        out += layout == LAYOUT_GRID ? escapeXml(row) + u"\n" : u"<p>" + escapeXml(row) + u"</p>\n";
    if (layout == LAYOUT_GRID) out += u"</pre>\n";
    return out + u"</div>\n";
}

}  // namespace

namespace eng {

int32_t writeText(int32_t hROC, const std::vector<const Image*>& pages, TextLayout layout, bool html, const char* path) {
    if (!path) return API_PARAMETER_ERR;
    const CodePage& cp = currentCodePage(hROC);
    char16_t rejection = (char16_t)getIntSetting(hROC, "RejectionSymbol", '~');
    std::u16string text;
    std::string charset = cp.charset;
    if (layout == LAYOUT_XML) text = toU16("<?xml version=\"1.0\" encoding=\"" + charset + "\"?>\n<document>\n");
    if (html) text = toU16("<!DOCTYPE html>\n<html>\n<head><meta charset=\"" + charset + "\"></head>\n<body>\n");
    for (size_t i = 0; i < pages.size(); i++) {
        Page page = readPage(*pages[i], rejection);
        if (layout == LAYOUT_XML) text += xmlPage(page, i + 1);
        else if (html) text += htmlPage(page, layout);
        else {
            if (i > 0) text += u'\f';  // pages are separated by a form feed
            for (const std::u16string& row : pageRows(page, layout)) text += row + u"\n";
        }
        if (reportProgress(hROC, WRITEFOUTDOC, (int32_t)((i + 1) * 100 / pages.size()))) return API_PROCESS_ABORTED_ERR;
    }
    if (layout == LAYOUT_XML) text += u"</document>\n";
    if (html) text += u"</body>\n</html>\n";
    std::string bytes = encode(text, cp, (char16_t)getIntSetting(hROC, "MissingSymbol", '^'));
    FILE* file = fopen(path, "wb");
    if (!file) return FILE_OPEN_ERR;
    bool written = fwrite(bytes.data(), 1, bytes.size(), file) == bytes.size();
    return fclose(file) == 0 && written ? REC_OK : FILE_WRITE_ERR;
}

}  // namespace eng

REC_API int32_t kRecGetNextCodePage(char* name, int32_t size) {
    if (nextCodePage >= sizeof codePages / sizeof codePages[0]) return CHR_NOMORE_WARN;
    int32_t err = putName(name, size, codePages[nextCodePage].name);
    if (err == REC_OK) nextCodePage++;
    return err;
}

REC_API int32_t kRecGetFirstCodePage(char* name, int32_t size) {
    nextCodePage = 0;
    return kRecGetNextCodePage(name, size);
}

REC_API int32_t kRecGetCodePageInfo(const char* name, char* info, int32_t size, int32_t* type) {
    const CodePage* cp = findCodePage(name ? name : "");
    if (!cp || !type) return API_PARAMETER_ERR;
    *type = cp->type;
    return putName(info, size, cp->info);
}

REC_API int32_t kRecSetCodePage(int32_t hROC, const char* name) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!name || !findCodePage(name)) return API_PARAMETER_ERR;
    setSetting(hROC, "CodePage", name);
    return REC_OK;
}

REC_API int32_t kRecGetCodePage(int32_t hROC, char* name, int32_t size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    return putName(name, size, currentCodePage(hROC).name);
}

// The characters the recognition settings can produce that the current code page cannot hold, as
// many as fit the buffer.
REC_API int32_t kRecCheckCodePage(int32_t hROC, char16_t* buffer, int32_t size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!buffer || size < 1) return API_PARAMETER_ERR;
    Converter conv(currentCodePage(hROC).charset, "UTF-16LE");
    int32_t count = 0;
    for (char16_t c : producibleCharacters(hROC)) {
        char out[8]; size_t used, made;
        if (count + 1 < size && conv.run(&c, 2, out, sizeof out, used, made) != 0) buffer[count++] = c;
    }
    buffer[count] = 0;
    return REC_OK;
}

// Converts the one character at the start of bytes (*count bytes there); *count becomes its length.
REC_API int32_t kRecConvertCodePage2Unicode(int32_t hROC, const uint8_t* bytes, uint32_t* count, char16_t* character) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!bytes || !count || !character) return API_PARAMETER_ERR;
    Converter conv("UTF-16LE", currentCodePage(hROC).charset);
    size_t used, made;
    int err = conv.run(bytes, *count, character, 2, used, made);
    if (made == 2) { *count = (uint32_t)used; return REC_OK; }
    return err == EINVAL ? CHR_CODELENGTH_ERR : CHR_ILLEGALCODE_ERR;
}

// Converts one character; *size is the room in bytes and becomes the length written.
REC_API int32_t kRecConvertUnicode2CodePage(int32_t hROC, char16_t character, uint8_t* bytes, uint32_t* size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!bytes || !size) return API_PARAMETER_ERR;
    Converter conv(currentCodePage(hROC).charset, "UTF-16LE");
    size_t used, made;
    int err = conv.run(&character, 2, bytes, *size, used, made);
    if (err == E2BIG) return CHR_CODELENGTH_ERR;
    if (err != 0 || used != 2) return CHR_ILLEGALCODE_ERR;
    *size = (uint32_t)made;
    return REC_OK;
}

static int32_t getSymbol(int32_t hROC, const char* name, char16_t fallback, char16_t* symbol) {
    if (!symbol) return API_PARAMETER_ERR;
    int32_t value;
    int32_t rc = getInt(hROC, name, fallback, &value);
    *symbol = (char16_t)value;
    return rc;
}

REC_API int32_t kRecSetMissingSymbol(int32_t hROC, char16_t symbol) { return setInt(hROC, "MissingSymbol", symbol); }
REC_API int32_t kRecGetMissingSymbol(int32_t hROC, char16_t* symbol) { return getSymbol(hROC, "MissingSymbol", '^', symbol); }
REC_API int32_t kRecSetRejectionSymbol(int32_t hROC, char16_t symbol) { return setInt(hROC, "RejectionSymbol", symbol); }
REC_API int32_t kRecGetRejectionSymbol(int32_t hROC, char16_t* symbol) { return getSymbol(hROC, "RejectionSymbol", '~', symbol); }

// ImGearRecDirectTextFormat: SimpleText 0, CommaSeparatedText 1, FormattedText 2, XmlWithCoordinates 4.
static bool dtxtLayout(int32_t format, TextLayout& layout) {
    switch (format) {
        case 0: layout = LAYOUT_LINES; return true;
        case 1: layout = LAYOUT_CSV; return true;
        case 2: layout = LAYOUT_GRID; return true;
        case 4: layout = LAYOUT_XML; return true;
        default: return false;
    }
}

REC_API int32_t kRecSetDTXTFormat(int32_t hROC, int32_t format) {
    TextLayout layout;
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!dtxtLayout(format, layout)) return API_PARAMETER_ERR;
    setSetting(hROC, "DTXTFormat", std::to_string(format));
    return REC_OK;
}

REC_API int32_t kRecGetDTXTFormat(int32_t hROC, int32_t* format) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!format) return API_PARAMETER_ERR;
    *format = getIntSetting(hROC, "DTXTFormat", 0);
    return REC_OK;
}

REC_API int32_t kRecConvert2DTXT(int32_t hROC, void** images, int32_t count, const char* path) {
    TextLayout layout;
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (count < 0 || (count > 0 && !images) ||
        !dtxtLayout(getIntSetting(hROC, "DTXTFormat", 0), layout))
        return API_PARAMETER_ERR;
    std::vector<const Image*> pages;
    for (int32_t i = 0; i < count; i++) {
        if (!isImage(images[i])) return IMG_HANDLE_ERR;
        pages.push_back((const Image*)images[i]);
    }
    return writeText(hROC, pages, layout, false, path);
}
