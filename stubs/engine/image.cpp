// Stand-in for the native recognition engine (kernelapi.dll): images (load, write, read, palette,
// information), letters and user zones of an image.
#include "kernel.h"
#include <cstdlib>
#include <cstring>
#include <fstream>
#include <sstream>

using namespace eng;

static int32_t packedRow(uint32_t width, uint16_t bpp) { return (int32_t)((width * bpp + 7) / 8); }

static int32_t checkHeader(const ImageHeader& header) {
    if (header.bitsPerPixel != 1 && header.bitsPerPixel != 4 && header.bitsPerPixel != 8 &&
        header.bitsPerPixel != 24)
        return IMG_BITSPERPIXEL_ERR;
    if (header.xres == 0 || header.yres == 0) return IMG_DPI_ERR;
    return header.width && header.height ? REC_OK : API_PARAMETER_ERR;
}

static void setSize(Image& image, const ImageHeader& header) {
    image.width = header.width;
    image.height = header.height;
    image.xres = header.xres;
    image.yres = header.yres;
    image.bpp = header.bitsPerPixel;
    image.stride = packedRow(header.width, header.bitsPerPixel);
    image.bits.assign((size_t)image.stride * image.height, 0);
}

// ---- image format and loading from memory

REC_API int32_t kRecSetImgFormat(int32_t hROC, int32_t direction, int32_t padding, int32_t colorOrder) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    Session& s = session(hROC);
    s.direction = direction;
    s.padding = padding;
    s.colorOrder = colorOrder;
    return REC_OK;
}

// Copies the caller's rows (layout set by kRecSetImgFormat) into a new image, top-down, B,G,R.
REC_API int32_t kRecLoadImgM(int32_t hROC, const uint8_t* pixels, ImageHeader* header, Image** result) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!pixels) return API_PARAMETER_ERR;
    if (int32_t rc = checkHeader(*header)) return rc;
    const Session& s = session(hROC);
    Image* image = newImage();
    setSize(*image, *header);
    uint32_t pad = s.padding > 0 ? s.padding : 1;
    uint32_t sourceStride = header->bytesPerLine ? header->bytesPerLine : (image->stride + pad - 1) / pad * pad;
    for (uint32_t y = 0; y < image->height; y++) {
        const uint8_t* src = pixels + (size_t)sourceStride * (s.direction == 1 ? image->height - 1 - y : y);
        uint8_t* dst = &image->bits[(size_t)y * image->stride];
        std::memcpy(dst, src, image->stride);
        if (image->bpp == 24 && s.colorOrder == 0)
            for (uint32_t x = 0; x < image->width; x++) std::swap(dst[3 * x], dst[3 * x + 2]);
    }
    *result = image;
    return REC_OK;
}

// pPal: 256 R,G,B triples, or NULL for grey levels.
REC_API int32_t kRecSetImgPalette(Image* image, const uint8_t* palette) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    image->hasPalette = palette != nullptr;
    image->palette.assign(palette, palette ? palette + 768 : palette);
    return REC_OK;
}

REC_API int32_t kRecFreeImg(Image* image) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    freeImage(image);
    return REC_OK;
}

// ---- writing a bilevel image row by row

REC_API int32_t kRecStartWriteImg(int32_t hROC, ImageHeader* header) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (int32_t rc = checkHeader(*header)) return rc;
    Session& s = session(hROC);
    s.writing.reset(new Image);
    setSize(*s.writing, *header);
    s.writeRow = 0;
    s.writeBytes = header->bytesPerLine ? header->bytesPerLine : s.writing->stride;
    return REC_OK;
}

REC_API int32_t kRecWriteImg(int32_t hROC, const uint8_t* row) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    Session& s = session(hROC);
    if (!s.writing || s.writeRow >= s.writing->height) return IMG_INVALIDOP_ERR;
    std::memcpy(&s.writing->bits[(size_t)s.writeRow++ * s.writing->stride], row,
                std::min(s.writeBytes, s.writing->stride));
    return REC_OK;
}

REC_API int32_t kRecStopWriteImg(int32_t hROC, Image** result) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    Session& s = session(hROC);
    if (!s.writing) return IMG_INVALIDOP_ERR;
    Image* image = newImage();
    *image = std::move(*s.writing);
    s.writing.reset();
    *result = image;
    return REC_OK;
}

// ---- reading an image row by row

REC_API int32_t kRecStartReadImg(int32_t hROC, Image* image, int32_t, void*, int32_t, uint16_t* rowBytes) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    if (!isImage(image)) return IMG_HANDLE_ERR;
    Session& s = session(hROC);
    s.reading = image;
    s.readRow = 0;
    *rowBytes = (uint16_t)image->stride;
    return REC_OK;
}

REC_API int32_t kRecReadImg(int32_t hROC, uint8_t* row) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    Session& s = session(hROC);
    if (!isImage(s.reading)) return IMG_INVALIDOP_ERR;
    if (s.readRow >= s.reading->height) return IMG_NOMORE_WARN;
    std::memcpy(row, &s.reading->bits[(size_t)s.readRow++ * s.reading->stride], s.reading->stride);
    return REC_OK;
}

REC_API int32_t kRecStopReadImg(int32_t hROC) {
    if (!findCollection(hROC)) return STSMN_HANDLE_ERR;
    session(hROC).reading = nullptr;
    return REC_OK;
}

// ---- image information

REC_API int32_t kRecGetImgInfo(int32_t, Image* image, int32_t, ImageHeader* header) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    header->width = image->width;
    header->height = image->height;
    header->xres = image->xres;
    header->yres = image->yres;
    header->bytesPerLine = image->stride;
    header->isPalette = image->hasPalette ? 1 : 0;
    header->bitsPerPixel = image->bpp;
    return REC_OK;
}

REC_API int32_t kRecIsImgPalette(int32_t, Image* image, int32_t, int32_t* isPalette) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    *isPalette = image->hasPalette ? 1 : 0;
    return REC_OK;
}

// Fills 768 bytes of R,G,B triples: the image's palette, or the grey levels of its pixel values
// (1 bit: 0 white, 1 black).
REC_API int32_t kRecGetImgPalette(int32_t, Image* image, int32_t, uint8_t* palette) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    if (image->hasPalette) {
        std::memcpy(palette, image->palette.data(), 768);
        return REC_OK;
    }
    if (image->bpp > 8) return IMG_INVALIDOP_ERR;
    std::memset(palette, 0, 768);
    int levels = 1 << image->bpp;
    for (int i = 0; i < levels; i++) {
        uint8_t grey = image->bpp == 1 ? (i ? 0 : 255) : (uint8_t)(i * 255 / (levels - 1));
        std::memset(palette + 3 * i, grey, 3);
    }
    return REC_OK;
}

// ---- letters

REC_API int32_t kRecGetLetters(Image* image, int32_t, RecLetter** letters, int32_t* count) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    *count = (int32_t)image->letters.size();
    *letters = nullptr;
    if (*count) {
        *letters = (RecLetter*)std::malloc(*count * sizeof(RecLetter));
        std::memcpy(*letters, image->letters.data(), *count * sizeof(RecLetter));
    }
    return REC_OK;
}

REC_API int32_t kRecFree(void* memory) {
    std::free(memory);
    return REC_OK;
}

REC_API int32_t kRecSetLetters(int32_t strength, Image* image, int32_t, const RecLetter* letters, int32_t count) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    if (count < 0 || (count && !letters)) return API_PARAMETER_ERR;
    image->letters.assign(letters, letters + count);
    image->lettersFinal = strength == 0;  // LTS_FINAL
    return REC_OK;
}

REC_API int32_t kRecFreeRecognitionData(Image* image) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    image->letters.clear();
    image->ocrZones.clear();
    image->lettersFinal = false;
    return REC_OK;
}

// ---- user zones

REC_API int32_t kRecInitZone(ZoneInfo* zone) {
    std::memset(zone, 0, sizeof *zone);
    zone->type = ZT_FLOW;
    zone->fillingMethod = FM_DEFAULT;
    return REC_OK;
}

REC_API int32_t kRecGetZoneCount(Image* image, int32_t* count) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    *count = (int32_t)image->userZones.size();
    return REC_OK;
}

REC_API int32_t kRecGetZoneInfo(Image* image, int32_t, ZoneInfo* zone, int32_t index) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    if (index < 0 || index >= (int32_t)image->userZones.size()) return ZONE_NOTFOUND_ERR;
    *zone = image->userZones[index];
    return REC_OK;
}

REC_API int32_t kRecInsertZone(Image* image, int32_t, const ZoneInfo* zone, int32_t index) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    if (index < 0 || index > (int32_t)image->userZones.size()) return ZONE_NOTFOUND_ERR;
    image->userZones.insert(image->userZones.begin() + index, *zone);
    return REC_OK;
}

REC_API int32_t kRecDeleteAllZones(Image* image) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    image->userZones.clear();
    return REC_OK;
}

REC_API int32_t kRecCopyOCRZones(Image* image) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    image->userZones = image->ocrZones;
    return REC_OK;
}

// Zone file: a header line, then one line a zone:
// left top right bottom type userData chkControl fillingMethod recognitionModule filter section
static const char* zoneHeader = "[recognition engine zones]";

REC_API int32_t kRecSaveZones(Image* image, const char* path) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    std::ofstream file(path ? path : "");
    if (!file) return ZONE_FILE_ERR;
    file << zoneHeader << "\n";
    for (const ZoneInfo& z : image->userZones) {
        std::string section(z.chkSect, strnlen(z.chkSect, sizeof z.chkSect));
        file << z.rect.left << ' ' << z.rect.top << ' ' << z.rect.right << ' ' << z.rect.bottom << ' '
             << z.type << ' ' << z.userData << ' ' << z.chkControl << ' ' << z.fillingMethod << ' '
             << z.recognitionModule << ' ' << z.filter << ' ' << escape(section) << "\n";
    }
    return file.flush() ? REC_OK : ZONE_FILE_ERR;
}

REC_API int32_t kRecLoadZones(Image* image, const char* path) {
    if (!isImage(image)) return IMG_HANDLE_ERR;
    std::ifstream file(path ? path : "");
    std::string line;
    if (!file || !std::getline(file, line) || line != zoneHeader) return ZONE_FILE_ERR;
    std::vector<ZoneInfo> zones;
    while (std::getline(file, line)) {
        if (line.empty()) continue;
        std::istringstream fields(line);
        ZoneInfo z;
        kRecInitZone(&z);
        if (!(fields >> z.rect.left >> z.rect.top >> z.rect.right >> z.rect.bottom >> z.type >> z.userData >>
              z.chkControl >> z.fillingMethod >> z.recognitionModule >> z.filter))
            return ZONE_FILE_ERR;
        std::string section;
        std::getline(fields >> std::ws, section);
        std::strncpy(z.chkSect, unescape(section).c_str(), sizeof z.chkSect - 1);
        zones.push_back(z);
    }
    image->userZones = zones;
    return REC_OK;
}
