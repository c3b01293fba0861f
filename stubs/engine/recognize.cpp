// Stand-in for the native recognition engine (kernelapi.dll): recognition, zone location and
// filling-method detection, done by Tesseract.
#include "kernel.h"
#include <tesseract/baseapi.h>
#include <tesseract/ocrclass.h>
#include <tesseract/resultiterator.h>
#include <chrono>
#include <mutex>

using namespace eng;
using tesseract::PageIteratorLevel;
using tesseract::RIL_BLOCK;
using tesseract::RIL_PARA;
using tesseract::RIL_SYMBOL;
using tesseract::RIL_TEXTLINE;
using tesseract::RIL_WORD;

namespace {
constexpr float REJECT_BELOW = 30;  // symbol confidence (0..100) under which a letter is rejected

std::mutex ocrMutex;  // one Tesseract engine, kept between calls while the languages stay the same
tesseract::TessBaseAPI* api = nullptr;
std::string apiLanguages;

int32_t nowMs() {
    using namespace std::chrono;
    return (int32_t)duration_cast<milliseconds>(steady_clock::now().time_since_epoch()).count();
}

// Grey level (0 black .. 255 white) of every pixel, one byte a pixel.
std::vector<uint8_t> greyPixels(const Image& image) {
    std::vector<uint8_t> grey((size_t)image.width * image.height);
    auto level = [&](unsigned index) -> uint8_t {
        if (!image.hasPalette) return image.bpp == 4 ? index * 17 : index;
        const uint8_t* rgb = &image.palette[3 * index];
        return (uint8_t)((rgb[0] * 299 + rgb[1] * 587 + rgb[2] * 114) / 1000);
    };
    for (uint32_t y = 0; y < image.height; y++) {
        const uint8_t* row = &image.bits[(size_t)y * image.stride];
        uint8_t* out = &grey[(size_t)y * image.width];
        for (uint32_t x = 0; x < image.width; x++) {
            if (image.bpp == 1) out[x] = (row[x / 8] >> (7 - x % 8)) & 1 ? 0 : 255;
            else if (image.bpp == 4) out[x] = level((row[x / 2] >> (x % 2 ? 0 : 4)) & 15);
            else if (image.bpp == 8) out[x] = level(row[x]);
            else out[x] = (uint8_t)((row[3 * x + 2] * 299 + row[3 * x + 1] * 587 + row[3 * x] * 114) / 1000);
        }
    }
    return grey;
}

// Readies the engine for the collection's languages and keeps the image's grey levels.
std::vector<uint8_t> grey;
uint32_t greyWidth, greyResolution;

int32_t startOcr(int32_t hROC, const Image& image) {
    std::string langs = tesseractLanguages(hROC);
    if (!api || langs != apiLanguages) {
        if (api) api->End();
        else api = new tesseract::TessBaseAPI;
        apiLanguages.clear();
        if (api->Init(tessdataDir().c_str(), langs.c_str(), tesseract::OEM_DEFAULT)) return CHR_LANG_NOTFOUND_ERR;
        api->SetVariable("tessedit_do_invert", "0");  // read dark text on light ground only, as given
        apiLanguages = langs;
    }
    grey = greyPixels(image);
    greyWidth = image.width;
    greyResolution = image.xres;
    return REC_OK;
}

// One part of the image that Tesseract works on.
struct Area {
    int32_t zone;  // user zone index, -1 for the whole page
    int left, top, width, height;
    tesseract::PageSegMode mode;
};

// Hands Tesseract the area's pixels, not the page with a rectangle: with a rectangle as wide as the
// page, Tesseract 5.3 reads the letters from the wrong rows. Coordinates then start at the area.
void setArea(const Area& area) {
    api->SetImage(&grey[(size_t)area.top * greyWidth + area.left], area.width, area.height, 1, (int)greyWidth);
    api->SetSourceResolution((int)greyResolution);
    api->SetPageSegMode(area.mode);
}

tesseract::PageSegMode pageMode(int32_t hROC) {
    return getIntSetting(hROC, KEY_SINGLECOLUMN, 0) ? tesseract::PSM_SINGLE_COLUMN : tesseract::PSM_AUTO;
}

// The zone's rectangle clipped to the image; false when nothing is left.
bool clip(const Image& image, const BoundingRect& r, Area& area) {
    int left = std::max(0, r.left), top = std::max(0, r.top);
    int right = std::min((int)image.width - 1, r.right), bottom = std::min((int)image.height - 1, r.bottom);
    area.left = left;
    area.top = top;
    area.width = right - left + 1;
    area.height = bottom - top + 1;
    return area.width > 0 && area.height > 0;
}

// Areas to recognize: the user zones that are read, or the whole page when there are none.
std::vector<Area> ocrAreas(int32_t hROC, const Image& image) {
    std::vector<Area> areas;
    if (image.userZones.empty())
        return {Area{-1, 0, 0, (int)image.width, (int)image.height, pageMode(hROC)}};
    int32_t fallback = getIntSetting(hROC, KEY_FILLINGMETHOD, FM_OMNIFONT);
    for (size_t i = 0; i < image.userZones.size(); i++) {
        const ZoneInfo& z = image.userZones[i];
        int32_t method = z.fillingMethod == FM_DEFAULT ? fallback : z.fillingMethod;
        Area area{(int32_t)i, 0, 0, 0, 0, z.type == ZT_DOCUMENT ? pageMode(hROC) : tesseract::PSM_SINGLE_BLOCK};
        if (z.type != ZT_GRAPHIC && z.type != ZT_IGNORE && method != FM_NO_OCR && clip(image, z.rect, area))
            areas.push_back(area);
    }
    return areas;
}

// Progress of one process over several areas, fed by Tesseract's monitor.
struct Progress {
    int32_t hROC, process, areas, done = 0, last = -1;
    bool aborted = false;
    tesseract::ETEXT_DESC monitor;

    bool report(int percent) {
        percent = (done * 100 + percent) / std::max(areas, 1);
        if (percent != last && !aborted) {
            last = percent;
            aborted = reportProgress(hROC, process, percent) != 0;
        }
        return aborted;
    }
    static bool cancel(void* data, int) {
        Progress* p = (Progress*)data;
        return p->report(p->monitor.progress);
    }
    Progress(int32_t hROC, int32_t process, size_t areas) : hROC(hROC), process(process), areas((int)areas) {
        monitor.cancel = &Progress::cancel;
        monitor.cancel_this = this;
    }
};

// Layout analysis and recognition of one area; adds the time spent to the statistics.
int32_t recognizeArea(const Area& area, Progress& progress, Stats& stats) {
    setArea(area);
    int32_t start = nowMs();
    delete api->AnalyseLayout();
    int32_t layoutDone = nowMs();
    api->Recognize(&progress.monitor);
    stats.decompTime += layoutDone - start;
    stats.recognitionTime += nowMs() - layoutDone;
    return progress.aborted ? API_PROCESS_ABORTED_ERR : REC_OK;
}

ZoneInfo blockZone(const tesseract::PageIterator& it, const Area& area) {
    ZoneInfo z{};
    it.BoundingBox(RIL_BLOCK, &z.rect.left, &z.rect.top, &z.rect.right, &z.rect.bottom);
    z.rect = {z.rect.left + area.left, z.rect.top + area.top, z.rect.right + area.left - 1, z.rect.bottom + area.top - 1};
    z.type = ZT_FLOW;
    z.fillingMethod = FM_OMNIFONT;
    return z;
}

uint16_t fontFlags(const tesseract::ResultIterator& it) {
    bool bold, italic, underlined, monospace, serif, smallcaps;
    int pointSize, fontId;
    if (!it.WordFontAttributes(&bold, &italic, &underlined, &monospace, &serif, &smallcaps, &pointSize, &fontId))
        return 0;  // Tesseract gives no font details: no flags are claimed
    return (bold ? FONT_BOLD : FONT_NO_BOLD) | (italic ? FONT_ITALIC : FONT_NO_ITALIC) |
           (serif ? FONT_SERIF : FONT_SANSSERIF) | (monospace ? FONT_MONOSPACED : FONT_PROPORTIONAL) |
           (underlined ? FONT_UNDERLINE : 0) | (smallcaps ? FONT_SMALLCAPS : 0);
}

// Appends the letters Tesseract read in the current area, and its text blocks as OCR zones.
void readLetters(const Area& area, const ZoneInfo* zone, std::vector<RecLetter>& letters,
                 std::vector<ZoneInfo>& blocks) {
    std::unique_ptr<tesseract::ResultIterator> it(api->GetIterator());
    if (!it) return;
    const Language* firstLanguage = languageByCode(apiLanguages.substr(0, apiLanguages.find('+')));
    int32_t pendingSpace = -1;  // the space before the current word, stretched up to it
    auto box = [&](PageIteratorLevel level, int32_t& left, int32_t& top, int32_t& right, int32_t& bottom) {
        it->BoundingBox(level, &left, &top, &right, &bottom);
        left += area.left, right += area.left - 1, top += area.top, bottom += area.top - 1;  // inclusive
    };
    do {
        if (it->Empty(RIL_WORD)) continue;
        if (it->IsAtBeginningOf(RIL_BLOCK)) blocks.push_back(blockZone(*it, area));
        int lineLeft, lineTop, lineRight, lineBottom, x1, y1, x2, y2, wordLeft, wordTop, wordRight, wordBottom;
        float rowHeight, descenders, ascenders;
        box(RIL_TEXTLINE, lineLeft, lineTop, lineRight, lineBottom);
        box(RIL_WORD, wordLeft, wordTop, wordRight, wordBottom);
        if (it->Baseline(RIL_TEXTLINE, &x1, &y1, &x2, &y2))  // y below the baseline row
            x1 += area.left, x2 += area.left, y1 += area.top, y2 += area.top;
        else
            x1 = lineLeft, x2 = lineRight, y1 = y2 = lineBottom + 1;
        it->RowAttributes(&rowHeight, &descenders, &ascenders);
        int capHeight = (int)(rowHeight + descenders + 0.5f);  // x-height plus ascenders
        if (capHeight <= 0) capHeight = lineBottom - lineTop + 1;
        auto baselineAt = [&](int x) { return x2 == x1 ? y1 - 1 : y1 - 1 + (y2 - y1) * (x - x1) / (x2 - x1); };
        if (pendingSpace >= 0) letters[pendingSpace].right = std::max(letters[pendingSpace].left, wordLeft - 1);
        uint16_t makeup = MAKEUP_ENDOFWORD;
        if (it->IsAtFinalElement(RIL_TEXTLINE, RIL_WORD)) makeup |= MAKEUP_ENDOFLINE;
        if (it->IsAtFinalElement(RIL_PARA, RIL_WORD)) makeup |= MAKEUP_ENDOFPARA;
        if (it->IsAtFinalElement(RIL_BLOCK, RIL_WORD)) makeup |= MAKEUP_ENDOFZONE;
        uint16_t font = fontFlags(*it);
        const char* code = it->WordRecognitionLanguage();
        const Language* lang = code ? languageByCode(code) : nullptr;
        if (!lang) lang = firstLanguage;
        RecLetter letter{};
        letter.capHeight = (uint16_t)capHeight;
        letter.font = font;
        letter.language = lang ? lang->value : LANG_ENG;
        size_t first = letters.size();
        do {
            char* text = it->GetUTF8Text(RIL_SYMBOL);
            std::u16string units = toUtf16(text ? text : "");
            delete[] text;
            box(RIL_SYMBOL, letter.left, letter.top, letter.right, letter.bottom);
            letter.baseline = (uint16_t)baselineAt((letter.left + letter.right) / 2);
            letter.rejected = it->Confidence(RIL_SYMBOL) < REJECT_BELOW;
            for (char16_t unit : units) {
                letter.code = unit;
                letters.push_back(letter);
            }
        } while (!it->IsAtFinalElement(RIL_WORD, RIL_SYMBOL) && it->Next(RIL_SYMBOL));
        if (zone && zone->checkFn && letters.size() > first) {
            std::u16string word;
            for (size_t i = first; i < letters.size(); i++) word += (char16_t)letters[i].code;
            int32_t opinion = 2;  // UNRESOLVED
            zone->checkFn(area.zone, word.c_str(), &opinion, nullptr);
            if (opinion == 0)  // IMPOSSIBLE
                for (size_t i = first; i < letters.size(); i++) letters[i].rejected = 1;
        }
        letter.code = u' ';
        letter.left = letter.right = (letters.size() > first ? letters.back().right : wordRight) + 1;
        letter.top = lineTop;
        letter.bottom = lineBottom;
        letter.baseline = (uint16_t)baselineAt(letter.left);
        letter.makeup = makeup;
        letter.rejected = 0;
        letters.push_back(letter);
        pendingSpace = makeup & MAKEUP_ENDOFLINE ? -1 : (int32_t)letters.size() - 1;
    } while (it->Next(RIL_WORD));
}

// True when Tesseract reads a word it is confident of in the area.
bool findsText() {
    std::unique_ptr<tesseract::ResultIterator> it(api->GetIterator());
    if (!it) return false;
    do {
        if (it->Empty(RIL_WORD) || it->Confidence(RIL_WORD) < REJECT_BELOW) continue;
        std::unique_ptr<char[]> text(it->GetUTF8Text(RIL_WORD));
        if (text && text[0] && text[0] != ' ') return true;
    } while (it->Next(RIL_WORD));
    return false;
}
}  // namespace

namespace eng {
void countLetters(Stats& stats, const std::vector<RecLetter>& letters) {
    stats.chrNumber = stats.wordNumber = stats.chrRejected = 0;
    for (size_t i = 0; i < letters.size(); i++) {
        if (letters[i].code == u' ') continue;
        stats.chrNumber++;
        stats.chrRejected += letters[i].rejected != 0;
        stats.wordNumber += i + 1 == letters.size() || letters[i + 1].code == u' ';
    }
}

void quitOcr() {
    std::lock_guard<std::mutex> lock(ocrMutex);
    delete api;
    api = nullptr;
    apiLanguages.clear();
    grey = std::vector<uint8_t>();
}
}  // namespace eng

REC_API int32_t kRecRecognize(int32_t hROC, Image* image, void*) {
    Collection* c = findCollection(hROC);
    if (!c) return STSMN_HANDLE_ERR;
    if (!isImage(image)) return IMG_HANDLE_ERR;
    Stats stats{};
    if (image->lettersFinal) {
        countLetters(stats, image->letters);
        c->stats = stats;
        return REC_OK;
    }
    std::lock_guard<std::mutex> lock(ocrMutex);
    int32_t start = nowMs();
    if (reportProgress(hROC, PROC_IMGPREPROCESS, 0)) return API_PROCESS_ABORTED_ERR;
    if (int32_t rc = startOcr(hROC, *image)) return rc;
    stats.preprocTime = nowMs() - start;
    if (reportProgress(hROC, PROC_IMGPREPROCESS, 100)) return API_PROCESS_ABORTED_ERR;
    std::vector<Area> areas = ocrAreas(hROC, *image);
    Progress progress(hROC, PROC_RECOGNITION1, areas.size());
    std::vector<RecLetter> letters;
    std::vector<ZoneInfo> blocks;
    if (progress.report(0)) return API_PROCESS_ABORTED_ERR;
    for (const Area& area : areas) {
        if (int32_t rc = recognizeArea(area, progress, stats)) return rc;
        int32_t reading = nowMs();
        readLetters(area, area.zone >= 0 ? &image->userZones[area.zone] : nullptr, letters, blocks);
        stats.readingTime += nowMs() - reading;
        progress.done++;
        if (progress.report(0)) return API_PROCESS_ABORTED_ERR;
    }
    image->letters = letters;
    image->ocrZones = blocks;
    countLetters(stats, letters);
    c->stats = stats;
    // Like the engine, a page without any text is a warning, not an error.
    return letters.empty() ? NO_TXT_WARN : REC_OK;
}

// Stores the text blocks of the page (or of its DOCUMENT zones) as the image's OCR zones.
REC_API int32_t kRecLocateZones(int32_t hROC, Image* image) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!isImage(image)) return IMG_HANDLE_ERR;
    std::lock_guard<std::mutex> lock(ocrMutex);
    if (int32_t rc = startOcr(hROC, *image)) return rc;
    std::vector<Area> areas;
    for (const ZoneInfo& z : image->userZones) {
        Area area{-1, 0, 0, 0, 0, pageMode(hROC)};
        if (z.type == ZT_DOCUMENT && clip(*image, z.rect, area)) areas.push_back(area);
    }
    if (areas.empty()) areas.push_back(Area{-1, 0, 0, (int)image->width, (int)image->height, pageMode(hROC)});
    Progress progress(hROC, PROC_DECOMPOSITION, areas.size());
    if (progress.report(0)) return API_PROCESS_ABORTED_ERR;
    std::vector<ZoneInfo> blocks;
    for (const Area& area : areas) {
        setArea(area);
        std::unique_ptr<tesseract::PageIterator> it(api->AnalyseLayout());
        if (it) do {
            if (PTIsTextType(it->BlockType()) && !it->Empty(RIL_WORD)) blocks.push_back(blockZone(*it, area));
        } while (it->Next(RIL_BLOCK));
        progress.done++;
        if (progress.report(0)) return API_PROCESS_ABORTED_ERR;
    }
    image->ocrZones = blocks;
    return REC_OK;
}

// With method: OMNIFONT when Tesseract reads text on the page, else NO_OCR. With a null method:
// the same for every user zone, stored in the zone.
REC_API int32_t kRecDetectFillingMethod(int32_t hROC, Image* image, int32_t* method) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!isImage(image)) return IMG_HANDLE_ERR;
    std::lock_guard<std::mutex> lock(ocrMutex);
    if (int32_t rc = startOcr(hROC, *image)) return rc;
    std::vector<Area> areas;
    if (method) areas.push_back(Area{-1, 0, 0, (int)image->width, (int)image->height, pageMode(hROC)});
    for (size_t i = 0; !method && i < image->userZones.size(); i++) {
        Area area{(int32_t)i, 0, 0, 0, 0, tesseract::PSM_SINGLE_BLOCK};
        if (clip(*image, image->userZones[i].rect, area)) areas.push_back(area);
        else image->userZones[i].fillingMethod = FM_NO_OCR;
    }
    Progress progress(hROC, PROC_RECOGNITION1, areas.size());
    if (progress.report(0)) return API_PROCESS_ABORTED_ERR;
    Stats unused{};
    for (const Area& area : areas) {
        if (int32_t rc = recognizeArea(area, progress, unused)) return rc;
        int32_t found = findsText() ? FM_OMNIFONT : FM_NO_OCR;
        if (method) *method = found;
        else image->userZones[area.zone].fillingMethod = found;
        progress.done++;
        if (progress.report(0)) return API_PROCESS_ABORTED_ERR;
    }
    return REC_OK;
}
