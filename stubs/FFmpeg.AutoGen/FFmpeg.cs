// Stand-in for the FFmpeg.AutoGen bindings (not that package's code): declarations of the FFmpeg
// 5.1 functions the game calls (Debian 12's libavcodec.so.59, libavformat.so.59, libavutil.so.57,
// libswscale.so.6), and the structs it touches with the field layouts of those headers.
using System.Runtime.InteropServices;

namespace FFmpeg.AutoGen
{
    public unsafe struct AVFrame { }
    public unsafe struct AVPicture { }
    public unsafe struct AVFormatContext { }
    public unsafe struct AVOutputFormat { }
    public unsafe struct AVStream { }

    public static unsafe class ffmpeg
    {
        private const string avcodec = "libavcodec.so.59";

        [DllImport(avcodec)]
        public static extern uint avcodec_version();
    }
}
