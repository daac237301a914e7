/*
 * Static helpers with no shared state: each method works on its arguments, PlayerPrefs, files, the
 * scene or the FFmpeg library. TwitterManager uses Open_URL for the authorize page.
 * DoSomethingInAWhile does nothing until a MonoBehaviour starts it with StartCoroutine. The rest
 * are single calls into Unity, System.IO, reflection and the FFmpeg bindings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook;
using RM;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UM
{
    /*
     * Helpers shared by the social layer: PlayerPrefs booleans, JSON, files, event triggers and waits.
     */
    public static class Utils
    {
        public static void ClearContentPanel(Transform contentPanel)
        {
            foreach (Transform child in contentPanel)
            {
                // Destroy takes effect at the end of the frame, so the loop never sees the child
                // list change while it runs, and the children still count in childCount until
                // then.
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        public static bool GetBool(string key)
        {
            // PlayerPrefs.GetInt gives 0 for a missing key, so an unset flag reads false; only a
            // stored 1 reads true.
            return PlayerPrefs.GetInt(key) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static List<string> JsonArrayToStringList(JsonArray array)
        {
            // Each element becomes its own ToString text; an empty array gives an empty list.
            return array.Select(item => item.ToString()).ToList();
        }

        // The player's id on the given network and that network's user-exists address
        public static void getSocialNetworkUserIDs(string socialNetwork, out string userID, out string userNetwork)
        {
            // Both outs stay null for any network name other than the exact, case-sensitive
            // "Facebook" or "Twitter".
            userID = null;
            userNetwork = null;
            if (socialNetwork == "Facebook")
            {
                userID = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_FB_FACEBOOK_ID);
                userNetwork = ResourceManager.FB_USER_EXISTS_URL;
            }
            else if (socialNetwork == "Twitter")
            {
                userID = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_ID);
                userNetwork = ResourceManager.TWITTER_USER_EXISTS_URL;
            }
        }

        // Every property that holds a value, by its name
        public static JsonObject convertObjectAttributesToJSON(object obj)
        {
            JsonObject json = new JsonObject();
            // GetProperties returns the public properties, static ones included; GetValue(obj,
            // null) reads them without index arguments.
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                object value = property.GetValue(obj, null);
                if (value != null)
                {
                    // Null values are left out rather than written as null. A TimeSpan is stored
                    // as its text, so 90 seconds becomes "00:01:30"; other values are added as
                    // they are.
                    json.Add(property.Name, value is TimeSpan ? value.ToString() : value);
                }
            }
            return json;
        }

        public static bool checkIfPropertyIsNull(object obj, PropertyInfo property)
        {
            return property.GetValue(obj, null) == null;
        }

        public static void Open_URL(string url)
        {
            Application.OpenURL(url);
        }

        public static bool CheckIfIsImage(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            // The extension is lowered first, so ".PNG" and ".Jpg" match. Only the last extension
            // counts, so "shot.png.txt" does not.
            return extension == ".png" || extension == ".jpg" || extension == ".jpeg" || extension == ".bmp" || extension == ".gif";
        }

        public static void AddEventTrigger(UnityAction action, EventTriggerType triggerType, Component component)
        {
            // An EventTrigger already on the object is reused, so repeated calls add entries to
            // one component. Each call adds a new entry even for the same action and event, and
            // every entry fires.
            EventTrigger trigger = component.GetComponent<EventTrigger>() ?? component.gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = triggerType;
            // The event data is dropped, so the action takes no arguments.
            entry.callback.AddListener(eventData => action());
            trigger.triggers.Add(entry);
        }

        // Unity's texture for an image that failed to load is 8x8
        public static bool isErrorImage(Texture2D texture)
        {
            // ScreenshotMenuManager creates each icon at 8x8 before LoadImage, so an icon still at
            // that size after loading counts as failed.
            return texture.width == 8 && texture.height == 8;
        }

        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                // Exists is checked first, so a missing folder is a no-op; the true argument
                // removes all files and subfolders too.
                Directory.Delete(path, true);
            }
        }

        // Checks that the FFmpeg libraries load (the system's loader finds them)
        public static bool RegisterLibrariesSearchPath(string path)
        {
            try
            {
                // Any call into the FFmpeg binding loads the native library. A missing or
                // unloadable library throws, and a positive version number counts as loaded.
                return FFmpeg.AutoGen.ffmpeg.avcodec_version() > 0;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                // Failure is logged with the exception message and reported as false rather than
                // rethrown.
                return false;
            }
        }

        public static IEnumerator DoSomethingInAWhile(Action action, float seconds)
        {
            // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the action waits
            // until time runs again.
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
