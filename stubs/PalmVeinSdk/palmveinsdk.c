/* Stands in for the native palm-vein scanner libraries palmveinsdk6.dll (SDK v6, "AirPalm": the
 * pvsdk6_* calls of 059_TorlaRel's TorlaRel.PalmVein6.SdkWrapper) and palmveinsdk5.dll (SDK v5: the
 * pbpvssdk5_* calls of its ExtensionLib.PVSWrapper, also used by 007_QuadeDor's template cache):
 * only the functions those wrappers call, with the layouts they marshal. Built twice by
 * PalmVeinSdk.csproj (libpalmveinsdk6.so, libpalmveinsdk5.so), which Mono finds beside the
 * assemblies under the wrappers' DllImport names.
 *
 * The attached scanners (v6 lists two: one on USB, one on Ethernet; v5 has one) keep their state
 * here: open or not, callbacks, minimal quality, antifake, the last IO (lamps, beeper, relay)
 * written, a pending cancel. The palm held over a scanner is read from the file named by
 * PALMVEIN_PALM: its bytes are the 8-bit gray pixels, tiled over the 320x480 image. No file (or an
 * empty one) is no hand: the scanner reports NoHands and waits, until a cancel. The image's
 * quality is its contrast, (max - min) * 100 / 255; below the minimal quality the scanner reports
 * LowQuality (v6 waits for a better palm, v5 fails the enrolment). A template is 532 bytes, the
 * mean of each run of 288 pixels. Two templates match when the share of equal bytes reaches the
 * matching level's bar: 95 % at the highest level, 5 % less for each level below. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define IMAGE_W 320
#define IMAGE_H 480
#define TEMPLATE_SIZE 532

enum { OK = 0, ERR_DEVICE_NOT_FOUND = 4, ERR_DEVICE_NOT_OPENED = 6, ERR_MEM = 7, ERR_ENROLL_FAILED = 11,
       ERR_INVALID_ARGUMENT = 12, ERR_CANCELED = 14 };

enum { MSG_NO_HANDS = 0x1000, MSG_CAPTURING = 0x100a, MSG_FINISHED = 0x1013, MSG_ENROLL_CANCELLED = 0x1017,
       MSG_LOW_QUALITY = 0x1022, MSG_CAPTURED = 0x2000 };

typedef void (*image_cb)(void *ctx, const uint8_t *image, uint32_t length);
typedef void (*state_cb)(void *ctx, uint32_t message);
typedef void (*quality_cb)(void *ctx, int quality);

/* ---- the palm over the scanner, its image, quality and template ---- */

/* Fills image with the palm's pixels; 0 when no hand is there. */
static int read_palm(uint8_t *image)
{
    const char *path = getenv("PALMVEIN_PALM");
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return 0;
    size_t n = fread(image, 1, IMAGE_W * IMAGE_H, f);
    fclose(f);
    if (n == 0) return 0;
    for (size_t i = n; i < IMAGE_W * IMAGE_H; i++) image[i] = image[i % n];
    return 1;
}

static int quality_of(const uint8_t *image)
{
    uint8_t lo = 255, hi = 0;
    for (int i = 0; i < IMAGE_W * IMAGE_H; i++) { if (image[i] < lo) lo = image[i]; if (image[i] > hi) hi = image[i]; }
    return (hi - lo) * 100 / 255;
}

static void template_of(const uint8_t *image, uint8_t *templ)
{
    const int run = IMAGE_W * IMAGE_H / TEMPLATE_SIZE;
    for (int i = 0; i < TEMPLATE_SIZE; i++) {
        unsigned sum = 0;
        for (int j = 0; j < run; j++) sum += image[i * run + j];
        templ[i] = (uint8_t)(sum / run);
    }
}

/* Share of equal bytes, 0..1 (0 when the sizes differ). */
static double similarity(const uint8_t *a, int na, const uint8_t *b, int nb)
{
    if (na <= 0 || na != nb || !a || !b) return 0;
    int same = 0;
    for (int i = 0; i < na; i++) if (a[i] == b[i]) same++;
    return (double)same / na;
}

static double bar(int level) { return 0.95 - 0.05 * level; }

/* ---- palmveinsdk6 ---- */

typedef struct {
    int type;                   /* 1 USB, 2 Ethernet */
    uint32_t serial;
    uint16_t usb_pid, usb_vid;
    uint8_t usb_ports[7];
    uint8_t ip_addr[16];
    uint8_t usb_io_bus, usb_io_addr;
} device_info;

typedef struct { void *data; int size; } template_data;
typedef struct { template_data templ; int hand_type; int quality; } enroll_result;
typedef struct { int index; float score; } identify_candidate6;
typedef struct { int level, period, cnt; } io_config;
typedef struct { io_config red_led, green_led, blue_led, beeper, relay, logic_output; } io_config_set;

typedef struct { int algo; int matching_level; } library6;

typedef struct {
    device_info info;
    int open, min_quality, antifake;
    volatile int cancel;
    void *image_ctx, *state_ctx, *quality_ctx;
    image_cb on_image; state_cb on_state; quality_cb on_quality;
    io_config_set io;
} scanner6;

static const device_info s_devices[] = {
    { 1, 6059001, 0x0601, 0x2b3a, { 1, 2 }, { 0 }, 1, 5 },
    { 2, 6059002, 0, 0, { 0 }, "127.0.0.1", 0, 0 },
};

int pvsdk6_init_library(void **handle, const char *data_path, int role)
{
    (void)data_path; (void)role;
    library6 *lib = calloc(1, sizeof *lib);
    if (!lib) return ERR_MEM;
    lib->algo = 2;
    lib->matching_level = 2;
    *handle = lib;
    return OK;
}

int pvsdk6_uninit_library(void *handle) { free(handle); return OK; }

int pvsdk6_set_extractor_algo(void *handle, int algo)
{
    if (!handle || algo < 0 || algo > 2) return ERR_INVALID_ARGUMENT;
    ((library6 *)handle)->algo = algo;
    return OK;
}

int pvsdk6_get_extractor_algo(void *handle, int *algo)
{
    if (!handle) return ERR_INVALID_ARGUMENT;
    *algo = ((library6 *)handle)->algo;
    return OK;
}

int pvsdk6_get_device_list(void *handle, int device_type, device_info **devices, int *count)
{
    *devices = NULL; *count = 0;
    if (!handle) return ERR_INVALID_ARGUMENT;
    device_info *list = calloc(sizeof s_devices / sizeof s_devices[0], sizeof(device_info));
    if (!list) return ERR_MEM;
    for (size_t i = 0; i < sizeof s_devices / sizeof s_devices[0]; i++)
        if (device_type & s_devices[i].type) list[(*count)++] = s_devices[i];
    *devices = list;
    return OK;
}

int pvsdk6_free_device_list(device_info *devices) { free(devices); return OK; }

int pvsdk6_scanner_create(void *handle, const device_info *info, void **hscanner)
{
    *hscanner = NULL;
    if (!handle || !info) return ERR_INVALID_ARGUMENT;
    for (size_t i = 0; i < sizeof s_devices / sizeof s_devices[0]; i++)
        if (s_devices[i].type == info->type && s_devices[i].serial == info->serial) {
            scanner6 *s = calloc(1, sizeof *s);
            if (!s) return ERR_MEM;
            s->info = s_devices[i];
            *hscanner = s;
            return OK;
        }
    return ERR_DEVICE_NOT_FOUND;
}

int pvsdk6_scanner_free(void *hscanner) { free(hscanner); return OK; }

int pvsdk6_scanner_open(void *hscanner)
{
    if (!hscanner) return ERR_DEVICE_NOT_FOUND;
    ((scanner6 *)hscanner)->open = 1;
    return OK;
}

int pvsdk6_scanner_is_open(void *hscanner, int *is_open)
{
    *is_open = hscanner && ((scanner6 *)hscanner)->open;
    return hscanner ? OK : ERR_DEVICE_NOT_FOUND;
}

int pvsdk6_scanner_close(void *hscanner)
{
    if (!hscanner || !((scanner6 *)hscanner)->open) return ERR_DEVICE_NOT_OPENED;
    ((scanner6 *)hscanner)->open = 0;
    return OK;
}

int pvsdk6_scanner_image_width(void *hscanner) { return hscanner ? IMAGE_W : 0; }
int pvsdk6_scanner_image_height(void *hscanner) { return hscanner ? IMAGE_H : 0; }

void pvsdk6_scanner_set_image_callback(void *hscanner, void *ctx, image_cb cb)
{
    if (hscanner) { ((scanner6 *)hscanner)->image_ctx = ctx; ((scanner6 *)hscanner)->on_image = cb; }
}

void pvsdk6_scanner_set_state_callback(void *hscanner, void *ctx, state_cb cb)
{
    if (hscanner) { ((scanner6 *)hscanner)->state_ctx = ctx; ((scanner6 *)hscanner)->on_state = cb; }
}

void pvsdk6_scanner_set_quality_callback(void *hscanner, void *ctx, quality_cb cb)
{
    if (hscanner) { ((scanner6 *)hscanner)->quality_ctx = ctx; ((scanner6 *)hscanner)->on_quality = cb; }
}

int pvsdk6_scanner_set_enroll_min_quality(void *hscanner, int quality)
{
    if (!hscanner || quality < 0 || quality > 100) return ERR_INVALID_ARGUMENT;
    ((scanner6 *)hscanner)->min_quality = quality;
    return OK;
}

int pvsdk6_scanner_get_enroll_min_quality(void *hscanner, int *quality)
{
    if (!hscanner) return ERR_INVALID_ARGUMENT;
    *quality = ((scanner6 *)hscanner)->min_quality;
    return OK;
}

int pvsdk6_scanner_set_use_sw_antifake(void *hscanner, int use)
{
    if (!hscanner) return ERR_INVALID_ARGUMENT;
    ((scanner6 *)hscanner)->antifake = use != 0;
    return OK;
}

int pvsdk6_scanner_get_use_sw_antifake(void *hscanner, int *use)
{
    if (!hscanner) return ERR_INVALID_ARGUMENT;
    *use = ((scanner6 *)hscanner)->antifake;
    return OK;
}

static void state6(scanner6 *s, uint32_t message) { if (s->on_state) s->on_state(s->state_ctx, message); }

/* Takes one good palm image; ERR_CANCELED once a cancel came. */
static int take_palm6(scanner6 *s, uint8_t *image, int *quality)
{
    for (;; usleep(100000)) {
        if (s->cancel) { s->cancel = 0; state6(s, MSG_ENROLL_CANCELLED); return ERR_CANCELED; }
        if (!read_palm(image)) { state6(s, MSG_NO_HANDS); continue; }
        if (s->on_image) s->on_image(s->image_ctx, image, IMAGE_W * IMAGE_H);
        *quality = quality_of(image);
        if (s->on_quality) s->on_quality(s->quality_ctx, *quality);
        if (*quality < s->min_quality) { state6(s, MSG_LOW_QUALITY); continue; }
        return OK;
    }
}

int pvsdk6_scanner_enroll_series(void *hscanner, enroll_result *results, int series_size)
{
    scanner6 *s = hscanner;
    if (!s || !results || series_size <= 0) return ERR_INVALID_ARGUMENT;
    if (!s->open) return ERR_DEVICE_NOT_OPENED;
    uint8_t *image = malloc(IMAGE_W * IMAGE_H);
    if (!image) return ERR_MEM;
    int result = OK;
    for (int k = 0; k < series_size && result == OK; k++) {
        int quality;
        result = take_palm6(s, image, &quality);
        if (result != OK) break;
        state6(s, MSG_CAPTURING);
        uint8_t *templ = malloc(TEMPLATE_SIZE);
        if (!templ) { result = ERR_MEM; break; }
        template_of(image, templ);
        results[k].templ.data = templ;
        results[k].templ.size = TEMPLATE_SIZE;
        results[k].hand_type = 0;
        results[k].quality = quality;
        state6(s, MSG_CAPTURED);
    }
    free(image);
    if (result == OK) state6(s, MSG_FINISHED);
    else for (int k = 0; k < series_size; k++) { free(results[k].templ.data); results[k].templ.data = NULL; results[k].templ.size = 0; }
    return result;
}

int pvsdk6_scanner_cancel(void *hscanner)
{
    if (!hscanner) return ERR_INVALID_ARGUMENT;
    ((scanner6 *)hscanner)->cancel = 1;
    return OK;
}

void pvsdk6_free_template(template_data *t)
{
    if (!t) return;
    free(t->data);
    t->data = NULL;
    t->size = 0;
}

int pvsdk6_scanner_write_io(void *hscanner, const io_config_set *io)
{
    scanner6 *s = hscanner;
    if (!s || !io) return ERR_INVALID_ARGUMENT;
    if (!s->open) return ERR_DEVICE_NOT_OPENED;
    s->io = *io;
    fprintf(stderr, "palmveinsdk6: scanner %u io red=%d/%d/%d green=%d/%d/%d beeper=%d/%d/%d\n", s->info.serial,
            io->red_led.level, io->red_led.period, io->red_led.cnt, io->green_led.level, io->green_led.period, io->green_led.cnt,
            io->beeper.level, io->beeper.period, io->beeper.cnt);
    return OK;
}

int pvsdk6_set_matching_level(void *handle, int level)
{
    if (!handle || level < 0 || level > 4) return ERR_INVALID_ARGUMENT;
    ((library6 *)handle)->matching_level = level;
    return OK;
}

int pvsdk6_get_matching_level(void *handle, int *level)
{
    if (!handle) return ERR_INVALID_ARGUMENT;
    *level = ((library6 *)handle)->matching_level;
    return OK;
}

/* Candidates at or above the level's bar, best first; score is the share of equal bytes. */
int pvsdk6_identify_candidates(void *handle, const template_data *t, const template_data *templs, int templs_size,
                               identify_candidate6 *candidates, int max_count, int *count)
{
    *count = 0;
    if (!handle || !t || (templs_size > 0 && !templs) || max_count < 0) return ERR_INVALID_ARGUMENT;
    double b = bar(((library6 *)handle)->matching_level);
    for (int i = 0; i < templs_size; i++) {
        float score = (float)similarity(t->data, t->size, templs[i].data, templs[i].size);
        if (score < b) continue;
        int at = *count;
        while (at > 0 && candidates[at - 1].score < score) at--;
        if (at >= max_count) continue;
        int last = *count < max_count ? *count : max_count - 1;
        memmove(candidates + at + 1, candidates + at, (last - at) * sizeof *candidates);
        candidates[at].index = i;
        candidates[at].score = score;
        if (*count < max_count) (*count)++;
    }
    return OK;
}

/* ---- palmveinsdk5 ---- */

typedef struct { uint32_t id, user_id; int size, quality; void *data; } template_data5;
typedef struct { int index; int distance; } identify_candidate5;

enum { P_ENROLL_TRY_COUNT = 1, P_MATCHING_LEVEL = 2, P_USE_PRESELECT_MATCH = 16, P_USE_ANTIFAKE = 32, P_TEMPLATE_QUALITY = 64 };

typedef struct {
    int scanners, try_count, matching_level, preselect, antifake, template_quality;
    volatile int cancel;
    void *image_ctx, *state_ctx;
    image_cb on_image; state_cb on_state;
} library5;

int pbpvssdk5_init_library(void **handle)
{
    library5 *lib = calloc(1, sizeof *lib);
    if (!lib) return ERR_MEM;
    lib->try_count = 1;
    lib->matching_level = 2;
    *handle = lib;
    return OK;
}

int pbpvssdk5_init_scanners(void *handle)
{
    if (!handle) return ERR_INVALID_ARGUMENT;
    ((library5 *)handle)->scanners = 1;
    return OK;
}

int pbpvssdk5_uninit(void **handle)
{
    if (!handle || !*handle) return ERR_INVALID_ARGUMENT;
    free(*handle);
    *handle = NULL;
    return OK;
}

int pbpvssdk5_image_width(void *handle) { return handle ? IMAGE_W : 0; }
int pbpvssdk5_image_height(void *handle) { return handle ? IMAGE_H : 0; }
int pbpvssdk5_template_size(void) { return TEMPLATE_SIZE; }

void pbpvssdk5_set_image_callback(void *handle, void *ctx, image_cb cb)
{
    if (handle) { ((library5 *)handle)->image_ctx = ctx; ((library5 *)handle)->on_image = cb; }
}

void pbpvssdk5_set_state_callback(void *handle, void *ctx, state_cb cb)
{
    if (handle) { ((library5 *)handle)->state_ctx = ctx; ((library5 *)handle)->on_state = cb; }
}

int pbpvssdk5_set_parameter(void *handle, int id, const int *value)
{
    library5 *lib = handle;
    if (!lib || !value) return ERR_INVALID_ARGUMENT;
    switch (id) {
    case P_ENROLL_TRY_COUNT: if (*value < 1) return ERR_INVALID_ARGUMENT; lib->try_count = *value; break;
    case P_MATCHING_LEVEL: if (*value < 0 || *value > 5) return ERR_INVALID_ARGUMENT; lib->matching_level = *value; break;
    case P_USE_PRESELECT_MATCH: lib->preselect = *value != 0; break;
    case P_USE_ANTIFAKE: lib->antifake = *value != 0; break;
    case P_TEMPLATE_QUALITY: if (*value < 0 || *value > 100) return ERR_INVALID_ARGUMENT; lib->template_quality = *value; break;
    default: return ERR_INVALID_ARGUMENT;
    }
    return OK;
}

int pbpvssdk5_cancel(void *handle)
{
    if (!handle) return ERR_INVALID_ARGUMENT;
    ((library5 *)handle)->cancel = 1;
    return OK;
}

static void state5(library5 *lib, uint32_t message) { if (lib->on_state) lib->on_state(lib->state_ctx, message); }

/* Waits for a palm and takes ENROLL_TRY_COUNT images of it; the template is made from the best one.
 * t->data must hold pbpvssdk5_template_size() bytes. */
int pbpvssdk5_enroll_palm(void *handle, template_data5 *t)
{
    library5 *lib = handle;
    if (!lib || !t || !t->data || t->size < TEMPLATE_SIZE) return ERR_INVALID_ARGUMENT;
    if (!lib->scanners) return ERR_DEVICE_NOT_FOUND;
    uint8_t *image = malloc(IMAGE_W * IMAGE_H), *best = malloc(IMAGE_W * IMAGE_H);
    if (!image || !best) { free(image); free(best); return ERR_MEM; }
    int best_quality = -1, result = OK;
    for (int taken = 0; taken < lib->try_count; usleep(100000)) {
        if (lib->cancel) { lib->cancel = 0; state5(lib, MSG_ENROLL_CANCELLED); result = ERR_CANCELED; break; }
        if (!read_palm(image)) { state5(lib, MSG_NO_HANDS); continue; }
        state5(lib, MSG_CAPTURING);
        if (lib->on_image) lib->on_image(lib->image_ctx, image, IMAGE_W * IMAGE_H);
        int q = quality_of(image);
        if (q > best_quality) { best_quality = q; memcpy(best, image, IMAGE_W * IMAGE_H); }
        taken++;
    }
    if (result == OK && best_quality < lib->template_quality) { state5(lib, MSG_LOW_QUALITY); result = ERR_ENROLL_FAILED; }
    if (result == OK) {
        template_of(best, t->data);
        t->size = TEMPLATE_SIZE;
        t->quality = best_quality;
        state5(lib, MSG_FINISHED);
    }
    free(image);
    free(best);
    return result;
}

/* Candidates at or above the level's bar, best first; distance is the share of differing bytes times 100. */
int pbpvssdk5_identify_candidates(void *handle, const template_data5 *t, const template_data5 *templs, int templs_size,
                                  identify_candidate5 *candidates, int max_count, int *count)
{
    *count = 0;
    if (!handle || !t || (templs_size > 0 && !templs) || max_count < 0) return ERR_INVALID_ARGUMENT;
    double b = bar(((library5 *)handle)->matching_level);
    for (int i = 0; i < templs_size; i++) {
        double s = similarity(t->data, t->size, templs[i].data, templs[i].size);
        if (s < b) continue;
        int distance = (int)((1 - s) * 100);
        int at = *count;
        while (at > 0 && candidates[at - 1].distance > distance) at--;
        if (at >= max_count) continue;
        int last = *count < max_count ? *count : max_count - 1;
        memmove(candidates + at + 1, candidates + at, (last - at) * sizeof *candidates);
        candidates[at].index = i;
        candidates[at].distance = distance;
        if (*count < max_count) (*count)++;
    }
    return OK;
}
