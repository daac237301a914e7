using System;
using System.Linq;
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

    public ShareVideo GetVideoInfo() { throw new NotImplementedException(); }
}
