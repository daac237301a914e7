/*
 * Decodes the first video frame of a file with FFmpeg and returns it as a Unity texture. The
 * constructor registers the FFmpeg library search path and stores the path. GetFrame opens the
 * container, picks the first video stream and feeds its packets to a decoder until one frame comes
 * out. ToTexture then converts that frame to BGRA through swscale into a System.Drawing bitmap,
 * encodes the bitmap as PNG and loads it into a Texture2D. The finally block frees the FFmpeg
 * objects whether a texture is returned or an exception is thrown.
 */
using System;
using System.Linq;
using FFmpeg.AutoGen;
using RM;
using UM;

/**
 * 
 * VideoFrameExtraction class utilized a modified version of a code from ffmpeg.autogen 
 * we pull the frames out of a video file.
 * 
 */
public class VideoFrameExtraction
{
    #region Fields

    private string videoUrl = null;

    #endregion

    #region Constructor
    public VideoFrameExtraction(string videoUrl)
    {

        // Throws when registration fails, so an instance only exists once the libraries can be
        // located.
        if (!Utils.RegisterLibrariesSearchPath(ResourceManager.FFMPEG_LIB))
        {
            throw new Exception("An error occurred initializing the FFMPEG libraries");
        }
        this.videoUrl = videoUrl;
    }
    #endregion

    /**
     * The first frame of the video as an image
     */
    public unsafe UnityEngine.Texture2D GetFrame()
    {
        AVFormatContext* context = null;
        // On failure nothing else has been allocated yet, so throwing before the try block leaves
        // no cleanup to do.
        if (ffmpeg.avformat_open_input(&context, videoUrl, null, null) < 0)
        {
            throw new Exception("Could not open " + videoUrl);
        }
        AVCodecContext* decoder = null;
        AVPacket* packet = ffmpeg.av_packet_alloc();
        AVFrame* frame = ffmpeg.av_frame_alloc();
        try
        {
            // Probes the streams so codecpar is filled in even for formats whose headers omit
            // codec details.
            ffmpeg.avformat_find_stream_info(context, null);
            AVStream* stream = null;
            // The stream == null condition stops the loop at the first video stream found.
            for (int i = 0; i < context->nb_streams && stream == null; i++)
            {
                if (context->streams[i]->codecpar->codec_type == ffmpeg.AVMEDIA_TYPE_VIDEO)
                {
                    stream = context->streams[i];
                }
            }
            if (stream == null)
            {
                throw new Exception(videoUrl + " holds no video");
            }
            AVCodec* codec = ffmpeg.avcodec_find_decoder(stream->codecpar->codec_id);
            decoder = ffmpeg.avcodec_alloc_context3(codec);
            ffmpeg.avcodec_parameters_to_context(decoder, stream->codecpar);
            ffmpeg.avcodec_open2(decoder, codec, null);
            while (ffmpeg.av_read_frame(context, packet) >= 0)
            {
                // Short-circuit evaluation skips packets from other streams. receive_frame returns
                // nonzero while the decoder still needs more input, so the loop keeps reading
                // until a whole frame is decoded.
                bool decoded = packet->stream_index == stream->index
                    && ffmpeg.avcodec_send_packet(decoder, packet) >= 0
                    && ffmpeg.avcodec_receive_frame(decoder, frame) == 0;
                // Each packet is unreferenced before av_read_frame refills it, even when it was
                // skipped.
                ffmpeg.av_packet_unref(packet);
                if (decoded)
                {
                    return ToTexture(frame);
                }
            }
            throw new Exception("No frame could be read from " + videoUrl);
        }
        finally
        {
            // These free functions accept pointers that are still null and set the freed pointers
            // to null.
            ffmpeg.av_frame_free(&frame);
            ffmpeg.av_packet_free(&packet);
            ffmpeg.avcodec_free_context(&decoder);
            ffmpeg.avformat_close_input(&context);
        }
    }

    private unsafe UnityEngine.Texture2D ToTexture(AVFrame* frame)
    {
        int width = frame->width, height = frame->height;
        using (var bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
        {
            var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
            // BGRA byte order matches the in-memory layout of Format32bppArgb, so the pixels land
            // directly in the bitmap's locked buffer.
            SwsContext* sws = ffmpeg.sws_getContext(width, height, frame->format, width, height, ffmpeg.AV_PIX_FMT_BGRA, ffmpeg.SWS_BICUBIC, null, null, null);
            byte* destination = (byte*)bits.Scan0;
            int stride = bits.Stride;
            // Writes one plane at the bitmap's stride, which may exceed width * 4 if rows are
            // padded.
            ffmpeg.sws_scale(sws, (byte**)frame->data, frame->linesize, 0, height, &destination, &stride);
            ffmpeg.sws_freeContext(sws);
            bitmap.UnlockBits(bits);
            var png = new System.IO.MemoryStream();
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            // The 8x8 size is a placeholder; LoadImage resizes the texture to the PNG's own
            // dimensions.
            var texture = new UnityEngine.Texture2D(8, 8);
            texture.LoadImage(png.ToArray());
            return texture;
        }
    }
}
