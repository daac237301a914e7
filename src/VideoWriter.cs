/*
 * Encodes a folder of numbered PNG frames into an MPEG-4 video file. Constructors set the size,
 * frame rate, bit rate and paths; two of them take these from ResourceManager and register the
 * FFmpeg library path. Calls must come in order: Init creates the output context, the encoder, one
 * reusable YUV frame and a BGRA-to-YUV converter, then writes the header. AddFrames converts each
 * shot into that frame and encodes it with rising timestamps. Close drains the encoder, writes the
 * trailer, frees everything and deletes the input folder. ScreenshotMovie runs these three steps
 * on a background thread.
 */
using FFmpeg.AutoGen;
using System;
using System.Drawing;
using UM;
using RM;
using UnityEngine;
using System.Linq;
using System.Text;

/**
 * 
 * VideoWriter class utilized a modified version of a video code from ffmpeg.autogen to
 * generate a video with set of frames and rendering it into specific folder.
 * 
 */
public unsafe class VideoWriter
{
    #region Fields

    private AVFrame* frame = null;
    /// <summary>
    /// Only plane 0 is used, because the source bitmap is a single packed BGRA plane.
    /// </summary>
    private AVPicture src_picture;
    private AVPicture dst_picture;
    private AVFormatContext* oc = null;
    private AVOutputFormat* fmt = null;
    private AVStream* video_st = null;
    private int width;
    private int height;
    private int frameRate;
    private int bitRate;
    private string outFilePath;
    
    #endregion

    #region Constructor
    public VideoWriter(string outFilePath)
    {
        if (!Utils.RegisterLibrariesSearchPath(ResourceManager.FFMPEG_LIB))
        {
            throw new Exception("An error occurred initializing the FFMPEG libraries");
        }

        this.bitRate = ResourceManager.VIDEO_BIT_RATE;
        this.frameRate = ResourceManager.VIDEO_FRAME_RATE;
        this.width = ResourceManager.VIDEO_WIDTH;
        this.height = ResourceManager.VIDEO_HEIGHT;
        this.outFilePath = outFilePath;
    }

    public VideoWriter(string outFilePath, string inFilePath)
    {
        if (!Utils.RegisterLibrariesSearchPath(ResourceManager.FFMPEG_LIB))
        {
            throw new Exception("An error occurred in the registering of the libraries");
        }

        this.bitRate = ResourceManager.VIDEO_BIT_RATE;
        this.frameRate = ResourceManager.VIDEO_FRAME_RATE;
        this.width = ResourceManager.VIDEO_WIDTH;
        this.height = ResourceManager.VIDEO_HEIGHT;
        this.outFilePath = outFilePath;
        this.inFilePath = inFilePath;
    }

    /// <summary>
    /// Unlike the other constructors, this one does not register the library search path, so it
    /// depends on an earlier registration.
    /// </summary>
    public VideoWriter(int bitRate, int frameRate, int width, int height, string outFilePath, string inFilePath)
    {
 
        this.bitRate = bitRate;
        this.frameRate = frameRate;
        this.width = width;
        this.height = height;
        this.outFilePath = outFilePath;
        this.inFilePath = inFilePath;
    }
    #endregion

    #region Encoding video

    //Local variable of the src image after resize
    private Bitmap imageResized;

    //Local variable of the image information 
    private System.Drawing.Imaging.BitmapData data;

    //Local variable of the file path in
    private string inFilePath;
    #endregion

    //Local variables of the encoder and the colour converter
    private AVCodecContext* c = null;
    private SwsContext* sws = null;
    /// <summary>
    /// Presentation timestamp counter in the codec time base of 1/frameRate. At 30 fps, frame 45 is
    /// stamped 45 and shown at 1.5 seconds.
    /// </summary>
    private long frameIndex = 0;

    #region Writing video
    /**
     * Opens the mp4 at the output path with an MPEG-4 video stream
     */
    public void Init()
    {
        AVFormatContext* context;
        // With the format arguments null, the container is chosen from the output file's
        // extension.
        if (ffmpeg.avformat_alloc_output_context2(&context, null, null, outFilePath) < 0)
        {
            throw new Exception("Could not create the output context for " + outFilePath);
        }
        oc = context;
        fmt = oc->oformat;
        AVCodec* codec = ffmpeg.avcodec_find_encoder(ffmpeg.AV_CODEC_ID_MPEG4);
        video_st = ffmpeg.avformat_new_stream(oc, null);
        c = ffmpeg.avcodec_alloc_context3(codec);
        c->bit_rate = bitRate;
        c->width = width;
        c->height = height;
        // A time base of 1/frameRate lets each timestamp count whole frames.
        c->time_base = new AVRational { num = 1, den = frameRate };
        c->framerate = new AVRational { num = frameRate, den = 1 };
        // Inserts a keyframe at least every 12 frames.
        c->gop_size = 12;
        c->pix_fmt = ffmpeg.AV_PIX_FMT_YUV420P;
        // Containers such as mp4 keep codec setup in the file header, so this flag has to be set
        // before avcodec_open2 for the encoder to produce it.
        if ((fmt->flags & ffmpeg.AVFMT_GLOBALHEADER) != 0)
        {
            c->flags |= ffmpeg.AV_CODEC_FLAG_GLOBAL_HEADER;
        }
        if (ffmpeg.avcodec_open2(c, codec, null) < 0)
        {
            throw new Exception("Could not open the video encoder");
        }
        // Copied after the encoder is opened, so the stream parameters include the header data the
        // encoder generated.
        ffmpeg.avcodec_parameters_from_context(video_st->codecpar, c);
        video_st->time_base = c->time_base;
        // Formats flagged AVFMT_NOFILE manage their own I/O, so no file is opened for them.
        if ((fmt->flags & ffmpeg.AVFMT_NOFILE) == 0 && ffmpeg.avio_open(&oc->pb, outFilePath, ffmpeg.AVIO_FLAG_WRITE) < 0)
        {
            throw new Exception("Could not open " + outFilePath);
        }
        // The muxer may change video_st->time_base here, which is why Encode rescales every
        // packet.
        ffmpeg.avformat_write_header(oc, null);

        frame = ffmpeg.av_frame_alloc();
        frame->format = ffmpeg.AV_PIX_FMT_YUV420P;
        frame->width = width;
        frame->height = height;
        // An alignment of 0 lets FFmpeg pick the buffer alignment for the current CPU.
        ffmpeg.av_frame_get_buffer(frame, 0);
        sws = ffmpeg.sws_getContext(width, height, ffmpeg.AV_PIX_FMT_BGRA, width, height, ffmpeg.AV_PIX_FMT_YUV420P, ffmpeg.SWS_BICUBIC, null, null, null);
    }

    /**
     * Encodes every shot<N>.png of the input folder, in N order, resized to the video size
     */
    public void AddFrames()
    {
        // Substring(4) drops the "shot" prefix, and the order is numeric. So shot10 follows shot9,
        // where a text sort would put shot10 before shot2.
        var shots = System.IO.Directory.GetFiles(inFilePath, "shot*.png")
            .OrderBy(f => int.Parse(System.IO.Path.GetFileNameWithoutExtension(f).Substring(4)));
        foreach (string shot in shots)
        {
            using (var image = System.Drawing.Image.FromFile(shot))
            {
                // Scales each shot to the video size; the using block disposes the original image
                // once the copy is made.
                imageResized = new Bitmap(image, width, height);
            }
            // Format32bppArgb stores bytes as B, G, R, A in memory, matching the BGRA input the
            // converter was created with.
            data = imageResized.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            src_picture.data[0] = (ulong)data.Scan0.ToInt64();
            src_picture.linesize[0] = data.Stride;
            // The encoder may still hold the previous frame's buffers, so this gives the frame its
            // own writable buffers before it is overwritten.
            ffmpeg.av_frame_make_writable(frame);
            // Mirrors all 8 plane pointers and strides of the frame; YUV420P only fills the first
            // three.
            for (int i = 0; i < 8; i++)
            {
                dst_picture.data[i] = frame->data[i];
                dst_picture.linesize[i] = frame->linesize[i];
            }
            // Pins the managed arrays so their addresses stay fixed while sws_scale reads them as
            // native pointer arrays.
            fixed (ulong* src = src_picture.data)
            fixed (int* srcStride = src_picture.linesize)
            fixed (ulong* dst = dst_picture.data)
            fixed (int* dstStride = dst_picture.linesize)
            {
                ffmpeg.sws_scale(sws, (byte**)src, srcStride, 0, height, (byte**)dst, dstStride);
            }
            imageResized.UnlockBits(data);
            imageResized.Dispose();
            frame->pts = frameIndex++;
            Encode(frame);
        }
    }

    /**
     * Finishes the file and removes the input folder
     */
    public void Close()
    {
        // A null frame puts the encoder into drain mode, so the frames it has buffered come out as
        // final packets.
        Encode(null);
        ffmpeg.av_write_trailer(oc);
        // Freeing needs the address of a pointer, and a field of a movable object can't be
        // addressed without pinning, so a local copy is passed instead.
        AVCodecContext* codecContext = c;
        ffmpeg.avcodec_free_context(&codecContext);
        AVFrame* videoFrame = frame;
        ffmpeg.av_frame_free(&videoFrame);
        ffmpeg.sws_freeContext(sws);
        if ((fmt->flags & ffmpeg.AVFMT_NOFILE) == 0)
        {
            ffmpeg.avio_closep(&oc->pb);
        }
        ffmpeg.avformat_free_context(oc);
        // Removes the captured frames once they are encoded into the file.
        Utils.DeleteDirectory(inFilePath);
    }

    private void Encode(AVFrame* videoFrame)
    {
        ffmpeg.avcodec_send_frame(c, videoFrame);
        AVPacket* packet = ffmpeg.av_packet_alloc();
        // Collects every packet that is ready; the loop ends when the encoder needs more input or,
        // after draining, is empty.
        while (ffmpeg.avcodec_receive_packet(c, packet) == 0)
        {
            packet->duration = 1;   // one frame in the codec's time base
            // Converts pts, dts and duration from the 1/frameRate codec base to the stream's base.
            // For example, pts 45 at 30 fps becomes 691200 in a 1/15360 stream base.
            ffmpeg.av_packet_rescale_ts(packet, c->time_base, video_st->time_base);
            packet->stream_index = video_st->index;
            // The muxer takes ownership of the packet's data and resets it, so the same packet can
            // be refilled on the next iteration.
            ffmpeg.av_interleaved_write_frame(oc, packet);
        }
        ffmpeg.av_packet_free(&packet);
    }
    #endregion
}
