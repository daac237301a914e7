using System.Collections;
using UnityEngine;
using System.IO;
using RM;
using UM;
using System.Threading;
using System.Linq;
using UnityEngine.UI;
using System;

/**
 * ScreenshotMovie draw each frame of the video to be recorded and passes to the VideoWriter
 * class to generate the video based on the frames.  
 */
 
public class ScreenshotMovie : MonoBehaviour {

    //temp folder used to store the frames of the video
    static string tempfolder = ".ScreenshotMovieOutput";
    //size multiplier used when capturing each frame
    static int sizeMultiplier = 1;

    int imageIncrement = 0; //value to store the number of frames

    string filePathOut = string.Empty; //file path
    string realTempFolder = string.Empty; //temp folder temporary path

    public bool isRecord = false; //variable to determine if the video can be rendered

    VideoWriter video; //variable to get the gameplay for the video. 

    NotificationManager notification;
    SocialOverworldManager overworldManager;

    Image iconRec;

    bool render = false; 

    // Use this for initialization
    public void Awake()
    {
        //gets the recording icon 
        iconRec = GameObject.FindGameObjectWithTag("RecBt").GetComponent<Image>();
        //make the icon unable to be displayed
        iconRec.enabled = false;

        //sets the temp folder path  
        realTempFolder = Application.dataPath +"/"+ tempfolder;
        if (Directory.Exists(realTempFolder))
        {
            //Clear temp folder
            Utils.DeleteDirectory(realTempFolder);
        }
    }
    public void Start()
    {

        notification = NotificationManager.Instance(); // gets the notification instance to show some messages when needed (error cases, success cases, etc.)

        Init();
    }

    // Update is called once per frame
    public void Update()
    {

        
        // this will display the rec icon after the recording status change
        StartCoroutine(ShowRecIcon());


        if (isRecord)
        {

            //get the image to be recorded with the camera view
            string filename = string.Format("{0}/shot{1}.png", realTempFolder, imageIncrement++);
            Application.CaptureScreenshot(filename, sizeMultiplier);
        }

        // re-find rec icon
        if (iconRec == null)
            iconRec = GameObject.FindGameObjectWithTag("RecBt").GetComponent<Image>();

        // re-find a reference to the overworldmanager
        if (Application.loadedLevelName == "Overworld" && overworldManager == null)
            overworldManager = SocialOverworldManager.Instance();

    }
    /**
     * displays the  "Recording:" icon 
     */
    private IEnumerator ShowRecIcon()
	{

		if (iconRec != null)
		{

			iconRec.enabled = false;
		
		}


		yield return new WaitForSeconds(1);

		if (isRecord == true)
		{
            if (overworldManager != null)
            {
                overworldManager.ChangeRecBgColorPressed();
                overworldManager.ImageRec.enabled = false;
            }

            if (iconRec != null) {
				iconRec.enabled = true;

			}

		}

	}
    /**
     * begins recording, deletes the existing tempfolder and creates a new one 
     */
    public void Init()
    {
        if (isRecord == true)
        {
            imageIncrement = 0; // images count stars in zero every time when clicked on record button
            realTempFolder = Application.dataPath + "/" + tempfolder;
            if (Directory.Exists(realTempFolder))
            {
                if (Directory.GetCreationTime(realTempFolder).Date == DateTime.Today.Date)
                {
                    render = true;
                    isRecord = false;
                    Stop();
                    return;
                }
            }
            //----------- set up temp folder ----------------------------
            int count = 1; //folder suffix number, in case it already exists
            while (Directory.Exists(realTempFolder))
            {
                realTempFolder = realTempFolder + count;
                count++;
            }
            Directory.CreateDirectory(realTempFolder); //crate a new folder

            if (!Directory.Exists(Application.dataPath + ResourceManager.VIDEO_FOLDER)) {
                Directory.CreateDirectory(Application.dataPath + ResourceManager.VIDEO_FOLDER);
            }


        }

    }
    /**
     * Method to stop the recording: get the temp folder information 
     * and generates a new video 
     */
    public void Stop()
    {
        if (isRecord != true)
        {
            iconRec.enabled = true;

            if (overworldManager != null)
            {
                overworldManager.ChangeRecBgColorDefault();
                overworldManager.ImageRec.enabled = true;
            }
            if (VideoIsValid())
            {
                try
                {
                    //filePath
                    filePathOut = Application.dataPath + ResourceManager.VIDEO_FOLDER + ResourceManager.VIDEO_FILE_NAME + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ResourceManager.VIDEO_EXTENSION;
                    //Create a new VideoWriter object
                    video = new VideoWriter(filePathOut, realTempFolder);
                    Thread videoThread = new Thread(CreateVideo);
                    //Starting a new thread to create the video and the user can continue to use the application
                    videoThread.Start();

                }
                catch (Exception e)
                {
                    notification.ShowMessage(" An error occurred during recording: " + e.Message);
                }
            }
            else if (render == false)
            {
                if (realTempFolder != null)
                    Utils.DeleteDirectory(realTempFolder);
                
                notification.ShowMessage(" Video must have at least 1 second and a maximum of 15 minutes.");
            }
            else
            {
                notification.ShowMessage("A video is being  rendered. Please try to record a new video later!");
                Debug.Log("Record stopped: A video is being  rendered");
                render = false;
            }
        }
    }
    /**
     * Verify if the video has at least 1 second length and 15 minutes max
     */
    private bool VideoIsValid()
    {
        DirectoryInfo folder = new DirectoryInfo(realTempFolder);
        var Files = folder.GetFiles().OrderBy(f => f.CreationTime); // directory files

        if (render == true)
        {
            return false;
        }

        if (Files.Count() > ResourceManager.VIDEO_FRAME_RATE && Files.Count() < ResourceManager.VIDEO_MAX_FRAMES)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /**
      * Call the VideoWriter methods to create the video
      */
    private void CreateVideo()
    {
        video.Init();
        video.AddFrames();
        video.Close();
    }
}
