/*
 * Reads a video file's headers with FFmpeg and reports the length of the container, plus the frame
 * size and frame rate of its first video stream, as a ShareVideo. It throws when the file can't be
 * opened or contains no video stream.
 */
using System;
using System.Linq;
using FFmpeg.AutoGen;
using RM;
using UM;

/**
 * 
 * VideoInfo class utilized a modified version of a code from ffmpeg.autogen 
 * can determine if a file is video file.
 * 
 */
public class VideoInfo
{
    #region Fields

    private string videoUrl = null;

    #endregion

    #region Constructor
    public VideoInfo(string videoUrl)
    {
        if (!Utils.RegisterLibrariesSearchPath(ResourceManager.FFMPEG_LIB))
        {
            throw new Exception("An error occurred initializing the FFMPEG libraries");
        }

        this.videoUrl = videoUrl;
    }
    #endregion

    /**
     * The video's length, frame width and height and frame rate
     */
    public unsafe ShareVideo GetVideoInfo()
    {
        AVFormatContext* context = null;
        if (FFmpeg.AutoGen.ffmpeg.avformat_open_input(&context, videoUrl, null, null) < 0)
        {
            throw new Exception("Could not open " + videoUrl);
        }
        try
        {
            FFmpeg.AutoGen.ffmpeg.avformat_find_stream_info(context, null);
            for (int i = 0; i < context->nb_streams; i++)
            {
                AVStream* stream = context->streams[i];
                if (stream->codecpar->codec_type == FFmpeg.AutoGen.ffmpeg.AVMEDIA_TYPE_VIDEO)
                {
                    ShareVideo video = new ShareVideo();
                    // Duration is counted in AV_TIME_BASE units (1,000,000 per second), so
                    // 90,000,000 becomes 90 seconds.
                    video.Lenght = TimeSpan.FromSeconds((double)context->duration / FFmpeg.AutoGen.ffmpeg.AV_TIME_BASE);
                    video.FrameWidth = stream->codecpar->width;
                    video.FrameHeight = stream->codecpar->height;
                    if (stream->avg_frame_rate.den != 0)
                    {
                        // This is integer division: an NTSC rate of 30000/1001 gives 29. A zero
                        // denominator leaves Framerate at its default.
                        video.Framerate = stream->avg_frame_rate.num / stream->avg_frame_rate.den;
                    }
                    return video;
                }
            }
            throw new Exception(videoUrl + " holds no video");
        }
        finally
        {
            // Runs on the return path and on the throw path alike.
            FFmpeg.AutoGen.ffmpeg.avformat_close_input(&context);
        }
    }
}
