// Stand-in for the native recognition engine "RecognitionNative" that Evsanix.Recognition calls
// through DllImport. The real engine can't be had: this small replacement is written from the
// library's declarations (Interop/*.cs, Scanner.cs), their struct layouts and the docs beside
// them, with the called functions only. It decodes for real through libzbar. It does not
// validate licence keys: it neither checks nor makes them.
#include <zbar.h>
#include <nlohmann/json.hpp>
#include <unistd.h>

#include <algorithm>
#include <atomic>
#include <chrono>
#include <cmath>
#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <map>
#include <mutex>
#include <set>
#include <string>
#include <vector>

using namespace zbar;
using json = nlohmann::json;
using Clock = std::chrono::steady_clock;
typedef uint32_t ScBool;

namespace {

// Every handle is a pointer to one of these, shared through retain and release.
struct Obj {
    std::atomic<int> refs{1};
    Obj() {}
    Obj(const Obj&) : refs(1) {}
    virtual ~Obj() {}
};
template <class T> T* retain(T* o) { if (o) ++o->refs; return o; }
void release(Obj* o) { if (o && --o->refs == 0) delete o; }

enum : uint32_t {
    Unknown = 0, Ean13 = 0x01, Ean8 = 0x02, Upca = 0x04, Upce = 0x08, Code128 = 0x10, Code39 = 0x20,
    Code93 = 0x40, Itf = 0x80, Qr = 0x100, DataMatrix = 0x200, Pdf417 = 0x400, Msi = 0x800,
    Databar = 0x1000, DatabarExp = 0x2000, Codabar = 0x4000, Aztec = 0x8000, TwoDigit = 0x10000,
    FiveDigit = 0x20000, MaxiCode = 0x40000, Code11 = 0x80000, DatabarLim = 0x100000, Code25 = 0x200000,
    MicroPdf = 0x400000, Rm4scc = 0x800000, Kix = 0x1000000, DotCode = 0x2000000, MicroQr = 0x4000000,
    Code32 = 0x8000000, Lapa4sc = 0x10000000
};

struct SymbologyInfo { uint32_t symbology; const char* name; zbar_symbol_type_t zbar; };
const SymbologyInfo kSymbologies[] = {
    {Ean13, "ean13", ZBAR_EAN13}, {Ean8, "ean8", ZBAR_EAN8}, {Upca, "upca", ZBAR_UPCA},
    {Upce, "upce", ZBAR_UPCE}, {Code128, "code128", ZBAR_CODE128}, {Code39, "code39", ZBAR_CODE39},
    {Code93, "code93", ZBAR_CODE93}, {Itf, "itf", ZBAR_I25}, {Qr, "qr", ZBAR_QRCODE},
    {DataMatrix, "data-matrix", ZBAR_NONE}, {Pdf417, "pdf417", ZBAR_PDF417}, {Msi, "msi-plessey", ZBAR_NONE},
    {Databar, "databar", ZBAR_DATABAR}, {DatabarExp, "databar-expanded", ZBAR_DATABAR_EXP},
    {DatabarLim, "databar-limited", ZBAR_NONE}, {Codabar, "codabar", ZBAR_CODABAR}, {Aztec, "aztec", ZBAR_NONE},
    {TwoDigit, "two-digit-add-on", ZBAR_EAN2}, {FiveDigit, "five-digit-add-on", ZBAR_EAN5},
    {Code11, "code11", ZBAR_NONE}, {MaxiCode, "maxicode", ZBAR_NONE}, {Code25, "code25", ZBAR_NONE},
    {MicroPdf, "micropdf417", ZBAR_NONE}, {Rm4scc, "rm4scc", ZBAR_NONE}, {Kix, "kix", ZBAR_NONE},
    {DotCode, "dotcode", ZBAR_NONE}, {MicroQr, "microqr", ZBAR_NONE}, {Code32, "code32", ZBAR_NONE},
    {Lapa4sc, "lapa4sc", ZBAR_NONE},
};

bool is2d(uint32_t s) {
    return s == Qr || s == DataMatrix || s == Pdf417 || s == Aztec || s == MaxiCode || s == MicroPdf ||
           s == DotCode || s == MicroQr;
}

// Interop structs, laid out as the managed declarations are.
struct ScPoint { int32_t x, y; };
struct ScPointF { float x, y; };
struct ScRectangleF { float x, y, width, height; };
struct ScQuadrilateral { ScPoint top_left, top_right, bottom_right, bottom_left; };
struct ScByteArray { const uint8_t* data; uint32_t size; uint32_t flags; };
struct ScData { char* data; uint32_t length; uint16_t flags; };
struct ScEncodingRange { ScData encoding; uint32_t start, end; };
struct ScEncodingArray { ScEncodingRange* data; uint32_t size; };
struct ScError { char* message; uint32_t code; };
struct ScProcessFrameResult { int32_t status; uint32_t frame_id; };
struct SpData { char* data; size_t length; uint16_t flags; };

enum Status : int32_t {
    STATUS_UNKNOWN, STATUS_SUCCESS, STATUS_INTERNAL_ERROR, STATUS_FRAME_SEQUENCE_NOT_STARTED,
    STATUS_UNSUPPORTED_IMAGE_DATA, STATUS_INCONSISTENT_IMAGE_DATA, STATUS_NO_NETWORK_CONNECTION,
    STATUS_LICENSE_FILE_EXPIRED, STATUS_LICENSE_FILE_IO_ERROR, STATUS_LICENSE_VALIDATION_FAILED,
    STATUS_LICENSE_VALIDATION_FAILED_400, STATUS_LICENSE_VALIDATION_FAILED_403
};

enum Layout : int32_t { Gray8U = 1, Rgb8U = 2, Rgba8U = 4, YpCbCr8U = 8, YpCrCb8U = 16, Yuyv8U = 32 };
enum Constraint : int32_t { Restrict = 1, Hint = 2 };

char* copyString(const std::string& s) {
    char* p = static_cast<char*>(malloc(s.size() + 1));
    memcpy(p, s.data(), s.size());
    p[s.size()] = 0;
    return p;
}

bool inside(const ScRectangleF& r, float x, float y) {
    return x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
}

void center(const ScQuadrilateral& q, float& x, float& y) {
    x = (q.top_left.x + q.top_right.x + q.bottom_right.x + q.bottom_left.x) / 4.0f;
    y = (q.top_left.y + q.top_right.y + q.bottom_right.y + q.bottom_left.y) / 4.0f;
}

struct ImageDescription : Obj {
    int32_t layout = 0;
    uint32_t width = 0, height = 0, first_plane_offset = 0, first_plane_row_bytes = 0;
    uint32_t second_plane_offset = 0, second_plane_row_bytes = 0, memory_size = 0;
};

struct SymbologySettings : Obj {
    bool enabled = false, color_inverted = false;
    uint32_t checksums = 0;
    std::set<std::string> extensions;
    std::vector<uint16_t> active_symbol_counts;
};

struct ScannerSettings : Obj {
    std::map<uint32_t, SymbologySettings*> symbologies;
    std::map<std::string, int32_t> properties;
    int32_t constraint_1d = 0, constraint_2d = 0, direction_hint = 0;
    int32_t max_codes_per_frame = 0, duplicate_filter = 0, caching_duration = 0;
    uint32_t focus_mode = 2;  // Auto
    ScRectangleF area_1d{0.05f, 0.45f, 0.9f, 0.1f}, area_2d{0.2f, 0.05f, 0.6f, 0.9f}, search_area{0, 0, 1, 1};
    bool restricted = false, landscape = true;
    ScPointF hot_spot{0.5f, 0.5f};

    ~ScannerSettings() { for (auto& kv : symbologies) release(kv.second); }

    SymbologySettings* symbology(uint32_t s) {
        SymbologySettings*& p = symbologies[s];
        if (!p) p = new SymbologySettings();
        return p;
    }

    ScannerSettings* clone() const {
        auto* c = new ScannerSettings(*this);
        for (auto& kv : c->symbologies) kv.second = new SymbologySettings(*kv.second);
        return c;
    }
};

struct Barcode : Obj {
    uint32_t symbology = Unknown;
    std::string data;
    bool recognized = false, gs1 = false, color_inverted = false;
    ScQuadrilateral location{};
    uint32_t tracked_id = 0;
};

struct BarcodeArray : Obj {
    std::vector<Barcode*> items;
    ~BarcodeArray() { for (auto* b : items) release(b); }
};

// A code as libzbar found it, before the settings' rules.
struct Found {
    uint32_t symbology;
    std::string data;
    ScQuadrilateral location;
    int orientation;
    bool gs1, inverted;
};

std::vector<Found> decode(const std::vector<uint8_t>& gray, uint32_t w, uint32_t h, bool upca, bool inverted) {
    std::vector<Found> out;
    zbar_image_scanner_t* scanner = zbar_image_scanner_create();
    zbar_image_scanner_set_config(scanner, ZBAR_NONE, ZBAR_CFG_ENABLE, 0);
    for (const auto& s : kSymbologies) {
        // Without UPC-A enabled, libzbar reports a UPC-A code as the EAN-13 with a leading zero.
        if (s.zbar != ZBAR_NONE && (s.zbar != ZBAR_UPCA || upca))
            zbar_image_scanner_set_config(scanner, s.zbar, ZBAR_CFG_ENABLE, 1);
    }
    zbar_image_t* image = zbar_image_create();
    zbar_image_set_format(image, zbar_fourcc('Y', '8', '0', '0'));
    zbar_image_set_size(image, w, h);
    zbar_image_set_data(image, gray.data(), gray.size(), nullptr);
    if (zbar_scan_image(scanner, image) > 0) {
        for (const zbar_symbol_t* sym = zbar_image_first_symbol(image); sym; sym = zbar_symbol_next(sym)) {
            Found f{Unknown, std::string(zbar_symbol_get_data(sym), zbar_symbol_get_data_length(sym)), {},
                    zbar_symbol_get_orientation(sym), (zbar_symbol_get_modifiers(sym) & (1 << ZBAR_MOD_GS1)) != 0,
                    inverted};
            for (const auto& s : kSymbologies)
                if (s.zbar != ZBAR_NONE && s.zbar == zbar_symbol_get_type(sym)) f.symbology = s.symbology;
            int x0 = INT32_MAX, y0 = INT32_MAX, x1 = INT32_MIN, y1 = INT32_MIN;
            for (unsigned i = 0; i < zbar_symbol_get_loc_size(sym); ++i) {
                x0 = std::min(x0, zbar_symbol_get_loc_x(sym, i));
                x1 = std::max(x1, zbar_symbol_get_loc_x(sym, i));
                y0 = std::min(y0, zbar_symbol_get_loc_y(sym, i));
                y1 = std::max(y1, zbar_symbol_get_loc_y(sym, i));
            }
            if (x0 <= x1) f.location = {{x0, y0}, {x1, y0}, {x1, y1}, {x0, y1}};
            if (f.symbology != Unknown) out.push_back(f);
        }
    }
    zbar_image_destroy(image);
    zbar_image_scanner_destroy(scanner);
    return out;
}

int digit(char c) { return c >= '0' && c <= '9' ? c - '0' : -1; }

// Mod 10 with the 3-1 weights, counted from the check digit at the end.
bool mod10(const std::string& d) {
    if (d.size() < 2) return false;
    int sum = 0;
    for (size_t i = 0; i + 1 < d.size(); ++i) {
        int v = digit(d[d.size() - 2 - i]);
        if (v < 0) return false;
        sum += v * (i % 2 == 0 ? 3 : 1);
    }
    return digit(d.back()) == (10 - sum % 10) % 10;
}

bool modN(const std::string& d, const char* alphabet, int n, bool includeLast) {
    int sum = 0;
    for (size_t i = 0; i < d.size(); ++i) {
        const char* p = strchr(alphabet, d[i]);
        if (!p || !d[i]) return false;
        if (i + 1 < d.size() || includeLast) sum += int(p - alphabet);
        else return (sum % n) == int(p - alphabet);
    }
    return sum % n == 0;
}

// A set checksum that this engine can verify must hold; the others are not checked.
bool checksumsHold(uint32_t symbology, uint32_t checksums, const std::string& d) {
    bool checked = false;
    if (checksums & 0x01) { checked = true; if (mod10(d)) return true; }
    if ((checksums & 0x100) && symbology == Code39) {
        checked = true;
        if (d.size() > 1 && modN(d, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%", 43, false)) return true;
    }
    if ((checksums & 0x200) && symbology == Codabar) {
        checked = true;
        if (modN(d, "0123456789-$:/.+ABCD", 16, true)) return true;
    }
    return !checked;
}

int directionBit(int orientation) {
    switch (orientation) {
        case ZBAR_ORIENT_UP: return 0x01;
        case ZBAR_ORIENT_DOWN: return 0x02;
        case ZBAR_ORIENT_RIGHT: return 0x04;
        case ZBAR_ORIENT_LEFT: return 0x08;
        default: return 0x0F;
    }
}

long long msBetween(Clock::time_point a, Clock::time_point b) {
    return std::chrono::duration_cast<std::chrono::milliseconds>(b - a).count();
}

struct Session : Obj {
    std::mutex m;
    BarcodeArray* newly_recognized = new BarcodeArray();
    BarcodeArray* newly_localized = new BarcodeArray();
    BarcodeArray* all_recognized = new BarcodeArray();
    struct Seen { Clock::time_point reported, seen; };
    std::map<std::string, Seen> history;
    std::vector<std::pair<std::string, Barcode*>> all;
    uint32_t last_frame_id = 0;

    static void replace(BarcodeArray*& slot, BarcodeArray* a) { release(slot); slot = a; }

    void rebuildAll() {
        auto* a = new BarcodeArray();
        for (auto& kv : all) a->items.push_back(retain(kv.second));
        replace(all_recognized, a);
    }

    ~Session() {
        for (auto& kv : all) release(kv.second);
        release(newly_recognized);
        release(newly_localized);
        release(all_recognized);
    }

    void clear() {
        std::lock_guard<std::mutex> lock(m);
        history.clear();
        for (auto& kv : all) release(kv.second);
        all.clear();
        replace(newly_recognized, new BarcodeArray());
        replace(newly_localized, new BarcodeArray());
        rebuildAll();
    }

    // A code is newly recognized unless the identical code was reported within the duplicate
    // filter, or seen within the caching duration.
    void update(const std::vector<Barcode*>& recognized, const std::vector<Barcode*>& localized, uint32_t frame,
                Clock::time_point now, int32_t filter, int32_t caching) {
        std::lock_guard<std::mutex> lock(m);
        auto* fresh = new BarcodeArray();
        auto* located = new BarcodeArray();
        for (auto* b : localized) located->items.push_back(retain(b));
        bool changed = false;
        for (auto* b : recognized) {
            std::string key = std::to_string(b->symbology) + ":" + b->data;
            auto it = history.find(key);
            bool report = it == history.end() ||
                          (msBetween(it->second.reported, now) >= filter &&
                           !(caching > 0 && msBetween(it->second.seen, now) < caching));
            Seen& seen = history[key];
            seen.seen = now;
            if (!report) continue;
            seen.reported = now;
            fresh->items.push_back(retain(b));
            changed = true;
            auto known = std::find_if(all.begin(), all.end(), [&](const std::pair<std::string, Barcode*>& kv) { return kv.first == key; });
            if (known == all.end()) {
                all.emplace_back(key, retain(b));
            } else {
                release(known->second);
                known->second = retain(b);
            }
        }
        replace(newly_recognized, fresh);
        replace(newly_localized, located);
        if (changed) rebuildAll();
        last_frame_id = frame;
    }

};

struct Context;
struct Tracker;

struct CodeScanner : Obj {
    Context* context;
    ScannerSettings* settings;
    Session* session = new Session();
    std::mutex m;

    CodeScanner(Context* c, ScannerSettings* s);
    ~CodeScanner();

    void apply(ScannerSettings* s) {
        std::lock_guard<std::mutex> lock(m);
        release(settings);
        settings = s->clone();
    }

    // Applies the settings' rules to what libzbar found and hands the frame's codes to the session.
    std::vector<Barcode*> process(const std::vector<uint8_t>& gray, uint32_t w, uint32_t h, uint32_t frame,
                                  Clock::time_point now) {
        std::lock_guard<std::mutex> lock(m);
        ScannerSettings& s = *settings;
        std::vector<Found> found = decode(gray, w, h, s.symbology(Upca)->enabled, false);
        bool anyInverted = false;
        for (auto& kv : s.symbologies) anyInverted |= kv.second->enabled && kv.second->color_inverted;
        if (anyInverted) {
            std::vector<uint8_t> inv(gray.size());
            std::transform(gray.begin(), gray.end(), inv.begin(), [](uint8_t v) { return uint8_t(255 - v); });
            for (auto& f : decode(inv, w, h, s.symbology(Upca)->enabled, true)) found.push_back(f);
        }
        std::vector<Barcode*> recognized, localized;
        for (const Found& f : found) {
            float cx, cy;
            center(f.location, cx, cy);
            cx /= w;
            cy /= h;
            bool twoD = is2d(f.symbology);
            if (!inside(s.search_area, cx, cy)) continue;
            if ((twoD ? s.constraint_2d : s.constraint_1d) == Restrict && !inside(twoD ? s.area_2d : s.area_1d, cx, cy))
                continue;
            if (!twoD && s.direction_hint && !(s.direction_hint & directionBit(f.orientation))) continue;
            SymbologySettings* sym = s.symbology(f.symbology);
            if (f.inverted && !sym->color_inverted) continue;
            auto* b = new Barcode();
            b->location = f.location;
            b->color_inverted = f.inverted;
            const auto& counts = sym->active_symbol_counts;
            if (sym->enabled && checksumsHold(f.symbology, sym->checksums, f.data) &&
                (counts.empty() || std::find(counts.begin(), counts.end(), f.data.size()) != counts.end())) {
                b->recognized = true;
                b->symbology = f.symbology;
                b->data = f.data;
                b->gs1 = f.gs1;
                if (f.symbology == Ean13 && sym->extensions.count("remove_leading_zero") && b->data.size() == 13 &&
                    b->data[0] == '0')
                    b->data.erase(0, 1);
                recognized.push_back(b);
            } else {
                localized.push_back(b);
            }
        }
        if (s.restricted) {
            auto dist = [&](Barcode* b) {
                float x, y;
                center(b->location, x, y);
                return std::hypot(x / w - s.hot_spot.x, y / h - s.hot_spot.y);
            };
            std::stable_sort(recognized.begin(), recognized.end(), [&](Barcode* a, Barcode* b) { return dist(a) < dist(b); });
        }
        if (s.max_codes_per_frame > 0 && recognized.size() > size_t(s.max_codes_per_frame)) {
            for (size_t i = s.max_codes_per_frame; i < recognized.size(); ++i) release(recognized[i]);
            recognized.resize(s.max_codes_per_frame);
        }
        session->update(recognized, localized, frame, now, s.duplicate_filter, s.caching_duration);
        recognized.insert(recognized.end(), localized.begin(), localized.end());
        return recognized;
    }
};

struct Callbacks {
    void (*appeared)(Barcode*, void*);
    void (*updated)(Barcode*, void*);
    void (*lost)(uint32_t type, uint32_t id, void*);
    void (*predicted)(uint32_t id, ScQuadrilateral location, float dt, void*);
};

struct Context : Obj {
    std::vector<std::string> strings;
    std::recursive_mutex m;
    bool in_sequence = false;
    uint32_t frame_id = 0;
    float latitude = 0, longitude = 0;
    std::vector<CodeScanner*> scanners;
    std::vector<Tracker*> trackers;

    bool writablePath() const { return !strings[1].empty() && access(strings[1].c_str(), W_OK) == 0; }
    void process(ImageDescription* d, const uint8_t* data, ScProcessFrameResult* r);
};

CodeScanner::CodeScanner(Context* c, ScannerSettings* s) : context(retain(c)), settings(s->clone()) {
    std::lock_guard<std::recursive_mutex> lock(c->m);
    c->scanners.push_back(this);
}

CodeScanner::~CodeScanner() {
    {
        std::lock_guard<std::recursive_mutex> lock(context->m);
        context->scanners.erase(std::find(context->scanners.begin(), context->scanners.end(), this));
    }
    release(session);
    release(settings);
    release(context);
}

// Follows the codes of each frame: a recognized code by its data, another by its location.
struct Tracker : Obj {
    struct Track {
        uint32_t id, symbology;
        std::string data;
        ScQuadrilateral location;
        float vx = 0, vy = 0;
        Barcode* current = nullptr;
        Barcode* first_recognized = nullptr;
        bool seen = false;
    };
    Context* context;
    Callbacks callbacks;
    void* data;
    bool enabled;
    uint32_t next_id = 1;
    std::vector<Track> tracks;
    Clock::time_point last;
    bool has_last = false;

    Tracker(Context* c, const Callbacks& cb, void* d) : context(retain(c)), callbacks(cb), data(d) {
        enabled = c->writablePath();
        std::lock_guard<std::recursive_mutex> lock(c->m);
        c->trackers.push_back(this);
    }

    ~Tracker() {
        {
            std::lock_guard<std::recursive_mutex> lock(context->m);
            context->trackers.erase(std::find(context->trackers.begin(), context->trackers.end(), this));
        }
        for (auto& t : tracks) { release(t.current); release(t.first_recognized); }
        release(context);
    }

    void update(const std::vector<Barcode*>& codes, Clock::time_point now) {
        if (!enabled) return;
        float dt = has_last ? std::chrono::duration<float>(now - last).count() : 0.0f;
        last = now;
        has_last = true;
        for (auto& t : tracks) t.seen = false;
        std::vector<uint32_t> updated;
        for (Barcode* b : codes) {
            float bx, by;
            center(b->location, bx, by);
            Track* match = nullptr;
            float best = 0;
            for (auto& t : tracks) {
                if (t.seen) continue;
                if (b->recognized && t.symbology == b->symbology && t.data == b->data) { match = &t; break; }
                float tx, ty;
                center(t.location, tx, ty);
                float reach = std::hypot(float(t.location.bottom_right.x - t.location.top_left.x),
                                         float(t.location.bottom_right.y - t.location.top_left.y)) / 2 + 1;
                float d = std::hypot(bx - tx, by - ty);
                if (d <= reach && (!match || d < best)) { match = &t; best = d; }
            }
            if (!match) {
                tracks.push_back(Track{next_id++, b->symbology, b->data, b->location});
                match = &tracks.back();
            } else {
                float tx, ty;
                center(match->location, tx, ty);
                match->vx = dt > 0 ? (bx - tx) / dt : 0;
                match->vy = dt > 0 ? (by - ty) / dt : 0;
                match->location = b->location;
                if (b->recognized) { match->symbology = b->symbology; match->data = b->data; }
                updated.push_back(match->id);
            }
            bool isNew = match->current == nullptr;
            match->seen = true;
            b->tracked_id = match->id;
            release(match->current);
            match->current = retain(b);
            if (b->recognized && !match->first_recognized) match->first_recognized = retain(b);
            (isNew ? callbacks.appeared : callbacks.updated)(b, data);
        }
        for (auto& t : tracks) {
            if (!t.seen || std::find(updated.begin(), updated.end(), t.id) == updated.end()) continue;
            ScQuadrilateral p = t.location;
            int dx = int(std::lround(t.vx * dt)), dy = int(std::lround(t.vy * dt));
            for (ScPoint* q : {&p.top_left, &p.top_right, &p.bottom_right, &p.bottom_left}) { q->x += dx; q->y += dy; }
            callbacks.predicted(t.id, p, dt, data);
        }
        for (auto it = tracks.begin(); it != tracks.end();) {
            if (it->seen) { ++it; continue; }
            callbacks.lost(1, it->id, data);
            release(it->current);
            release(it->first_recognized);
            it = tracks.erase(it);
        }
    }
};

// Reads the first plane as luma, one byte a pixel.
bool toGray(const ImageDescription& d, const uint8_t* data, std::vector<uint8_t>& gray, int32_t& status) {
    uint32_t bpp;
    switch (d.layout) {
        case Gray8U: case YpCbCr8U: case YpCrCb8U: bpp = 1; break;
        case Yuyv8U: bpp = 2; break;
        case Rgb8U: bpp = 3; break;
        case Rgba8U: bpp = 4; break;
        default: status = STATUS_UNSUPPORTED_IMAGE_DATA; return false;
    }
    uint64_t row = d.first_plane_row_bytes ? d.first_plane_row_bytes : uint64_t(d.width) * bpp;
    if (!data || d.width == 0 || d.height == 0 || d.memory_size == 0 || row < uint64_t(d.width) * bpp ||
        d.first_plane_offset + row * (d.height - 1) + uint64_t(d.width) * bpp > d.memory_size) {
        status = STATUS_INCONSISTENT_IMAGE_DATA;
        return false;
    }
    gray.resize(size_t(d.width) * d.height);
    for (uint32_t y = 0; y < d.height; ++y) {
        const uint8_t* src = data + d.first_plane_offset + row * y;
        uint8_t* dst = &gray[size_t(y) * d.width];
        for (uint32_t x = 0; x < d.width; ++x, src += bpp)
            dst[x] = bpp >= 3 ? uint8_t((src[0] * 77 + src[1] * 150 + src[2] * 29) >> 8) : src[0];
    }
    return true;
}

void Context::process(ImageDescription* d, const uint8_t* data, ScProcessFrameResult* r) {
    std::lock_guard<std::recursive_mutex> lock(m);
    r->frame_id = 0;
    if (!in_sequence) { r->status = STATUS_FRAME_SEQUENCE_NOT_STARTED; return; }
    std::vector<uint8_t> gray;
    if (!toGray(*d, data, gray, r->status)) return;
    r->frame_id = ++frame_id;
    r->status = STATUS_SUCCESS;
    Clock::time_point now = Clock::now();
    std::vector<Barcode*> codes;
    std::vector<CodeScanner*> current(scanners);
    for (auto* s : current) retain(s);
    for (auto* s : current) {
        for (auto* b : s->process(gray, d->width, d->height, frame_id, now)) codes.push_back(b);
        release(s);
    }
    std::vector<Tracker*> following(trackers);
    for (auto* t : following) retain(t);
    for (auto* t : following) { t->update(codes, now); release(t); }
    for (auto* b : codes) release(b);
}

struct Transformation { std::string type, separator; };
struct TransformationData {
    bool ok = true;
    std::string error, type, text;
    std::vector<uint8_t> raw;
};

SpData spString(const std::string& s) { return SpData{copyString(s), s.size(), 0}; }

ScRectangleF rectFromJson(const json& j) {
    return ScRectangleF{j.at("x").get<float>(), j.at("y").get<float>(), j.at("width").get<float>(), j.at("height").get<float>()};
}

uint32_t symbologyByName(const std::string& name) {
    for (const auto& s : kSymbologies) if (name == s.name) return s.symbology;
    throw std::runtime_error("unknown symbology '" + name + "'");
}

int32_t nameValue(const json& j, const std::map<std::string, int32_t>& names, const char* what) {
    if (j.is_number_integer()) return j.get<int32_t>();
    auto it = names.find(j.get<std::string>());
    if (it == names.end()) throw std::runtime_error(std::string("unknown ") + what + " '" + j.get<std::string>() + "'");
    return it->second;
}

const std::map<std::string, int32_t> kChecksums = {{"none", 0}, {"mod10", 0x01}, {"mod11", 0x02}, {"mod47", 0x04},
    {"mod103", 0x10}, {"mod1010", 0x20}, {"mod1110", 0x40}, {"mod43", 0x100}, {"mod16", 0x200}};
const std::map<std::string, int32_t> kDirections = {{"none", 0}, {"left-to-right", 1}, {"right-to-left", 2},
    {"top-to-bottom", 4}, {"bottom-to-top", 8}, {"vertical", 12}, {"horizontal", 3}};
const std::map<std::string, int32_t> kConstraints = {{"none", 0}, {"restrict", Restrict}, {"hint", Hint}};
const std::map<std::string, int32_t> kFocusModes = {{"unknown", 0}, {"fixed", 1}, {"auto", 2}, {"manual", 4}};

void symbologyFromJson(SymbologySettings& s, const json& j) {
    if (j.is_boolean()) { s.enabled = j.get<bool>(); return; }
    for (auto& [key, v] : j.items()) {
        if (key == "enabled") s.enabled = v.get<bool>();
        else if (key == "colorInvertedEnabled") s.color_inverted = v.get<bool>();
        else if (key == "checksums") { s.checksums = 0; for (auto& c : v) s.checksums |= nameValue(c, kChecksums, "checksum"); }
        else if (key == "extensions") { s.extensions.clear(); for (auto& e : v) s.extensions.insert(e.get<std::string>()); }
        else if (key == "activeSymbolCounts") s.active_symbol_counts = v.get<std::vector<uint16_t>>();
        else throw std::runtime_error("unknown symbology setting '" + key + "'");
    }
}

ScannerSettings* settingsFromJson(const std::string& text) {
    json j = json::parse(text);
    if (!j.is_object()) throw std::runtime_error("the settings must be a JSON object");
    auto* s = new ScannerSettings();
    try {
        for (auto& [key, v] : j.items()) {
            if (key == "symbologies") { for (auto& [name, sym] : v.items()) symbologyFromJson(*s->symbology(symbologyByName(name)), sym); }
            else if (key == "maxNumberOfCodesPerFrame") s->max_codes_per_frame = v.get<int32_t>();
            else if (key == "codeDuplicateFilter") s->duplicate_filter = v.get<int32_t>();
            else if (key == "codeCachingDuration") s->caching_duration = v.get<int32_t>();
            else if (key == "codeDirectionHint") s->direction_hint = nameValue(v, kDirections, "code direction");
            else if (key == "codeLocationArea1d") s->area_1d = rectFromJson(v);
            else if (key == "codeLocationArea2d") s->area_2d = rectFromJson(v);
            else if (key == "searchArea") s->search_area = rectFromJson(v);
            else if (key == "codeLocationConstraint1d") s->constraint_1d = nameValue(v, kConstraints, "constraint");
            else if (key == "codeLocationConstraint2d") s->constraint_2d = nameValue(v, kConstraints, "constraint");
            else if (key == "focusMode") s->focus_mode = nameValue(v, kFocusModes, "focus mode");
            else if (key == "properties") { for (auto& [name, p] : v.items()) s->properties[name] = p.get<int32_t>(); }
            else throw std::runtime_error("unknown setting '" + key + "'");
        }
    } catch (...) {
        release(s);
        throw;
    }
    return s;
}

const char* statusMessage(int32_t status) {
    switch (status) {
        case STATUS_SUCCESS: return "Success";
        case STATUS_INTERNAL_ERROR: return "Internal error";
        case STATUS_FRAME_SEQUENCE_NOT_STARTED: return "The frame sequence has not been started";
        case STATUS_UNSUPPORTED_IMAGE_DATA: return "The image layout is not supported";
        case STATUS_INCONSISTENT_IMAGE_DATA: return "The image data is inconsistent with its description";
        case STATUS_NO_NETWORK_CONNECTION: return "No network connection";
        case STATUS_LICENSE_FILE_EXPIRED: return "The license file has expired";
        case STATUS_LICENSE_FILE_IO_ERROR: return "The license file could not be read or written";
        case STATUS_LICENSE_VALIDATION_FAILED: return "License validation failed";
        case STATUS_LICENSE_VALIDATION_FAILED_400: return "License validation failed (400)";
        case STATUS_LICENSE_VALIDATION_FAILED_403: return "License validation failed (403)";
        default: return "Unknown status";
    }
}

}  // namespace

#define RETAIN_RELEASE(prefix, Type) \
    extern "C" void prefix##_retain(Type* o) { retain(o); } \
    extern "C" void prefix##_release(Type* o) { release(o); }

RETAIN_RELEASE(sc_recognition_context, Context)
RETAIN_RELEASE(sc_image_description, ImageDescription)
RETAIN_RELEASE(sc_barcode_scanner, CodeScanner)
RETAIN_RELEASE(sc_barcode_scanner_session, Session)
RETAIN_RELEASE(sc_barcode_scanner_settings, ScannerSettings)
RETAIN_RELEASE(sc_symbology_settings, SymbologySettings)
RETAIN_RELEASE(sc_barcode_array, BarcodeArray)
RETAIN_RELEASE(sc_barcode, Barcode)
RETAIN_RELEASE(sc_object_tracker, Tracker)

extern "C" {

const char* sc_get_version() { return "1.0.0-zbar-stand-in"; }

const char* sc_context_status_flag_get_message(int32_t status) { return statusMessage(status); }

void sc_free(void* p) { free(p); }

void sc_error_free(ScError* e) {
    free(e->message);
    e->message = nullptr;
}

// Recognition context

Context* sc_recognition_context_new_windows(const char* license_key, const char* writable_data_path, const char* platform,
                                            const char* platform_version, const char* framework,
                                            const char* device_model_name, const char* application_id,
                                            const char* device_name, const char* external_id) {
    auto* c = new Context();
    for (const char* s : {license_key, writable_data_path, platform, platform_version, framework, device_model_name,
                          application_id, device_name, external_id})
        c->strings.push_back(s ? s : "");
    return c;
}

void sc_recognition_context_start_new_frame_sequence(Context* c) {
    std::lock_guard<std::recursive_mutex> lock(c->m);
    c->in_sequence = true;
}

void sc_recognition_context_end_frame_sequence(Context* c) {
    std::lock_guard<std::recursive_mutex> lock(c->m);
    c->in_sequence = false;
}

void sc_recognition_context_process_frame_win(Context* c, ImageDescription* d, const uint8_t* data, ScProcessFrameResult* r) {
    c->process(d, data, r);
}

void sc_recognition_context_set_geographical_location(Context* c, float latitude, float longitude) {
    c->latitude = latitude;
    c->longitude = longitude;
}

// Image description

ImageDescription* sc_image_description_new() { return new ImageDescription(); }

#define FIELD(name, type) \
    type sc_image_description_get_##name(ImageDescription* d) { return d->name; } \
    void sc_image_description_set_##name(ImageDescription* d, type v) { d->name = v; }
FIELD(layout, int32_t)
FIELD(width, uint32_t)
FIELD(height, uint32_t)
FIELD(first_plane_offset, uint32_t)
FIELD(first_plane_row_bytes, uint32_t)
FIELD(second_plane_offset, uint32_t)
FIELD(second_plane_row_bytes, uint32_t)
FIELD(memory_size, uint32_t)
#undef FIELD

// CodeScanner settings

ScannerSettings* sc_barcode_scanner_settings_new() { return new ScannerSettings(); }

ScannerSettings* sc_barcode_scanner_settings_clone(ScannerSettings* s) { return s->clone(); }

ScannerSettings* sc_barcode_scanner_settings_new_from_json(const char* text, ScError* error) {
    try {
        return settingsFromJson(text ? text : "");
    } catch (const std::exception& e) {
        error->message = copyString(e.what());
        error->code = 1;
        return nullptr;
    }
}

int32_t sc_barcode_scanner_settings_get_property(ScannerSettings* s, const char* key) {
    auto it = s->properties.find(key);
    return it == s->properties.end() ? -1 : it->second;
}

void sc_barcode_scanner_settings_set_property(ScannerSettings* s, const char* key, int32_t value) {
    s->properties[key] = value;
}

void sc_barcode_scanner_settings_set_symbology_enabled(ScannerSettings* s, uint32_t symbology, ScBool enabled) {
    s->symbology(symbology)->enabled = enabled != 0;
}

SymbologySettings* sc_barcode_scanner_settings_get_symbology_settings(ScannerSettings* s, uint32_t symbology) {
    return s->symbology(symbology);
}

#define SETTING(name, field, type) \
    type sc_barcode_scanner_settings_get_##name(ScannerSettings* s) { return s->field; } \
    void sc_barcode_scanner_settings_set_##name(ScannerSettings* s, type v) { s->field = v; }
SETTING(code_location_constraint_1d, constraint_1d, int32_t)
SETTING(code_location_constraint_2d, constraint_2d, int32_t)
SETTING(code_direction_hint, direction_hint, int32_t)
SETTING(max_number_of_codes_per_frame, max_codes_per_frame, int32_t)
SETTING(code_duplicate_filter, duplicate_filter, int32_t)
SETTING(code_caching_duration, caching_duration, int32_t)
SETTING(code_location_area_1d, area_1d, ScRectangleF)
SETTING(code_location_area_2d, area_2d, ScRectangleF)
SETTING(search_area, search_area, ScRectangleF)
SETTING(focus_mode, focus_mode, uint32_t)
#undef SETTING

// The restricted area becomes the code location area of 1D and 2D codes, restricted to it; the
// codes nearest the hot spot come first.
void sc_barcode_scanner_settings_set_restricted_scan_area(ScannerSettings* s, ScRectangleF area, ScPointF hot_spot,
                                                          ScBool is_landscape) {
    s->area_1d = s->area_2d = area;
    s->constraint_1d = s->constraint_2d = Restrict;
    s->hot_spot = hot_spot;
    s->landscape = is_landscape != 0;
    s->restricted = true;
}

// Symbology settings

uint32_t sc_symbology_settings_get_checksums(SymbologySettings* s) { return s->checksums; }
void sc_symbology_settings_set_checksums(SymbologySettings* s, uint32_t v) { s->checksums = v; }
ScBool sc_symbology_settings_is_enabled(SymbologySettings* s) { return s->enabled; }
void sc_symbology_settings_set_enabled(SymbologySettings* s, ScBool v) { s->enabled = v != 0; }
ScBool sc_symbology_settings_is_color_inverted_enabled(SymbologySettings* s) { return s->color_inverted; }
void sc_symbology_settings_set_color_inverted_enabled(SymbologySettings* s, ScBool v) { s->color_inverted = v != 0; }

void sc_symbology_settings_set_extension_enabled(SymbologySettings* s, const char* key, ScBool enabled) {
    if (enabled) s->extensions.insert(key);
    else s->extensions.erase(key);
}

ScBool sc_symbology_settings_is_extension_enabled(SymbologySettings* s, const char* key) {
    return s->extensions.count(key) != 0;
}

void sc_symbology_settings_set_active_symbol_counts(SymbologySettings* s, const uint16_t* counts, uint16_t length) {
    s->active_symbol_counts.assign(counts, counts + length);
}

// The buffer is the caller's, freed with sc_free.
void sc_symbology_settings_get_active_symbol_counts(SymbologySettings* s, uint16_t** counts, uint16_t* length) {
    *length = uint16_t(s->active_symbol_counts.size());
    *counts = static_cast<uint16_t*>(malloc(std::max<size_t>(1, *length) * sizeof(uint16_t)));
    std::copy(s->active_symbol_counts.begin(), s->active_symbol_counts.end(), *counts);
}

// CodeScanner and session

CodeScanner* sc_barcode_scanner_new_with_settings(Context* c, ScannerSettings* s) { return new CodeScanner(c, s); }
Session* sc_barcode_scanner_get_session(CodeScanner* s) { return s->session; }
void sc_barcode_scanner_apply_settings(CodeScanner* s, ScannerSettings* settings) { s->apply(settings); }
void sc_barcode_scanner_wait_for_setup_completed(CodeScanner*) {}
ScBool sc_barcode_scanner_is_setup_complete(CodeScanner*) { return 1; }

BarcodeArray* sc_barcode_scanner_session_get_newly_recognized_codes(Session* s) {
    std::lock_guard<std::mutex> lock(s->m);
    return s->newly_recognized;
}

BarcodeArray* sc_barcode_scanner_session_get_newly_localized_codes(Session* s) {
    std::lock_guard<std::mutex> lock(s->m);
    return s->newly_localized;
}

BarcodeArray* sc_barcode_scanner_session_get_all_recognized_codes(Session* s) {
    std::lock_guard<std::mutex> lock(s->m);
    return s->all_recognized;
}

void sc_barcode_scanner_session_clear(Session* s) { s->clear(); }

uint32_t sc_barcode_scanner_session_get_last_processed_frame_id(Session* s) {
    std::lock_guard<std::mutex> lock(s->m);
    return s->last_frame_id;
}

uint32_t sc_barcode_array_get_size(BarcodeArray* a) { return uint32_t(a->items.size()); }
Barcode* sc_barcode_array_get_item_at(BarcodeArray* a, uint32_t i) { return i < a->items.size() ? a->items[i] : nullptr; }

// Barcode

ScByteArray sc_barcode_get_data(Barcode* b) {
    return ScByteArray{reinterpret_cast<const uint8_t*>(b->data.data()), uint32_t(b->data.size()), 0};
}
uint32_t sc_byte_array_get_size(ScByteArray a) { return a.size; }
const uint8_t* sc_byte_array_get_data(ScByteArray a) { return a.data; }

// libzbar hands out its text as UTF-8, so one range covers the whole data. The encoding's name is
// static: the library reads it after the array is freed.
void sc_barcode_get_data_encoding_win(Barcode* b, ScEncodingArray* array) {
    static char utf8[] = "utf-8";
    array->size = b->data.empty() ? 0 : 1;
    array->data = static_cast<ScEncodingRange*>(calloc(1, sizeof(ScEncodingRange)));
    array->data[0] = ScEncodingRange{ScData{utf8, 5, 0}, 0, uint32_t(b->data.size())};
}

void sc_encoding_array_free(ScEncodingArray array) { free(array.data); }

uint32_t sc_barcode_get_symbology(Barcode* b) { return b->symbology; }
ScBool sc_barcode_is_recognized(Barcode* b) { return b->recognized; }
ScQuadrilateral sc_barcode_get_location(Barcode* b) { return b->location; }
ScBool sc_barcode_is_gs1_data_carrier(Barcode* b) { return b->gs1; }
uint32_t sc_barcode_get_composite_flag(Barcode*) { return 0; }
ScBool sc_barcode_is_color_inverted(Barcode* b) { return b->color_inverted; }
uint32_t sc_tracked_object_get_type(Barcode*) { return 1; }
uint32_t sc_tracked_object_get_id(Barcode* b) { return b->tracked_id; }

const char* sc_symbology_to_string(uint32_t symbology) {
    for (const auto& s : kSymbologies) if (s.symbology == symbology) return s.name;
    return "unknown";
}

// Object tracker

Tracker* sc_object_tracker_new(Context* c, const Callbacks* callbacks, void* data) { return new Tracker(c, *callbacks, data); }
ScBool sc_object_tracker_is_enabled(Tracker* t) { return t->enabled; }

// Without a writable data path the tracker stays disabled.
void sc_object_tracker_set_enabled(Tracker* t, ScBool on) {
    std::lock_guard<std::recursive_mutex> lock(t->context->m);
    t->enabled = on && t->context->writablePath();
}

// Transformation: a plain stand-in that joins its inputs (see the README).

Transformation* sp_transformation_new() { return new Transformation(); }

Transformation* sp_transformation_new_with_context(Context*, int32_t* status) {
    *status = STATUS_SUCCESS;
    return new Transformation();
}

void sp_transformation_free(Transformation* t) { delete t; }

SpData sp_transformation_from_json(Transformation* t, const char* text, uint32_t length) {
    try {
        json j = json::parse(std::string(text, length));
        if (!j.is_object()) return spString("the transformation must be a JSON object");
        t->type = j.value("type", "");
        t->separator = j.value("separator", "");
        return SpData{nullptr, 0, 0};
    } catch (const std::exception& e) {
        return spString(e.what());
    }
}

ScBool sp_transformation_transform_data(Transformation* t, TransformationData** inputs, uint32_t count,
                                        TransformationData** result) {
    auto* r = new TransformationData();
    if (count == 0) {
        r->ok = false;
        r->error = "no input data to transform";
    } else {
        r->type = t->type.empty() ? inputs[0]->type : t->type;
        for (uint32_t i = 0; i < count; ++i) {
            r->text += (i ? t->separator : "") + inputs[i]->text;
            r->raw.insert(r->raw.end(), inputs[i]->raw.begin(), inputs[i]->raw.end());
        }
    }
    *result = r;
    return r->ok;
}

TransformationData* sp_transformation_data_new(const char* type, const char* text, uint32_t text_length,
                                               const uint8_t* raw, uint32_t raw_length) {
    auto* d = new TransformationData();
    d->type = type ? type : "";
    d->text.assign(text, text_length);
    d->raw.assign(raw, raw + raw_length);
    return d;
}

void sp_transformation_data_free(TransformationData* d) { delete d; }
ScBool sp_transformation_data_is_ok(TransformationData* d) { return d->ok; }
SpData sp_transformation_data_get_error_message(TransformationData* d) { return spString(d->error); }
SpData sp_transformation_data_get_type(TransformationData* d) { return spString(d->type); }
SpData sp_transformation_data_get_string_value(TransformationData* d) { return spString(d->text); }

SpData sp_transformation_data_get_byte_value(TransformationData* d) {
    SpData r{static_cast<char*>(malloc(std::max<size_t>(1, d->raw.size()))), d->raw.size(), 0};
    std::copy(d->raw.begin(), d->raw.end(), r.data);
    return r;
}

void sp_data_free(SpData d) { free(d.data); }

// Copies height rows from the source stride to the destination stride; 0 is S_OK.
int32_t ReadFrameToBitmap(int32_t height, const uint8_t* src, int32_t src_stride, uint8_t* dest, int32_t dest_stride) {
    if (!src || !dest) return int32_t(0x80004003);  // E_POINTER
    for (int32_t y = 0; y < height; ++y)
        memcpy(dest + size_t(y) * dest_stride, src + size_t(y) * src_stride, size_t(std::min(src_stride, dest_stride)));
    return 0;
}

}  // extern "C"
