// Stand-in for the native recognition engine's formatted output library (RecAPIPlus.dll): output
// formats and levels, and documents of recognized pages kept in data files.
#include "output.h"
#include <cstring>
#include <fstream>
#include <iterator>
#include <mutex>
#include <set>

using namespace eng;

REC_API int32_t kRecInit(const char* first, const char* second);  // kernelapi.dll

namespace {

// The formats the writers of output.h can write. dll names the library that writes them.
struct Format { const char* name; const char* ext; TextLayout layout; bool html; };
const Format formats[] = {
    {"Text", "txt", LAYOUT_LINES, false},
    {"TextCSV", "csv", LAYOUT_CSV, false},
    {"TextFormatted", "txt", LAYOUT_GRID, false},
    {"XML", "xml", LAYOUT_XML, false},
    {"HTML", "htm", LAYOUT_LINES, true},
};
size_t nextFormat = 0;  // position of the RecGetFirst/NextOutputFormat enumeration

const Format* findFormat(const char* name) {
    for (const Format& f : formats)
        if (name && strcmp(name, f.name) == 0) return &f;
    return nullptr;
}

// ImGearRecOutputLevel: AUTO 0, NOFORMAT 1, RFP 2, TRUEPAGE 3, FLOWINGPAGE 4, SPREADSHEET 5.
// AUTO is the format's own layout, and TextCSV and XML keep theirs at every level. For the others:
// NOFORMAT writes plain lines; RFP and TRUEPAGE the page layout on a character grid (HTML in <pre>);
// FLOWINGPAGE joins the lines of a paragraph; SPREADSHEET writes comma-separated cells (HTML keeps
// its lines).
TextLayout layoutFor(const Format& format, int32_t level) {
    if (format.layout == LAYOUT_CSV || format.layout == LAYOUT_XML) return format.layout;
    switch (level) {
        case 1: return LAYOUT_LINES;
        case 2: case 3: return LAYOUT_GRID;
        case 4: return LAYOUT_PARAS;
        case 5: return format.html ? format.layout : LAYOUT_CSV;
        default: return format.layout;
    }
}

// An open document: its data file and its pages, whose images it owns. Its address is the handle.
struct Document { std::string path; std::vector<Image*> pages; };
std::recursive_mutex lock;
std::set<Document*> documents;

Document* findDocument(void* handle) {
    return documents.count((Document*)handle) ? (Document*)handle : nullptr;
}

// The data file: the magic, the page count, then a record a page: width, height, xres, yres (u32),
// bpp (u16), stride (u32), hasPalette, lettersFinal (u8), then palette bytes, image bits, letters
// (RecLetter), user zones and OCR zones (ZoneInfo, without callbacks), each as a u32 count and the
// items. All little-endian as in memory.
const char MAGIC[8] = {'R', 'E', 'C', 'D', 'O', 'C', '1', '\n'};

template <class T> void put(std::string& out, const T& value) { out.append((const char*)&value, sizeof value); }
template <class T> void putItems(std::string& out, const std::vector<T>& items) {
    put(out, (uint32_t)items.size());
    out.append((const char*)items.data(), items.size() * sizeof(T));
}

struct Reader {
    const std::string& data;
    size_t pos = 0;
    bool ok = true;
    template <class T> T get() {
        T value{};
        if (pos + sizeof value > data.size()) ok = false;
        else memcpy(&value, data.data() + pos, sizeof value), pos += sizeof value;
        return value;
    }
    template <class T> std::vector<T> getItems() {
        uint32_t count = get<uint32_t>();
        std::vector<T> items;
        if (!ok || count > (data.size() - pos) / sizeof(T)) { ok = false; return items; }
        items.resize(count);
        memcpy((void*)items.data(), data.data() + pos, count * sizeof(T));
        pos += count * sizeof(T);
        return items;
    }
};

std::vector<ZoneInfo> withoutCallbacks(std::vector<ZoneInfo> zones) {
    for (ZoneInfo& z : zones) z.checkFn = nullptr;
    return zones;
}

int32_t saveDocument(const Document& doc, const std::string& path) {
    std::string out(MAGIC, sizeof MAGIC);
    put(out, (uint32_t)doc.pages.size());
    for (const Image* p : doc.pages) {
        put(out, p->width); put(out, p->height); put(out, p->xres); put(out, p->yres);
        put(out, p->bpp); put(out, p->stride);
        put(out, (uint8_t)p->hasPalette); put(out, (uint8_t)p->lettersFinal);
        putItems(out, p->palette); putItems(out, p->bits); putItems(out, p->letters);
        putItems(out, withoutCallbacks(p->userZones)); putItems(out, withoutCallbacks(p->ocrZones));
    }
    std::ofstream file(path, std::ios::binary);
    if (!file) return FILE_OPEN_ERR;
    file.write(out.data(), out.size());
    file.close();
    return file ? REC_OK : FILE_WRITE_ERR;
}

void freePages(Document& doc) {
    for (Image* p : doc.pages) freeImage(p);
    doc.pages.clear();
}

int32_t loadDocument(Document& doc, const std::string& path) {
    std::ifstream file(path, std::ios::binary);
    if (!file) return FILE_NOTFOUND_ERR;
    std::string data((std::istreambuf_iterator<char>(file)), std::istreambuf_iterator<char>());
    Reader in{data};
    if (data.compare(0, sizeof MAGIC, MAGIC, sizeof MAGIC) != 0) return FILE_SYNTAX_ERR;
    in.pos = sizeof MAGIC;
    uint32_t count = in.get<uint32_t>();
    for (uint32_t i = 0; in.ok && i < count; i++) {
        Image* p = newImage();
        doc.pages.push_back(p);
        p->width = in.get<uint32_t>(); p->height = in.get<uint32_t>();
        p->xres = in.get<uint32_t>(); p->yres = in.get<uint32_t>();
        p->bpp = in.get<uint16_t>(); p->stride = in.get<uint32_t>();
        p->hasPalette = in.get<uint8_t>() != 0; p->lettersFinal = in.get<uint8_t>() != 0;
        p->palette = in.getItems<uint8_t>(); p->bits = in.getItems<uint8_t>(); p->letters = in.getItems<RecLetter>();
        p->userZones = in.getItems<ZoneInfo>(); p->ocrZones = in.getItems<ZoneInfo>();
        in.ok = in.ok && (p->bpp == 1 || p->bpp == 4 || p->bpp == 8 || p->bpp == 24) &&
                p->stride >= (p->width * p->bpp + 7) / 8 && p->bits.size() == (size_t)p->stride * p->height &&
                p->palette.size() % 3 == 0 && p->hasPalette == !p->palette.empty();
    }
    if (in.ok && in.pos == data.size()) return REC_OK;
    freePages(doc);
    return FILE_SYNTAX_ERR;
}

int32_t copyOut(char* buffer, int32_t size, const std::string& text) {
    if (!buffer || size <= (int32_t)text.size()) return APIP_PARAM_ERR;
    memcpy(buffer, text.c_str(), text.size() + 1);
    return REC_OK;
}

}  // namespace

REC_API int32_t RecInitPlus(const char* first, const char* second) { return kRecInit(first, second); }

// Closes the open documents, then drops what the engine holds.
REC_API int32_t RecQuitPlus() {
    std::lock_guard<std::recursive_mutex> guard(lock);
    for (Document* doc : documents) {
        freePages(*doc);
        delete doc;
    }
    documents.clear();
    quitEngine();
    return REC_OK;
}

REC_API int32_t RecGetNextOutputFormat(char* name, int32_t size) {
    if (nextFormat >= sizeof formats / sizeof formats[0]) return APIP_NOMORE_WARN;
    int32_t err = copyOut(name, size, formats[nextFormat].name);
    if (err == REC_OK) nextFormat++;
    return err;
}

REC_API int32_t RecGetFirstOutputFormat(char* name, int32_t size) {
    nextFormat = 0;
    return RecGetNextOutputFormat(name, size);
}

REC_API int32_t RecGetOutputFormatInfo(const char* name, ModuleInfo* info) {
    const Format* format = findFormat(name);
    if (!format || !info) return APIP_PARAM_ERR;
    *info = ModuleInfo{};
    strncpy(info->name, format->name, sizeof info->name - 1);
    strncpy(info->dll, "RecAPIPlus.dll", sizeof info->dll - 1);
    strncpy(info->ext, format->ext, sizeof info->ext - 1);
    return REC_OK;
}

REC_API int32_t RecSetOutputFormat(int32_t hROC, const char* name) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!findFormat(name)) return APIP_PARAM_ERR;
    setSetting(hROC, "OutputFormat", name);
    return REC_OK;
}

REC_API int32_t RecGetOutputFormat(int32_t hROC, char* name, int32_t size) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    return copyOut(name, size, getSetting(hROC, "OutputFormat", formats[0].name));
}

REC_API int32_t RecSetOutputLevel(int32_t hROC, int32_t level) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (level < 0 || level > 5) return APIP_PARAM_ERR;
    setSetting(hROC, "OutputLevel", std::to_string(level));
    return REC_OK;
}

REC_API int32_t RecGetOutputLevel(int32_t hROC, int32_t* level) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!level) return APIP_PARAM_ERR;
    *level = getIntSetting(hROC, "OutputLevel", 0);
    return REC_OK;
}

// A document bound to its data file: a new, empty one is written at once, an existing one is read.
static int32_t bindDocument(const char* path, void** handle, bool create) {
    if (!path || !handle) return APIP_PARAM_ERR;
    Document* doc = new Document{path, {}};
    int32_t err = create ? saveDocument(*doc, path) : loadDocument(*doc, path);
    if (err != REC_OK) { delete doc; return err; }
    std::lock_guard<std::recursive_mutex> guard(lock);
    documents.insert(doc);
    *handle = doc;
    return REC_OK;
}

// docType is not used.
REC_API int32_t RecCreateDoc(int32_t hROC, const char* path, void** handle, int32_t docType) {
    return bindDocument(path, handle, true);
}

REC_API int32_t RecOpenDoc(int32_t hROC, const char* path, void** handle) {
    return bindDocument(path, handle, false);
}

// Writes the document to path, or to its own data file when path is null.
REC_API int32_t RecSaveDoc(int32_t hROC, void* handle, const char* path) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    return saveDocument(*doc, path ? path : doc->path);
}

REC_API int32_t RecGetPageCount(int32_t hROC, void* handle, int32_t* count) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc || !count) return APIP_PARAM_ERR;
    *count = (int32_t)doc->pages.size();
    return REC_OK;
}

// Inserts the image before page index (index = page count appends); the document owns it from now.
REC_API int32_t RecInsertPage(int32_t hROC, void* handle, void* image, int32_t index) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    if (!isImage(image)) return IMG_HANDLE_ERR;
    if (index < 0 || index > (int32_t)doc->pages.size()) return PAGE_NOTFOUND_ERR;
    doc->pages.insert(doc->pages.begin() + index, (Image*)image);
    return REC_OK;
}

// Replaces page index with the image, which the document owns from now; the old image is freed.
REC_API int32_t RecUpdatePage(int32_t hROC, void* handle, int32_t index, void* image) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    if (!isImage(image)) return IMG_HANDLE_ERR;
    if (index < 0 || index >= (int32_t)doc->pages.size()) return PAGE_NOTFOUND_ERR;
    if (doc->pages[index] != image) freeImage(doc->pages[index]);
    doc->pages[index] = (Image*)image;
    return REC_OK;
}

REC_API int32_t RecDeletePage(int32_t hROC, void* handle, int32_t index) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    if (index < 0 || index >= (int32_t)doc->pages.size()) return PAGE_NOTFOUND_ERR;
    freeImage(doc->pages[index]);
    doc->pages.erase(doc->pages.begin() + index);
    return REC_OK;
}

// Moves page from to position to (both page indexes).
REC_API int32_t RecMovePage(int32_t hROC, void* handle, int32_t from, int32_t to) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    int32_t count = (int32_t)doc->pages.size();
    if (from < 0 || from >= count || to < 0 || to >= count) return PAGE_NOTFOUND_ERR;
    Image* page = doc->pages[from];
    doc->pages.erase(doc->pages.begin() + from);
    doc->pages.insert(doc->pages.begin() + to, page);
    return REC_OK;
}

// Writes the pages to path in the collection's output format, level and code page.
REC_API int32_t RecConvert2Doc(int32_t hROC, void* handle, const char* path) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    const Format* format = findFormat(getSetting(hROC, "OutputFormat", formats[0].name).c_str());
    if (!format) return APIP_PARAM_ERR;
    std::vector<const Image*> pages(doc->pages.begin(), doc->pages.end());
    return writeText(hROC, pages, layoutFor(*format, getIntSetting(hROC, "OutputLevel", 0)), format->html, path);
}

REC_API int32_t RecCloseDoc(int32_t hROC, void* handle) {
    std::lock_guard<std::recursive_mutex> guard(lock);
    Document* doc = findDocument(handle);
    if (!doc) return APIP_PARAM_ERR;
    freePages(*doc);
    documents.erase(doc);
    delete doc;
    return REC_OK;
}
