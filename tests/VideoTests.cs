/*
 * Makes an mp4 from generated frames and checks its details. It drives recording through the
 * ScreenshotMovie component, and shares a listed video to YouTube and then as a YouTube link to
 * Twitter. Record fills the frames folder the way the recorder does, runs VideoWriter's Init,
 * AddFrames and Close in that order, and returns the path of video1.mp4 in the video folder.
 */
using System.IO;
using System.Linq;
using RM;
using UnityEngine;
using Xunit;

public class VideoTests : PlayerTest
{
    /// <summary>Frames as ScreenshotMovie leaves them, made into an mp4 by VideoWriter.</summary>
    string Record(int frames)
    {
        // VideoWriter reads the frames from this folder and deletes it when it is done, as the
        // assert at the end checks.
        string shots = Path.Combine(data, ".ScreenshotMovieOutput");
        Directory.CreateDirectory(shots);
        for (int i = 0; i < frames; i++)
            using (var bitmap = new System.Drawing.Bitmap(320, 180))
            {
                // Each frame gets its own red value, i × 8 mod 256. For example, frame 40 gives
                // 320 mod 256 = 64.
                using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(System.Drawing.Color.FromArgb(i * 8 % 256, 100, 50));
                bitmap.Save(Path.Combine(shots, "shot" + i + ".png"), System.Drawing.Imaging.ImageFormat.Png);
            }
        Directory.CreateDirectory(Application.dataPath + ResourceManager.VIDEO_FOLDER);
        string video = Application.dataPath + ResourceManager.VIDEO_FOLDER + "video1.mp4";
        var writer = new VideoWriter(video, shots);
        writer.Init();
        writer.AddFrames();
        writer.Close();
        Assert.False(Directory.Exists(shots));
        return video;
    }

    [Fact]
    public void FramesBecomeAnMp4WithItsDetails()
    {
        var info = new VideoInfo(Record(50)).GetVideoInfo();
        Assert.Equal(ResourceManager.VIDEO_WIDTH, info.FrameWidth);
        Assert.Equal(ResourceManager.VIDEO_HEIGHT, info.FrameHeight);
        Assert.Equal(ResourceManager.VIDEO_FRAME_RATE, info.Framerate);
        // The test expects 50 frames to last 2.0 seconds, to two decimal places.
        Assert.Equal(2.0, info.Lenght.TotalSeconds, 2);
    }

    [Fact]
    public void RecordingRefusesTooShortAndTheListReloadsWithTheNewVideo()
    {
        var movie = Find<ScreenshotMovie>("SocialCanvas/ShortCuts");
        string frames = Path.Combine(Application.dataPath, ".ScreenshotMovieOutput");
        // 0.3 seconds of recording is under the one-second minimum. Stopping refuses the video and
        // deletes the frames folder.
        movie.isRecord = movie.enabled = true;
        Do("wait 0.3");
        movie.isRecord = false;
        movie.Stop();
        Assert.Contains("Video must have at least 1 second", WaitFor("Video must", 1));
        Assert.False(Directory.Exists(frames));
        Do("wait 1.2", "click Canvas/MainMenuPanel/Share", "click SocialCanvas/ShareOverlay/ShareMenu/VideoClips");
        movie.isRecord = true;
        // Init starts a new recording, and 1.5 seconds passes the minimum.
        movie.Init();
        Do("wait 1.5");
        movie.isRecord = false;
        movie.Stop();
        // Waits up to 20 seconds for the frames folder to disappear, which shows the frames have
        // been turned into a video.
        for (int i = 0; i < 100 && Directory.Exists(frames); i++) Do("wait 0.2");
        Assert.Contains("VideoView/Content/ShareItem(Clone)/Description: video", WaitFor("ShareItem(Clone)/Description: video", 5));
    }

    [Fact]
    public void VideoIsListedAndSharedToYoutubeAndAsALinkToTwitter()
    {
        Record(30);
        // A file that is not a video is skipped with a log line when the list loads, and
        // video1.mp4 is still listed.
        File.WriteAllText(Application.dataPath + ResourceManager.VIDEO_FOLDER + "broken.mp4", "not a video");
        Do("wait 1.2", "click Canvas/MainMenuPanel/Share", "click SocialCanvas/ShareOverlay/ShareMenu/VideoClips");
        Assert.Contains("VideoView/Content/ShareItem(Clone)/Description: video1.mp4", Screen());
        Assert.Contains(Engine.Log, l => l.Contains("Could not read a frame of broken.mp4"));
        // YouTube picked in a video dialog and cancelled is not picked in the next story dialog
        Do("click SocialCanvas/ShareOverlay/SelectPanel/VideoView/Content/video1.mp4", "click SocialCanvas/ShareDialog/YouTube", "click SocialCanvas/ShareDialog/Cancel",
            "click SocialCanvas/ShareOverlay/SelectPanel/Back", "click SocialCanvas/ShareOverlay/ShareMenu/GameLog", "click SocialCanvas/ShareOverlay/SelectPanel/AddStory", "type SocialCanvas/InputDialog/Input Made a clip",
            "click SocialCanvas/InputDialog/Yes", "click SocialCanvas/ShareOverlay/SelectPanel/GameLogView/Content/Made a clip", "click SocialCanvas/ShareDialog/Yes");
        // YouTube was cancelled in the video dialog, so the story dialog has no network ticked and
        // refuses Yes.
        Assert.Contains("Please choose one or more social networks", Screen());
        Do("click SocialCanvas/ShareDialog/Cancel", "wait 3.2", "click SocialCanvas/ShareOverlay/SelectPanel/Back", "click SocialCanvas/ShareOverlay/ShareMenu/VideoClips");
        Do("click SocialCanvas/ShareOverlay/SelectPanel/VideoView/Content/video1.mp4");
        // The dialog icon is built at VIDEO_WIDTH.
        Assert.Equal(ResourceManager.VIDEO_WIDTH, Find<UnityEngine.UI.Image>("SocialCanvas/ShareDialog/Icon").sprite.texture.width);
        // Typing a title before Edit is pressed fails, so Execute returns a non-empty message.
        Assert.NotEqual("", Player.Execute("type SocialCanvas/ShareDialog/TitleEdit My clip"));
        Do("click SocialCanvas/ShareDialog/Edit", "type SocialCanvas/ShareDialog/TitleEdit My clip");
        Do("click SocialCanvas/ShareDialog/YouTube", "click SocialCanvas/ShareDialog/Yes");
        WaitFor("Your youtube video was successful created!", 10);
        // The upload body carries the title typed after Edit.
        Assert.Contains(server.Calls, c => c.Path == "www.googleapis.com/upload/youtube/v3/videos" && (c.Body ?? "").Contains("\"title\":\"My clip\""));
        for (int i = 0; i < 25 && !server.Records("video").Any(); i++) Do("wait 0.2");
        Assert.Contains(server.Records("video"), v => (int)v["FrameWidth"] == ResourceManager.VIDEO_WIDTH);
        // Tweeting the video first asks about Twitter video uploads. DontAsk and Yes store
        // TWITTER_PERMISSION_YOUTUBE, and the next dialog offers to tweet the link of the already
        // uploaded video.
        Do("wait 3.2", "click SocialCanvas/ShareOverlay/SelectPanel/VideoView/Content/video1.mp4", "click SocialCanvas/ShareDialog/Twitter", "click SocialCanvas/ShareDialog/Yes");
        Assert.Contains("GenericDialog/Title: Twitter Upload Videos", WaitFor("GenericDialog/Title"));
        Do("click SocialCanvas/GenericDialog/DontAsk", "click SocialCanvas/GenericDialog/Yes");
        Assert.Contains("You already have uploaded this video to youtube", WaitFor("GenericDialog/Title: Tweet youtube link", 10));
        Do("click SocialCanvas/GenericDialog/Yes");
        WaitFor("Your Tweet has been shared!", 10);
        Assert.Contains(server.Posts, p => p.StartsWith("twitter ") && p.Contains("https://www.youtube.com/watch?v=video"));
        Assert.True(UM.Utils.GetBool(ResourceManager.TWITTER_PERMISSION_YOUTUBE));
    }
}
