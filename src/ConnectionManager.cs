/*
 * Posts forms to the score server in a coroutine and passes the response text and error to a
 * callback. Both are empty strings rather than null. instance points to the manager that woke
 * last.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ConnectionManager : MonoBehaviour
{
	public static ConnectionManager instance;

	// Address of the score server, set by the scene.
	public string serverUrl = "http://localhost:8095/";

	void Awake()
	{
		instance = this;
	}

	public string GetUrl(string page)
	{
		// Trailing slashes are trimmed first, so "a/" plus "b" gives "a/b", not "a//b".
		return serverUrl.TrimEnd('/') + "/" + page;
	}

	public void CallWebservice(string url, WWWForm form, Action<string, string> callback)
	{
		StartCoroutine(Post(url, form, callback));
	}

	IEnumerator Post(string url, WWWForm form, Action<string, string> callback)
	{
		UnityWebRequest www = UnityWebRequest.Post(url, form);
		yield return www.SendWebRequest();

		// The error is empty on success.
		string error = string.IsNullOrEmpty(www.error) ? string.Empty : www.error;
		string text = www.downloadHandler != null ? www.downloadHandler.text : string.Empty;
		www.Dispose();

		if(callback != null) callback(text, error);
	}
}
