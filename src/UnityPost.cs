/*
 * Sends a checksummed form POST through a short-lived GameObject: RSPostServer.Post adds an
 * RSPostObject and fills url, form and callbacks, then its Start coroutine sends the request,
 * reports through a callback and destroys the GameObject. The fields must be set right after
 * AddComponent, since Start only runs on a later frame.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using SimpleJSON;

public class RSPostServer
{
    public static string secret = "YOUR_CHECKSUM_SECRET";
	/// <summary>
	/// Gates the verbose request and response logs; defaults to whether this is a debug build.
	/// </summary>
	public static bool debug = UnityEngine.Debug.isDebugBuild;

	public static void Post(string url, WWWFormWithChecksum form)
	{
        string[] ss = url.Split ('/'); 
		// The last URL segment names the GameObject, e.g. .../api/login gives "Post login"; a
		// trailing slash leaves it empty.
		string tmp = ss [ss.Length - 1];
		RSPostObject post = new UnityEngine.GameObject ("Post " + tmp).AddComponent<RSPostObject> ();
        post.url = url;
		post.form = form;
	}

	public static void Post(string url, WWWFormWithChecksum form, Action<SimpleJSON.JSONNode, UnityWebRequest, WWWFormWithChecksum> SuccessAction, Action<UnityWebRequest, WWWFormWithChecksum> FailAction = null)
	{
		string[] ss = url.Split ('/'); 
		string tmp = ss [ss.Length - 1];
		RSPostObject post = new UnityEngine.GameObject ("Post " + tmp).AddComponent<RSPostObject> ();
        post.url = url;
		post.form = form;
		post.SuccessAction = SuccessAction;
		post.FailAction = FailAction;
	}
}

public class RSPostObject : UnityEngine.MonoBehaviour
{
    public enum State {
        idle,
        posting,
        failed
    }

    public State state;
    public string url;
    public WWWFormWithChecksum form;
    public Action<SimpleJSON.JSONNode, UnityWebRequest, WWWFormWithChecksum> SuccessAction;
    public Action<UnityWebRequest, WWWFormWithChecksum> FailAction;

	public RSPostObject(string url, WWWFormWithChecksum form)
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
		
		if(RSPostServer.debug)
		{
			UnityEngine.Debug.Log ("<color=#000055>RSPOSTServer->Post: " + url + "</color>\n\n");
		}

		using (UnityWebRequest www = UnityWebRequest.Post (url, form.wwwForm)) {
			// The body still comes from the WWWForm but is declared JSON; RSchksum is the MD5 of
			// urlParams followed by RSPostServer.secret.
			www.SetRequestHeader ("Content-Type", "application/json");
			www.SetRequestHeader ("RSchksum", MD5Tool.md5 (form.urlParams + RSPostServer.secret));
			yield return www.SendWebRequest ();

			// Network and HTTP errors go to FailAction, which may be null; otherwise the trimmed
			// body is parsed as JSON for SuccessAction.
			if (www.isNetworkError || www.isHttpError) {
				UnityEngine.Debug.Log ("<color=#770000>RSPOSTServer->Post: " + url + "</color>" + form.GetDebugURL() +  "\nFailed with error:" + www.error);
				if(FailAction != null) FailAction (www, form);
			} else {
				
				if(RSPostServer.debug)
                {
                    UnityEngine.Debug.Log ("<color=#005500>RSPOSTServer->Result from " + www.url + form.GetDebugURL() + "</color>: \n\n" + www.downloadHandler.text.Trim () + "\n");
                }

				JSONNode result = JSON.Parse(www.downloadHandler.text.Trim ());
				
				if(SuccessAction != null) SuccessAction (result, www, form);
			}
			www.Dispose ();


			// Destroying the host GameObject ends this component, so each RSPostObject serves one
			// request.
			Destroy (this.gameObject);
		}
	}
}
