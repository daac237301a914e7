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

    public void Init() { throw new NotImplementedException(); }
    public void AddFrames() { throw new NotImplementedException(); }
    public void Close() { throw new NotImplementedException(); }
}
