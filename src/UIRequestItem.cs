/*
 * One entry in a request list. InitItem stores the request id and username, and the accept and
 * cancel buttons raise events carrying that id, so a listener can act on it and call Remove to
 * destroy the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRequestItem : MonoBehaviour
{
	public enum RequestTypes
	{
		PLAY = 0,
		FRIENDSHIP = 1,
	}

	public Image playIcon;
	public Image friendIcon;
	public Text label;

	private string requestID;
	public string RequestID
	{
		get { return requestID; }
	}

	public delegate void OnRequestAcceptedDelegate(string playerID);
	public event OnRequestAcceptedDelegate OnRequestAccepted;

	public delegate void OnRequestRejectedDelegate(string playerID);
	public event OnRequestRejectedDelegate OnRequestRejected;

	public void InitItem(string id, string username, RequestTypes type)
	{
		requestID = id;
		if (label != null && username != null)
		{
			label.text = username;
		}

		// Both icons are hidden whatever request type is passed in.
		playIcon.gameObject.SetActive(false);
		friendIcon.gameObject.SetActive(false);
	}

	public void Remove()
	{
		Destroy(gameObject);
	}

	public void OnAcceptButtonClicked()
	{
		if (OnRequestAccepted != null)
		{
			OnRequestAccepted.Invoke(requestID);
		}
	}

	public void OnCancelButtonClicked()
	{
		if (OnRequestRejected != null)
		{
			OnRequestRejected.Invoke(requestID);
		}
	}
}
