/* libMxFFMpegAndroid: the app's own codec library (entry points declared in MxNativeCodec.cs), on libavcodec/libswscale. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <libavcodec/avcodec.h>
#include <libavutil/imgutils.h>
#include <libavutil/pixdesc.h>
#include <libswscale/swscale.h>

#define MX_API __attribute__((visibility("default")))

enum { ERR_NONE = 0, ERR_MEM_ALLOC = -6, ERR_NO_FRAME = -19, ERR_FAILED = -20, ERR_CODEC_INIT_FAIL = -29,
       ERR_CODEC_NOT_FOUND = -30, ERR_DECODE_FAIL = -31, ERR_DECODE_SUCCESS = -33 };

typedef struct {
    AVCodecContext *ctx;
    AVPacket *pkt;
    AVFrame *frame;     /* last decoded picture */
    AVFrame *yuv;       /* the picture as YUV 4:2:0 when the codec gives another layout */
    struct SwsContext *toYuv, *toRgb;
    int have;
} MxVid;

typedef struct {
    AVCodecContext *ctx;
    AVPacket *pkt;
    AVFrame *frame;
    uint8_t *buf;       /* decoded PCM16 or encoded G.711 bytes of the last chunk */
    size_t len, cap;
} MxAud;

#define VID(h) ((MxVid *)(intptr_t)(h))
#define AUD(h) ((MxAud *)(intptr_t)(h))

/* FSH video codec id -> the app's decoder type (MxDecoder.eMainDecoderType) */
MX_API uint32_t getFFCodecIdFromFshID(uint32_t decoder, uint32_t nFshCodecId)
{
    (void)decoder;
    switch (nFshCodecId) {
    case 1: return 1;   /* MOTION JPEG */
    case 2: return 2;   /* H264 */
    case 3: return 3;   /* MPEG4 */
    case 5: return 8;   /* H265 */
    }
    return (uint32_t)-1;
}

static enum AVCodecID videoCodec(uint32_t type)
{
    switch (type) {
    case 1: return AV_CODEC_ID_MJPEG;
    case 2: return AV_CODEC_ID_H264;
    case 3: return AV_CODEC_ID_MPEG4;
    case 8: return AV_CODEC_ID_HEVC;
    }
    return AV_CODEC_ID_NONE;
}

/* G.711 codec ids of the frame header / eMainEncoderType: 1 mu-law, 10 A-law */
static enum AVCodecID audioCodec(uint32_t type)
{
    switch (type) {
    case 1: return AV_CODEC_ID_PCM_MULAW;
    case 10: return AV_CODEC_ID_PCM_ALAW;
    }
    return AV_CODEC_ID_NONE;
}

MX_API int16_t InitVidDecoder(int64_t *decoder, uint32_t codecId)
{
    decoder[0] = 0;
    const AVCodec *codec = avcodec_find_decoder(videoCodec(codecId));
    if (!codec)
        return ERR_CODEC_NOT_FOUND;
    MxVid *v = calloc(1, sizeof(MxVid));
    if (!v)
        return ERR_MEM_ALLOC;
    v->ctx = avcodec_alloc_context3(codec);
    v->pkt = av_packet_alloc();
    v->frame = av_frame_alloc();
    v->yuv = av_frame_alloc();
    if (!v->ctx || !v->pkt || !v->frame || !v->yuv || avcodec_open2(v->ctx, codec, NULL) < 0) {
        avcodec_free_context(&v->ctx);
        av_packet_free(&v->pkt);
        av_frame_free(&v->frame);
        av_frame_free(&v->yuv);
        free(v);
        return ERR_CODEC_INIT_FAIL;
    }
    decoder[0] = (int64_t)(intptr_t)v;
    return ERR_NONE;
}

MX_API int16_t UninitVidDecoder(int64_t decoder)
{
    MxVid *v = VID(decoder);
    if (!v)
        return ERR_FAILED;
    avcodec_free_context(&v->ctx);
    av_packet_free(&v->pkt);
    av_frame_free(&v->frame);
    av_frame_free(&v->yuv);
    sws_freeContext(v->toYuv);
    sws_freeContext(v->toRgb);
    free(v);
    return ERR_NONE;
}

/* the picture the YUV getters hand out: the decoded one, or its 4:2:0 copy */
static AVFrame *picture(MxVid *v)
{
    if (!v || !v->have)
        return NULL;
    return v->frame->format == AV_PIX_FMT_YUV420P || v->frame->format == AV_PIX_FMT_YUVJ420P ? v->frame : v->yuv;
}

static int toYuv420(MxVid *v)
{
    AVFrame *f = v->frame;
    if (f->format == AV_PIX_FMT_YUV420P || f->format == AV_PIX_FMT_YUVJ420P)
        return 0;
    if (v->yuv->width != f->width || v->yuv->height != f->height) {
        av_frame_unref(v->yuv);
        v->yuv->format = AV_PIX_FMT_YUV420P;
        v->yuv->width = f->width;
        v->yuv->height = f->height;
        if (av_frame_get_buffer(v->yuv, 0) < 0)
            return -1;
    }
    v->toYuv = sws_getCachedContext(v->toYuv, f->width, f->height, f->format, f->width, f->height,
                                    AV_PIX_FMT_YUV420P, SWS_BILINEAR, NULL, NULL, NULL);
    if (!v->toYuv)
        return -1;
    sws_scale(v->toYuv, (const uint8_t *const *)f->data, f->linesize, 0, f->height, v->yuv->data, v->yuv->linesize);
    return 0;
}

MX_API int16_t DecodeOneFrame(int64_t decoder, uint8_t *frmBuf, int64_t frmBufLen, uint32_t *nWidth, uint32_t *nHeight,
                              uint8_t *isWidthDifferYStride)
{
    MxVid *v = VID(decoder);
    *isWidthDifferYStride = 0;
    if (!v || !frmBuf || frmBufLen <= 0 || frmBufLen > INT32_MAX)
        return ERR_DECODE_FAIL;
    av_packet_unref(v->pkt);
    if (av_new_packet(v->pkt, (int)frmBufLen) < 0)
        return ERR_MEM_ALLOC;
    memcpy(v->pkt->data, frmBuf, (size_t)frmBufLen);
    if (avcodec_send_packet(v->ctx, v->pkt) < 0)
        return ERR_DECODE_FAIL;
    int got = 0;
    for (;;) {
        AVFrame *f = av_frame_alloc();
        if (!f)
            return ERR_MEM_ALLOC;
        if (avcodec_receive_frame(v->ctx, f) < 0) {
            av_frame_free(&f);
            break;
        }
        av_frame_unref(v->frame);
        av_frame_move_ref(v->frame, f);
        av_frame_free(&f);
        got = 1;
    }
    if (!got)
        return ERR_NO_FRAME;
    v->have = toYuv420(v) == 0;
    if (!v->have)
        return ERR_DECODE_FAIL;
    AVFrame *p = picture(v);
    *nWidth = (uint32_t)p->width;
    *nHeight = (uint32_t)p->height;
    *isWidthDifferYStride = p->linesize[0] != p->width;
    return ERR_DECODE_SUCCESS;
}

/* picBuf: nWidth * nHeight * 2 bytes used, RGB565 as the caller's Bitmap.Config.Rgb565 bitmap holds them */
MX_API int16_t yuvToRGB(int64_t decoder, uint8_t *picBuf, uint32_t nWidth, uint32_t nHeight)
{
    MxVid *v = VID(decoder);
    AVFrame *f = picture(v);
    if (!f || !picBuf || nWidth == 0 || nHeight == 0)
        return ERR_FAILED;
    v->toRgb = sws_getCachedContext(v->toRgb, f->width, f->height, f->format, (int)nWidth, (int)nHeight,
                                    AV_PIX_FMT_RGB565, SWS_BILINEAR, NULL, NULL, NULL);
    if (!v->toRgb)
        return ERR_FAILED;
    uint8_t *dst[4] = { picBuf };
    int dstStride[4] = { (int)nWidth * 2 };
    sws_scale(v->toRgb, (const uint8_t *const *)f->data, f->linesize, 0, f->height, dst, dstStride);
    return ERR_NONE;
}

static uint32_t planeLength(AVFrame *f, int plane)
{
    int h = plane == 0 ? f->height : (f->height + 1) / 2;
    return (uint32_t)(f->linesize[plane] * h);
}

MX_API int16_t getYUVBufferLength(int64_t decoder, int64_t *yDataLength, int64_t *uDataLength, int64_t *vDataLength,
                                  int64_t *lineSizeLength)
{
    AVFrame *f = picture(VID(decoder));
    *yDataLength = f ? planeLength(f, 0) : 0;
    *uDataLength = f ? planeLength(f, 1) : 0;
    *vDataLength = f ? planeLength(f, 2) : 0;
    *lineSizeLength = 2;
    return f ? ERR_NONE : ERR_FAILED;
}

/* planes with their strides; lineSize gets the Y and the U/V stride */
MX_API int16_t getYUVBuffer(int64_t decoder, uint8_t *yData, uint8_t *uData, uint8_t *vData, int32_t *lineSize)
{
    AVFrame *f = picture(VID(decoder));
    if (!f)
        return ERR_FAILED;
    memcpy(yData, f->data[0], planeLength(f, 0));
    memcpy(uData, f->data[1], planeLength(f, 1));
    memcpy(vData, f->data[2], planeLength(f, 2));
    lineSize[0] = f->linesize[0];
    lineSize[1] = f->linesize[1];
    return ERR_NONE;
}

static void *plane(int64_t decoder, int n, uint32_t *length)
{
    AVFrame *f = picture(VID(decoder));
    *length = f ? planeLength(f, n) : 0;
    return f ? f->data[n] : NULL;
}

MX_API void *getYBuffer(int64_t decoder, uint32_t *yLength) { return plane(decoder, 0, yLength); }
MX_API void *getUBuffer(int64_t decoder, uint32_t *uLength) { return plane(decoder, 1, uLength); }
MX_API void *getVBuffer(int64_t decoder, uint32_t *vLength) { return plane(decoder, 2, vLength); }

MX_API void getLineSizeAndWidth(int64_t decoder, uint32_t *yStrideLength, uint32_t *uvStrideLength, uint32_t *width,
                                uint32_t *height)
{
    AVFrame *f = picture(VID(decoder));
    *yStrideLength = f ? (uint32_t)f->linesize[0] : 0;
    *uvStrideLength = f ? (uint32_t)f->linesize[1] : 0;
    *width = f ? (uint32_t)f->width : 0;
    *height = f ? (uint32_t)f->height : 0;
}

MX_API void flushDecoderBuffer(int64_t decoder)
{
    MxVid *v = VID(decoder);
    if (v)
        avcodec_flush_buffers(v->ctx);
}

static int16_t initAudio(int64_t *handle, uint32_t codecId, int encoder)
{
    handle[0] = 0;
    enum AVCodecID id = audioCodec(codecId);
    const AVCodec *codec = id == AV_CODEC_ID_NONE ? NULL : encoder ? avcodec_find_encoder(id) : avcodec_find_decoder(id);
    if (!codec)
        return ERR_CODEC_NOT_FOUND;
    MxAud *a = calloc(1, sizeof(MxAud));
    if (!a)
        return ERR_MEM_ALLOC;
    a->ctx = avcodec_alloc_context3(codec);
    a->pkt = av_packet_alloc();
    a->frame = av_frame_alloc();
    if (a->ctx) {
        a->ctx->sample_rate = 8000;
        a->ctx->sample_fmt = AV_SAMPLE_FMT_S16;
        av_channel_layout_default(&a->ctx->ch_layout, 1);
    }
    if (!a->ctx || !a->pkt || !a->frame || avcodec_open2(a->ctx, codec, NULL) < 0) {
        avcodec_free_context(&a->ctx);
        av_packet_free(&a->pkt);
        av_frame_free(&a->frame);
        free(a);
        return ERR_CODEC_INIT_FAIL;
    }
    handle[0] = (int64_t)(intptr_t)a;
    return ERR_NONE;
}

static int16_t uninitAudio(int64_t handle)
{
    MxAud *a = AUD(handle);
    if (!a)
        return ERR_FAILED;
    avcodec_free_context(&a->ctx);
    av_packet_free(&a->pkt);
    av_frame_free(&a->frame);
    free(a->buf);
    free(a);
    return ERR_NONE;
}

static int append(MxAud *a, const uint8_t *data, size_t n)
{
    if (a->len + n > a->cap) {
        size_t cap = (a->len + n) * 2;
        uint8_t *b = realloc(a->buf, cap);
        if (!b)
            return -1;
        a->buf = b;
        a->cap = cap;
    }
    memcpy(a->buf + a->len, data, n);
    a->len += n;
    return 0;
}

MX_API int16_t InitAudDecoder(int64_t *decoder, uint32_t codecId) { return initAudio(decoder, codecId, 0); }
MX_API int16_t UninitAudDecoder(int64_t decoder) { return uninitAudio(decoder); }
MX_API int16_t InitAudEncoder(int64_t *decoder, uint32_t codecId) { return initAudio(decoder, codecId, 1); }
MX_API int16_t UninitAudEncoder(int64_t decoder) { return uninitAudio(decoder); }

/* decodes one chunk into PCM16; both lengths are the decoded PCM16 bytes */
MX_API int16_t DecodeOneChunk(int64_t decoder, uint8_t *frmBuf, int64_t frmBufLen, uint32_t *outBufferLength,
                              uint32_t *decCollBuffLength)
{
    MxAud *a = AUD(decoder);
    *outBufferLength = *decCollBuffLength = 0;
    if (!a || !frmBuf || frmBufLen <= 0 || frmBufLen > INT32_MAX)
        return ERR_DECODE_FAIL;
    a->len = 0;
    av_packet_unref(a->pkt);
    if (av_new_packet(a->pkt, (int)frmBufLen) < 0)
        return ERR_MEM_ALLOC;
    memcpy(a->pkt->data, frmBuf, (size_t)frmBufLen);
    if (avcodec_send_packet(a->ctx, a->pkt) < 0)
        return ERR_DECODE_FAIL;
    while (avcodec_receive_frame(a->ctx, a->frame) == 0) {
        int n = a->frame->nb_samples * a->frame->ch_layout.nb_channels * 2;
        int r = append(a, a->frame->data[0], (size_t)n);
        av_frame_unref(a->frame);
        if (r < 0)
            return ERR_MEM_ALLOC;
    }
    if (a->len == 0)
        return ERR_DECODE_FAIL;
    *outBufferLength = *decCollBuffLength = (uint32_t)a->len;
    return ERR_NONE;
}

MX_API int16_t LoadAudioData(int64_t decoder, int16_t *shDecBuf, uint32_t *sampleRate, uint32_t *channels, uint32_t *aacSBR)
{
    MxAud *a = AUD(decoder);
    if (!a || !shDecBuf)
        return ERR_FAILED;
    memcpy(shDecBuf, a->buf, a->len);
    *sampleRate = (uint32_t)a->ctx->sample_rate;
    *channels = (uint32_t)a->ctx->ch_layout.nb_channels;
    *aacSBR = 0;
    return ERR_NONE;
}

/* frmBufLen: PCM16 samples (8 kHz mono); both lengths are the encoded bytes */
MX_API int16_t EncodeOneChunk(int64_t decoder, int16_t *frmBuf, int64_t frmBufLen, uint32_t *outBufferLength,
                              uint32_t *decCollBuffLength)
{
    MxAud *a = AUD(decoder);
    *outBufferLength = *decCollBuffLength = 0;
    if (!a || !frmBuf || frmBufLen <= 0 || frmBufLen > INT32_MAX / 2)
        return ERR_FAILED;
    a->len = 0;
    av_frame_unref(a->frame);
    a->frame->nb_samples = (int)frmBufLen;
    a->frame->format = AV_SAMPLE_FMT_S16;
    if (av_channel_layout_copy(&a->frame->ch_layout, &a->ctx->ch_layout) < 0 || av_frame_get_buffer(a->frame, 0) < 0)
        return ERR_MEM_ALLOC;
    memcpy(a->frame->data[0], frmBuf, (size_t)frmBufLen * 2);
    int r = avcodec_send_frame(a->ctx, a->frame);
    av_frame_unref(a->frame);
    if (r < 0)
        return ERR_FAILED;
    while (avcodec_receive_packet(a->ctx, a->pkt) == 0) {
        r = append(a, a->pkt->data, (size_t)a->pkt->size);
        av_packet_unref(a->pkt);
        if (r < 0)
            return ERR_MEM_ALLOC;
    }
    *outBufferLength = *decCollBuffLength = (uint32_t)a->len;
    return a->len ? ERR_NONE : ERR_FAILED;
}

MX_API int16_t LoadEncodedAudioData(int64_t decoder, uint8_t *shDecBuf, uint32_t *sampleRate, uint32_t *channels,
                                    uint32_t *aacSBR)
{
    MxAud *a = AUD(decoder);
    if (!a || !shDecBuf)
        return ERR_FAILED;
    memcpy(shDecBuf, a->buf, a->len);
    *sampleRate = *channels = (uint32_t)a->len;
    *aacSBR = 0;
    return ERR_NONE;
}
