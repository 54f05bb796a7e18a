/*
 * Same short-lived GameObject pattern as RSPostServer, but it posts a plain WWWForm with no
 * checksum or extra headers, and the callbacks receive that WWWForm. RSPostServerNoChksum.Post
 * adds an RSPostObjectNoChksum and sets url, form and callbacks before Start begins the coroutine,
 * and the object destroys its GameObject after one response.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using SimpleJSON;

public class RSPostServerNoChksum
{
    public static string secret = "YOUR_CHECKSUM_SECRET";
	public static bool debug = false;

	public static void Post(string url, UnityEngine.WWWForm form)
	{
		// Every instance is named just "Post", unlike the checksummed variant.
		RSPostObjectNoChksum post = new UnityEngine.GameObject ("Post").AddComponent<RSPostObjectNoChksum> ();
        post.url = url;
		post.form = form;
	}

	public static void Post(string url, UnityEngine.WWWForm form, Action<SimpleJSON.JSONNode, UnityWebRequest, UnityEngine.WWWForm> SuccessAction, Action<UnityWebRequest, UnityEngine.WWWForm> FailAction = null)
	{
		RSPostObjectNoChksum post = new UnityEngine.GameObject ("Post").AddComponent<RSPostObjectNoChksum> ();
        post.url = url;
		post.form = form;
		post.SuccessAction = SuccessAction;
		post.FailAction = FailAction;
	}
}

public class RSPostObjectNoChksum : UnityEngine.MonoBehaviour
{
    public enum State {
        idle,
        posting,
        failed
    }

    public State state;
    public string url;
    public UnityEngine.WWWForm form;
    public Action<SimpleJSON.JSONNode, UnityWebRequest, UnityEngine.WWWForm> SuccessAction;
    public Action<UnityWebRequest, UnityEngine.WWWForm> FailAction;

	public RSPostObjectNoChksum(string url, UnityEngine.WWWForm form)
	{
		UnityEngine.Debug.Log ("RSPostObject:" + url);
        this.url = url;
		this.form = form;
	}
	
	void Start ()
	{
		StartCoroutine (PostCR ());
	}

	IEnumerator PostCR() {
		
		// Logging here follows RSPostServer.debug, not the debug field of RSPostServerNoChksum.
		if(RSPostServer.debug)
		{
			UnityEngine.Debug.Log ("<color=#000055>RSPOSTServer->Post: " + url + "</color>\n\n");
		}

		// UnityWebRequest.Post encodes the WWWForm with its own content type; no headers are
		// added.
		using (UnityWebRequest www = UnityWebRequest.Post (url, form)) 
		{
			yield return www.SendWebRequest ();

			// Errors reach FailAction if it is set; success parses the trimmed body as JSON for
			// SuccessAction.
			if (www.isNetworkError || www.isHttpError) {
				UnityEngine.Debug.Log ("<color=#770000>RSPOSTServer->Post: " + url + "</color>\nFailed with error:" + www.error);
				if(FailAction != null) FailAction (www, form);
			} else {
				
				if(RSPostServer.debug)
                {
                    UnityEngine.Debug.Log ("<color=#005500>RSPOSTServer->Result from " + www.url + "</color>: \n\n" + www.downloadHandler.text.Trim () + "\n");
                }

				JSONNode result = JSON.Parse(www.downloadHandler.text.Trim ());
				
				if(SuccessAction != null) SuccessAction (result, www, form);
			}
			www.Dispose ();


			// Runs after either branch, so the GameObject is removed whether the request failed or
			// succeeded.
			Destroy (this.gameObject);
		}
	}
}
