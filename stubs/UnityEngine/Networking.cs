// Stand-in for the engine's UnityWebRequest: a real HTTP request on HttpClient, polled by the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		internal static readonly List<Task> s_Pending = new List<Task>();

		readonly string m_Url, m_Method;
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		internal byte[] m_Body, m_Data;
		Task m_Task;
		string m_Error;

		public UnityWebRequest(string url, string method)
		{
			m_Url = url;
			m_Method = method;
		}

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

		/// <summary>
		/// Returns nothing here, while Unity's SendWebRequest returns an async operation that a
		/// coroutine can yield on.
		/// </summary>
		public void SendWebRequest()
		{
			s_Pending.RemoveAll(t => t.IsCompleted);
			m_Task = Task.Run(Send);
			s_Pending.Add(m_Task);
		}

		async Task Send()
		{
			try
			{
				using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(m_Method), m_Url);
				if (m_Body != null) request.Content = new ByteArrayContent(m_Body);
				foreach (KeyValuePair<string, string> h in m_Headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token);
				m_Data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host: " + e.Message;
			}
		}

		public bool isDone { get { return m_Task != null && m_Task.IsCompleted; } }
		public string error { get { return isDone ? m_Error : null; } }

		public void Dispose() { m_Cancel.Cancel(); }
	}
}
