/*
 * Sends HTTP requests to a game server through Unity's WWW class and hands the results back
 * through events. Each public method builds a WWW request and passes it to a coroutine. The
 * coroutine yields until the download finishes, checks error and logs the outcome; GotPlayer and
 * Authenticated then carry text to subscribers. Awake keeps a single instance in Instance, and
 * DontDestroyOnLoad lets that instance survive scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Elrorio
{
    public class API : MonoBehaviour
    {
        private const string SERVER_LOC = "https://localhost:3000/";
        private const string URL_PLAYERS = "players/";
        private const string ECHO = "echo/";
        private const string AUTH_FACEBOOK = "auth/facebook/token";
        /// <summary>
        /// Assigned by the first Awake to run; later copies destroy themselves, so this keeps
        /// pointing at the first.
        /// </summary>
        public static API Instance { get; private set; }
        /// <summary>
        /// Subscribers receive the response body as text, or for Authenticated possibly the error
        /// text.
        /// </summary>
        public delegate void CallbackEventHandler(string result);
        /// <summary>
        /// Raised only when a player request succeeds; failures are just logged.
        /// </summary>
        public event CallbackEventHandler GotPlayer;
        public event CallbackEventHandler Other;
        public event CallbackEventHandler Authenticated;

        private void Awake()
        {
            // Destroying the whole GameObject means a duplicate placed in a later scene never
            // replaces the persistent first one.
            if (API.Instance != null && API.Instance != this)
            {
                GameObject.Destroy(gameObject);
                Debug.Log("Destroy API instances");
                return;
            }
            API.Instance = this;
            GameObject.DontDestroyOnLoad(this);
        }

        public void GetPlayer(int playerId)
        {
            // The player id is appended as the last path segment after players/, so id 42 requests
            // that player's resource named 42.
            WWW www = new WWW(SERVER_LOC + URL_PLAYERS + playerId.ToString());
            // Constructing WWW already starts the request; the coroutine only waits for it.
            StartCoroutine(ServerGetPlayer(www));
        }

        private IEnumerator ServerGetPlayer(WWW www)
        {
            // Yielding a WWW suspends the coroutine until the download completes; a null error
            // then means success.
            yield return www;
            if (www.error == null)
            {
                Debug.Log("WWW Ok!: " + www.text);
                // An event with no subscribers is null, and invoking it would throw, hence the
                // check.
                if (GotPlayer != null)
                {
                    GotPlayer(www.text);
                }
            }
            else
            {
                Debug.Log("WWW Error: " + www.error);
            }
        }

        public void EchoPost()
        {
            WWWForm form = new WWWForm();
            // Passing a form makes WWW send a POST carrying this one fixed field.
            form.AddField("testField", "testValue");
            WWW www = new WWW(SERVER_LOC + ECHO, form);
            StartCoroutine(ServerEchoPost(www));
        }

        private IEnumerator ServerEchoPost(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                Debug.Log("Echo OK: " + www.text);
            }
            else
            {
                Debug.Log("Echo Error: " + www.error);
            }
        }

        public void AuthenticateTest(string accessToken, string serverIPAddress)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            Hashtable postHash = new Hashtable();
            postHash["access_token"] = accessToken;

            // The hashtable is encoded as a JSON object whose only key is access_token, then sent
            // as UTF-8 bytes.
            byte[] toSendData = Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(postHash));

            // The path is concatenated directly, so serverIPAddress must end with a slash; this
            // request uses that argument instead of the fixed server constant.
            WWW www = new WWW(serverIPAddress + AUTH_FACEBOOK, toSendData, headers);

            StartCoroutine(ServerAuthenticateTest(www));
        }

        private IEnumerator ServerAuthenticateTest(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                Debug.Log("AuthenticateTest OK: " + www.text);
                // Raised on both success and error, so subscribers get either the response body or
                // the error text and must tell them apart; with no subscriber it is only logged.
                if (Authenticated != null)
                {
                    Authenticated(www.text);
                }
            }
            else
            {
                // Error text follows the same log-then-event path as the success branch.
                Debug.Log("AuthenticateTest Error: " + www.error);
                if (Authenticated != null)
                {
                    Authenticated(www.error);
                }
            }
        }
    }
}
