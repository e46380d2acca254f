/*
 * Sends server requests over HTTP with WWW and polls them once per frame. sendRequest and
 * sendUploadRequest wrap each call in a WebRequest. That object's URL encodes the function id,
 * game id, device id, parameters and target as pipe-separated pairs, and the call then joins a
 * queue. Update starts requests that have not begun and keeps unfinished ones. For finished
 * requests it reports the reply through the base class's QueueEvent, tagged with the message type.
 * Reading a request's state or reply restarts a failed download up to MAX_RETRIES times before the
 * failure is reported.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkHTTPInterface : NetworkInterface
{	
	public const byte STATUS_NONE		= 0;
	public const byte STATUS_INPROGRESS	= 1;
	public const byte STATUS_OK			= 2;
	public const int MAX_RETRIES		= 5;
	
	//class to hold http request
	class WebRequest
	{
		string m_requestString;
		int m_funcId;
		int m_gid;
		string m_did;
		string m_to;
		string[] m_params;
		int m_retries;
		
		WWW m_wwwObj;
		WWWForm m_wwwForm;
		
		private void SetWebRequest()
		{
			//compose request string
			if(Game.IS_RELEASED)
			{
				m_requestString = NetworkManager.s_serverUrl + "menueweb/menueweb.php?p=";	
			}
			else
			{
				m_requestString = NetworkManager.s_serverUrl + "menueweb.php?p=";
			}
			// Example: GetShopItems (10), gid 3, device "abc", params {"x"} and target "bob" give
			// "...menueweb.php?p=f|10|g|3|d|abc|p|x|p|bob"; values are appended as given.
			m_requestString += "f|" + m_funcId;
			m_requestString += "|g|" + m_gid;
			m_requestString += "|d|" + m_did;
			// With null params the only p entry is the target.
			if(m_params != null)
			{
				foreach(string s in m_params)
				{
					m_requestString += "|p|" + s;
				}
			}
			m_requestString += "|p|" + m_to;
			// A null WWW makes state report STATUS_NONE, which tells Update to call Start.
			m_wwwObj = null;
		}
		
		public WebRequest(NetworkInterface.MessageTypes p_msg, int p_gid, string p_to, string[] p_param)
		{
			m_funcId 				= (int)p_msg;
			m_gid					= p_gid;
			m_did					= SystemInfo.deviceUniqueIdentifier;
			m_to 					= p_to;
			m_wwwForm				= null;
			m_params 				= p_param;
			SetWebRequest();
		}
		
		/// <summary>
		/// Upload requests leave m_params null, so the URL carries only the target as p, and the
		/// form goes as the POST body.
		/// </summary>
		public WebRequest(NetworkInterface.MessageTypes p_msg, int p_gid, string p_to, WWWForm p_form)
		{
			m_funcId 				= (int)p_msg;
			m_gid					= p_gid;
			m_did					= SystemInfo.deviceUniqueIdentifier;
			m_to 					= p_to;
			m_wwwForm				= p_form;
			SetWebRequest();
		}
		
		public void Start()
		{
			if(m_wwwForm == null)
				m_wwwObj = new WWW(m_requestString);
			else
				m_wwwObj = new WWW(m_requestString, m_wwwForm);
		}
		
		public NetworkInterface.MessageTypes requestType
		{
			get
			{
				return (NetworkInterface.MessageTypes)m_funcId;
			}
		}
		
		public int state
		{
			get
			{
				if(m_wwwObj != null)
				{
					// m_retries is post-incremented, so this check passes while it is 0 through 4,
					// giving at most five restarts. After that a failed WWW stays in place, isDone
					// becomes true, and state reports STATUS_OK.
					if(m_wwwObj.error != null && m_retries++ < NetworkHTTPInterface.MAX_RETRIES)
					{
						if(m_wwwForm == null)
							m_wwwObj = new WWW(m_requestString);
						else
							m_wwwObj = new WWW(m_requestString, m_wwwForm);
					}
				}
				if(m_wwwObj == null)
					return NetworkHTTPInterface.STATUS_NONE;
				if(!m_wwwObj.isDone)
					return NetworkHTTPInterface.STATUS_INPROGRESS;
				return NetworkHTTPInterface.STATUS_OK;
			}
		}
		
		public string  reply
		{
			get
			{
				if(m_wwwObj != null)
				{
					if(m_wwwObj.error != null && m_retries++ < NetworkHTTPInterface.MAX_RETRIES)
					{
						if(m_wwwForm == null)
							m_wwwObj = new WWW(m_requestString);
						else
							m_wwwObj = new WWW(m_requestString, m_wwwForm);
					}
				}
				// Reading state here can itself trigger another retry. The empty string is
				// returned only before Start, because STATUS_NONE is the only value below
				// STATUS_INPROGRESS.
				if(state < NetworkHTTPInterface.STATUS_INPROGRESS)
					return "";
				// Returns null when the final attempt ended in an error, which is how consumers
				// can detect a failure.
				return (m_wwwObj.error == null ? m_wwwObj.text : null);
			}
		}
	};
	
	private static bool _isConnected;
	
	public static bool isConnectedToServer
	{
		get
		{
			// This checks only the device's internet reachability; no request is made to the
			// server.
			_isConnected = Application.internetReachability > NetworkReachability.NotReachable;
			return _isConnected;
		}
	}
	
	//Keep a queue of http requests
	//and only keep request unless it
	//has received a response or failed
	//MAX_RETRIES more times, then discard
	Queue<WebRequest> m_requests;
	 
	// Use this for initialization
	void Awake () 
	{
		// Must run before sendRequest or sendUploadRequest, which enqueue into this queue.
		m_requests = new Queue<WebRequest>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Unfinished requests are copied into a new queue because m_requests cannot be changed
		// while the foreach enumerates it.
		Queue<WebRequest> remainingRequests = new Queue<WebRequest>();
		foreach(WebRequest w in m_requests)
		{
			// Each read of state may restart a failed request, so one pass can both start and
			// retry a request.
			if(w.state == NetworkHTTPInterface.STATUS_NONE)
				w.Start();
			if(w.state != NetworkHTTPInterface.STATUS_OK)
			{
				remainingRequests.Enqueue(w);
			}
			else
			{
				// A null reply here means every retry failed.
				QueueEvent((int) w.requestType, this, w.reply);
			}
		}
		m_requests.Clear();
		m_requests = remainingRequests;
	}
	
	public override void sendRequest(NetworkInterface.MessageTypes p_msg, int p_gid, string p_to, string[] p_param)
	{
		WebRequest w = new WebRequest(p_msg, p_gid, p_to, p_param);
		m_requests.Enqueue(w);
	}
	
	public override void sendUploadRequest(NetworkInterface.MessageTypes p_msg, int p_gid, string p_to, WWWForm p_form)
	{
		WebRequest w = new WebRequest(p_msg, p_gid, p_to, p_form);
		m_requests.Enqueue(w);
	}
}
