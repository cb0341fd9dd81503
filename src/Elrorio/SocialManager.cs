/*
 * Signs in to Google Play Games at start and, once that sign-in succeeds, shows a leaderboard and
 * reports scores to it. It also opens a tweet composer, trying the Twitter app first and the web
 * intent second. socialPlatformAuthenticated is set only by the sign-in callback and gates the
 * leaderboard calls. appPaused_twitter is written by OnApplicationPause and read by the Tweet
 * coroutine to tell whether the app opened. Unlike API, the instance is not kept across scene
 * loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Elrorio
{
    public class SocialManager : MonoBehaviour
    {
        public static SocialManager Instance { get; private set; }

        /// <summary>
        /// Set by any application pause, and read two seconds after the app URL is opened.
        /// </summary>
        private bool appPaused_twitter;
        /// <summary>
        /// Starts false and is set true only by a successful sign-in callback.
        /// </summary>
        private bool socialPlatformAuthenticated;

        void Awake()
        {
            // As in API, a second copy destroys itself and returns, so Instance keeps the first.
            if (SocialManager.Instance != null && SocialManager.Instance != this)
            {
                GameObject.Destroy(gameObject);
                Debug.Log("Destroy SocialManager instances");
                return;
            }
            SocialManager.Instance = this;
        }

        void Start()
        {
            // Activation makes Play Games the Social.Active platform before Authenticate, so
            // Social calls and the cast in ShowLeaderboard reach it.
            PlayGamesPlatform.Activate();
            // Sign-in is asynchronous; its result arrives later in ProcessAuthentication.
            Social.localUser.Authenticate(ProcessAuthentication);
        }

        void ProcessAuthentication(bool success)
        {
            if (success)
            {
                Debug.Log("social Platform Authenticated");
                socialPlatformAuthenticated = true;
            }
            else
            {
                Debug.Log("Failed to authenticate social platform");
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Both pausing and resuming set the flag, since pauseStatus is not checked.
            appPaused_twitter = true;
        }

        public void PostOnTwitter(string msg)
        {
            StartCoroutine(Tweet(msg));
        }

        IEnumerator Tweet(string msg)
        {
            // Cleared first so that only a pause after this point counts.
            appPaused_twitter = false;
            // If the Twitter app handles this scheme, the game goes to the background and
            // OnApplicationPause sets the flag.
            Application.OpenURL("twitter://post?message=" + Uri.EscapeDataString(msg));
            yield return new WaitForSeconds(2.0f);
            // A pause within the two seconds means the app opened, so the web fallback is skipped.
            if (appPaused_twitter)
            {
                appPaused_twitter = false;
                yield break;
            }
            // No pause was seen, so the browser-based intent is opened with the message escaped
            // for a query string.
            Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(msg) + "&lang=en");
        }

        public void ShowLeaderboard()
        {
            // Before sign-in succeeds this does nothing and logs nothing.
            if (socialPlatformAuthenticated)
            {
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
            }
        }

        public void PostScore(int score)
        {
            if (socialPlatformAuthenticated)
            {
                Debug.Log("Posting score of " + score + " to leaderboard.");

                // Reporting is asynchronous; success or failure is only logged by
                // PostScoreCallback.
                Social.ReportScore(score, "LEADERBOARD_ID_PLACEHOLDER", PostScoreCallback);
            }
            else
            {
                Debug.Log("Error posting score, Leadboard not authenticated");
            }
        }

        public void PostScoreCallback(bool success)
        {
            if (success)
            {
                Debug.Log("Post score success");
            }
            else
            {
                Debug.Log("Failed to post score");
            }
        }
    }
}
