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

        if (!Utils.RegisterLibrariesSearchPath(ResourceManager.FFMPEG_LIB))
        {
            throw new Exception("An error occurred initializing the FFMPEG libraries");
        }
        this.videoUrl = videoUrl;
    }
    #endregion

    public UnityEngine.Texture2D GetFrame() { throw new NotImplementedException(); }
}
