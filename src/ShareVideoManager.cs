/*
 * Fills currentVideo from a media file through VideoInfo, then posts it with the ID of the saved
 * file and passes the new video ID to a callback. CreateTempShareVideo must run before
 * SaveShareVideo.
 */
using RM;
using System;
using System.Collections;
using UnityEngine;

public class ShareVideoManager : BaseDbManager
{
    private static ShareVideoManager Manager;
    public ShareVideo currentVideo { get; set; }
    public ShareVideoManager() { }
    public static ShareVideoManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(ShareVideoManager)) as ShareVideoManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active ShareVideoManager script on a GameObject in your scene.");
            }
        }
        return Manager;
    }

    public void CreateTempShareVideo(string mediaPath)
    {
        VideoInfo videoInfo = new VideoInfo(mediaPath);
        try
        {
            currentVideo = videoInfo.GetVideoInfo();
        }
        catch (Exception e)
        {
            // A failure is only logged. currentVideo is left as it was, so a later save sends the
            // previous video or finds none.
            Debug.LogError("Could not get video details" + e.Message);
        }
    }

    public IEnumerator SaveShareVideo(Action<int> id, int idFile)
    {
        // The file ID is set just before serializing, linking the video to the saved file.
        currentVideo.FileID = idFile;
        yield return StartCoroutine(SaveObjectAndFindIDInt("video", currentVideo.toJson(), ResourceManager.VIDEO_CREATE_URL, id));
    }

}
