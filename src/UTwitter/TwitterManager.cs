using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;
using UnityEngine.UI;

namespace UTwitter
{
    public class TwitterManager : SocialNetwork
    {
        public Button LogOutBt = null;
        private static TwitterManager twitterManager = null;

        public static TwitterManager Instance()
        {
            if (!twitterManager)
            {
                twitterManager = FindObjectOfType(typeof(TwitterManager)) as TwitterManager;
            }
            return twitterManager;
        }

        public AccessTokenResponse AccessTokenResponse { get { throw new NotImplementedException(); } }

        public void Enable()
        {
            twitterManager.enabled = true;
        }

        public override void Disable()
        {
            LogOutBt.gameObject.SetActive(false);
            twitterManager.enabled = false;
        }
        public override void ExecuteActionAfterLogin(Action result) { throw new NotImplementedException(); }
        public bool isUserAuthenticated() { throw new NotImplementedException(); }
        public void VerifyCredencials(Button logOutButton) { throw new NotImplementedException(); }
        public IEnumerator GetUserFriendsIDs(AccessTokenResponse accessToken, Action<JsonObject> callback) { throw new NotImplementedException(); }
        public List<string> IntersectAllTwFriendsWithDbTwUsers(List<string> friends, List<string> users) { throw new NotImplementedException(); }
        public IEnumerator GetTwImage(AccessTokenResponse accessToken, string twitterID, Action<WWW> callback) { throw new NotImplementedException(); }
        public IEnumerator PostTweet(AccessTokenResponse accessToken, Action<bool, string> callback, string text, string imagePath = null) { throw new NotImplementedException(); }
        public void OnPostTweet(bool success, string response) { throw new NotImplementedException(); }
        public void ShareTwitterYoutubeLink(string message, bool uploaded) { throw new NotImplementedException(); }
    }
}
