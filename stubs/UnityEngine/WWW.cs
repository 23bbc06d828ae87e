// Stand-in for the engine's WWW: a request made through UnityWebRequest, waited on by yielding it in a coroutine.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest m_Request;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Request = new UnityWebRequest(url, postData == null ? "GET" : "POST");
			m_Request.m_Body = postData;
			foreach (KeyValuePair<string, string> h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
			m_Request.SendWebRequest();
		}

		public bool isDone { get { return m_Request.isDone; } }
		public string error { get { return m_Request.error; } }
		/// <summary>
		/// Always decoded as UTF-8; Unity's WWW uses the charset named in the response headers.
		/// </summary>
		public string text { get { return isDone && m_Request.m_Data != null ? Encoding.UTF8.GetString(m_Request.m_Data) : ""; } }
		public override bool keepWaiting { get { return !isDone; } }

		public void Dispose() { m_Request.Dispose(); }
	}
}
