// Stand-in for the FFmpeg.AutoGen bindings (not that package's code): declarations of the FFmpeg
// 5.1 functions the game calls (Debian 12's libavcodec.so.59, libavformat.so.59, libavutil.so.57,
// libswscale.so.6), and the fields it touches of their structs, at the offsets of those headers
// (the same on x86-64 and Arm64, both LP64).
using System.Runtime.InteropServices;

namespace FFmpeg.AutoGen
{
    public struct AVRational { public int num; public int den; }

    public unsafe struct AVPicture
    {
        public fixed ulong data[8];
        public fixed int linesize[8];
    }

    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct AVFormatContext
    {
        [FieldOffset(16)] public AVOutputFormat* oformat;
        [FieldOffset(32)] public AVIOContext* pb;
        [FieldOffset(44)] public uint nb_streams;
        [FieldOffset(48)] public AVStream** streams;
        [FieldOffset(72)] public long duration;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct AVOutputFormat { [FieldOffset(44)] public int flags; }

    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct AVStream
    {
        [FieldOffset(0)] public int index;
        [FieldOffset(16)] public AVRational time_base;
        [FieldOffset(72)] public AVRational avg_frame_rate;
        [FieldOffset(208)] public AVCodecParameters* codecpar;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct AVCodecParameters
    {
        [FieldOffset(0)] public int codec_type;
        [FieldOffset(4)] public int codec_id;
        [FieldOffset(56)] public int width;
        [FieldOffset(60)] public int height;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct AVCodecContext
    {
        [FieldOffset(56)] public long bit_rate;
        [FieldOffset(76)] public int flags;
        [FieldOffset(100)] public AVRational time_base;
        [FieldOffset(116)] public int width;
        [FieldOffset(120)] public int height;
        [FieldOffset(132)] public int gop_size;
        [FieldOffset(136)] public int pix_fmt;
        [FieldOffset(712)] public AVRational framerate;
    }

    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct AVFrame
    {
        [FieldOffset(0)] public fixed ulong data[8];
        [FieldOffset(64)] public fixed int linesize[8];
        [FieldOffset(104)] public int width;
        [FieldOffset(108)] public int height;
        [FieldOffset(116)] public int format;
        [FieldOffset(136)] public long pts;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct AVPacket
    {
        [FieldOffset(36)] public int stream_index;
        [FieldOffset(64)] public long duration;
    }

    /// <summary>
    /// AVCodec has no fields here, whereas the FFmpeg.AutoGen struct declares the codec's fields,
    /// such as its name and id; code can use this one only as a pointer handed back to the library.
    /// </summary>
    public struct AVCodec { }
    public struct AVIOContext { }
    public struct AVDictionary { }
    public struct AVInputFormat { }
    public struct SwsContext { }
    public struct SwsFilter { }

    public static unsafe class ffmpeg
    {
        private const string avcodec = "libavcodec.so.59", avformat = "libavformat.so.59", avutil = "libavutil.so.57", swscale = "libswscale.so.6";

        /// <summary>
        /// The FFmpeg.AutoGen bindings give codec ids and pixel formats as enums (AVCodecID,
        /// AVPixelFormat), and their functions take those types; here both are plain int constants,
        /// and the functions below take int.
        /// </summary>
        public const int AV_CODEC_ID_MPEG4 = 12;
        public const int AV_PIX_FMT_YUV420P = 0;
        public const int AV_PIX_FMT_BGRA = 28;
        public const int AVMEDIA_TYPE_VIDEO = 0;
        public const int AVFMT_GLOBALHEADER = 64;
        public const int AVFMT_NOFILE = 1;
        public const int AV_CODEC_FLAG_GLOBAL_HEADER = 1 << 22;
        public const int AVIO_FLAG_WRITE = 2;
        public const int SWS_BICUBIC = 4;
        public const int AV_TIME_BASE = 1000000;

        [DllImport(avcodec)] public static extern uint avcodec_version();
        [DllImport(avcodec)] public static extern AVCodec* avcodec_find_encoder(int id);
        [DllImport(avcodec)] public static extern AVCodec* avcodec_find_decoder(int id);
        [DllImport(avcodec)] public static extern AVCodecContext* avcodec_alloc_context3(AVCodec* codec);
        [DllImport(avcodec)] public static extern int avcodec_open2(AVCodecContext* avctx, AVCodec* codec, AVDictionary** options);
        [DllImport(avcodec)] public static extern int avcodec_parameters_from_context(AVCodecParameters* par, AVCodecContext* codec);
        [DllImport(avcodec)] public static extern int avcodec_parameters_to_context(AVCodecContext* codec, AVCodecParameters* par);
        [DllImport(avcodec)] public static extern int avcodec_send_frame(AVCodecContext* avctx, AVFrame* frame);
        [DllImport(avcodec)] public static extern int avcodec_receive_packet(AVCodecContext* avctx, AVPacket* avpkt);
        [DllImport(avcodec)] public static extern int avcodec_send_packet(AVCodecContext* avctx, AVPacket* avpkt);
        [DllImport(avcodec)] public static extern int avcodec_receive_frame(AVCodecContext* avctx, AVFrame* frame);
        [DllImport(avcodec)] public static extern void avcodec_free_context(AVCodecContext** avctx);
        [DllImport(avcodec)] public static extern AVPacket* av_packet_alloc();
        [DllImport(avcodec)] public static extern void av_packet_free(AVPacket** pkt);
        [DllImport(avcodec)] public static extern void av_packet_unref(AVPacket* pkt);
        [DllImport(avcodec)] public static extern void av_packet_rescale_ts(AVPacket* pkt, AVRational tb_src, AVRational tb_dst);

        [DllImport(avformat)] public static extern int avformat_alloc_output_context2(AVFormatContext** ctx, AVOutputFormat* oformat, string format_name, string filename);
        [DllImport(avformat)] public static extern AVStream* avformat_new_stream(AVFormatContext* s, AVCodec* c);
        [DllImport(avformat)] public static extern int avio_open(AVIOContext** s, string url, int flags);
        [DllImport(avformat)] public static extern int avio_closep(AVIOContext** s);
        [DllImport(avformat)] public static extern int avformat_write_header(AVFormatContext* s, AVDictionary** options);
        [DllImport(avformat)] public static extern int av_interleaved_write_frame(AVFormatContext* s, AVPacket* pkt);
        [DllImport(avformat)] public static extern int av_write_trailer(AVFormatContext* s);
        [DllImport(avformat)] public static extern void avformat_free_context(AVFormatContext* s);
        [DllImport(avformat)] public static extern int avformat_open_input(AVFormatContext** ps, string url, AVInputFormat* fmt, AVDictionary** options);
        [DllImport(avformat)] public static extern int avformat_find_stream_info(AVFormatContext* ic, AVDictionary** options);
        [DllImport(avformat)] public static extern int av_read_frame(AVFormatContext* s, AVPacket* pkt);
        [DllImport(avformat)] public static extern void avformat_close_input(AVFormatContext** s);

        [DllImport(avutil)] public static extern AVFrame* av_frame_alloc();
        [DllImport(avutil)] public static extern int av_frame_get_buffer(AVFrame* frame, int align);
        [DllImport(avutil)] public static extern int av_frame_make_writable(AVFrame* frame);
        [DllImport(avutil)] public static extern void av_frame_free(AVFrame** frame);

        [DllImport(swscale)] public static extern SwsContext* sws_getContext(int srcW, int srcH, int srcFormat, int dstW, int dstH, int dstFormat, int flags, SwsFilter* srcFilter, SwsFilter* dstFilter, double* param);
        [DllImport(swscale)] public static extern int sws_scale(SwsContext* c, byte** srcSlice, int* srcStride, int srcSliceY, int srcSliceH, byte** dst, int* dstStride);
        [DllImport(swscale)] public static extern void sws_freeContext(SwsContext* swsContext);
    }
}
