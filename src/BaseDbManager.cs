/*
 * Saves a JSON-serialized object to a server and hands back the key the server assigns, through a
 * callback, for MonoBehaviour managers that derive from this class. Awake caches the shared
 * internet manager, and the three coroutines all follow the same steps: check connectivity, post a
 * form that carries the object and a database key field, wait for the reply, parse it as a flat
 * string dictionary, and report either the key or a failure value. Failures report -1 for the
 * numeric keys and null for the compound key. Derived classes run these coroutines through
 * StartCoroutine, and any override of Awake must call base.Awake, or internetConnection stays
 * null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using RM;

public abstract class BaseDbManager : MonoBehaviour 
{
	protected InternetManager internetConnection;

	public virtual void Awake()
	{
		internetConnection = InternetManager.Instance();
	}

    /// <summary>
    /// Int variant. For example, the reply {"id":"42","message":"saved"} passes 42 to the callback
    /// and logs "saved".
    /// </summary>
    protected IEnumerator SaveObjectAndFindIDInt(String NameForm, String objectJson, string creationLink, Action<int> id)
	{
		if (internetConnection.isInternetAvailable)
		{

			WWWForm form = new WWWForm ();

			form.AddField (NameForm, objectJson);
			form.AddField ("secretKey", ResourceManager.SECRET_KEY_DATABASE); 


			WWW downloader = new WWW (creationLink, form.data);


			// Suspends the coroutine until the request completes, so error and text are filled in
			// when execution resumes.
			yield return downloader;

			if (!string.IsNullOrEmpty (downloader.error)) {

				id (-1);
				Debug.LogError(downloader.error + downloader.text);

				yield break;
			} 


			// Every value is parsed as a string, so the id goes through Convert before it reaches
			// the callback.
			var json = SimpleJson.DeserializeObject<Dictionary<string, string>> (downloader.text);

			if (json.ContainsKey ("id")) {
                id(Convert.ToInt32(json["id"]));

                if (json.ContainsKey("message")) {
					Debug.Log (json ["message"]);
				}

				yield break; 

			} else if (json.ContainsKey ("error")) {
				Debug.Log (json ["error"]);
				id (-1);

				yield break;
			}
		}
		else
		{
			Debug.LogError("No internet");
			id(-1); 

			yield break;
		}
	}

    /// <summary>
    /// Same flow as the int variant, but the id is parsed as decimal. This holds values past
    /// Int32's 2147483647, such as a 17-digit id.
    /// </summary>
    protected IEnumerator SaveObjectAndFindIDDecimal(String NameForm, String objectJson, string creationLink, Action<decimal> id)
    {
        if (internetConnection.isInternetAvailable)
        {

            WWWForm form = new WWWForm();

            form.AddField(NameForm, objectJson);
            form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);


            WWW downloader = new WWW(creationLink, form.data);


            yield return downloader;

            if (!string.IsNullOrEmpty(downloader.error))
            {

                id(-1);
                Debug.Log(downloader.error + downloader.text);

                yield break;
            }


            var json = SimpleJson.DeserializeObject<Dictionary<string, string>>(downloader.text);

            if (json.ContainsKey("id"))
            {
                id(Convert.ToDecimal(json["id"]));

                if (json.ContainsKey("message"))
                {
                    Debug.Log(json["message"]);
                }

                yield break;

            }
            else if (json.ContainsKey("error"))
            {
                Debug.Log(json["error"]);
                id(-1);

                yield break;
            }
        }
        else
        {
            Debug.LogError("No internet");
            id(-1);

            yield break;
        }
    }

    /// <summary>
    /// On success the callback gets a one-entry dictionary mapping FriendID to UserID, both read
    /// from the reply. For example, {"id":"1","FriendID":"555","UserID":"7"} yields {555: 7}. On
    /// any failure it gets null, so callers must null-check before reading.
    /// </summary>
    protected IEnumerator SaveObjectAndFindCompoundKey(String NameForm, String objectJson, string creationLink, Action< Dictionary<decimal, int>> compound_key)
     {
         if (internetConnection.isInternetAvailable)
         {

             WWWForm form = new WWWForm();

             form.AddField(NameForm, objectJson);
             form.AddField("secretKey", ResourceManager.SECRET_KEY_DATABASE);

             WWW downloader = new WWW(creationLink, form.data);

             yield return downloader;

             if (!string.IsNullOrEmpty(downloader.error))
             {
                 compound_key(null); 

                 Debug.Log(downloader.error + downloader.text);

                 yield break;
             }

             var json = SimpleJson.DeserializeObject<Dictionary<string, string>>(downloader.text);

             if (json.ContainsKey("id"))
             {
                 var dic = new Dictionary<Decimal, int>();
                 // The "id" value itself is never read here; its presence only selects this
                 // branch.
                 dic.Add(Convert.ToDecimal(json["FriendID"]), Convert.ToInt32(json["UserID"]));
                 compound_key(dic);
                 if (json.ContainsKey("message"))
                 {
                     Debug.Log(json["message"]);
                 }

                 yield break;

             }
             else if (json.ContainsKey("error"))
             {
                 Debug.Log(json["error"]);
                 compound_key(null);

                 yield break;
             }
         }
         else
         {
             Debug.LogError("No internet");
             compound_key(null);

             yield break;
         }
    }
}
