// Stand-in for the game's services API server (bug reports, cloud states, server warnings, redeem codes, statistics, localization errors), bound to 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServicesApi
{
	// Each route takes a JSON POST and answers {success, message, data, error}. What it hands out comes from the data file
	// (cloudstates, serverwarning by serverCode, redeem by code); what it receives is kept here.
	public static class ServicesApiServer
	{
		public static readonly List<JObject> BugReports = new List<JObject>();
		public static readonly List<JObject> SubmittedStatistics = new List<JObject>();
		public static readonly List<JObject> LocalizationErrors = new List<JObject>();
		static HttpListener s_Listener;
		static JObject s_Data;

		// Gives the base URL to pass to the game as APIENDPOINT. The data file defaults to ServicesApi/services.json beside the program.
		public static string Start(int port, string dataFile = null)
		{
			s_Data = JObject.Parse(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "ServicesApi", "services.json")));
			string url = "http://127.0.0.1:" + port;
			s_Listener = new HttpListener();
			s_Listener.Prefixes.Add(url + "/");
			s_Listener.Start();
			new Thread(Serve) { IsBackground = true }.Start(s_Listener);
			return url;
		}

		public static void Stop()
		{
			s_Listener?.Close();
			s_Listener = null;
		}

		static void Serve(object listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = ((HttpListener)listener).GetContext(); }
				catch (Exception) { return; }
				int status = 200;
				JObject reply;
				try
				{
					string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					reply = Answer(context.Request.Url.AbsolutePath.TrimEnd('/'), JObject.Parse(body));
					if (reply == null) { status = 404; reply = Reply(false, "Not found", null); }
				}
				catch (Exception e) { status = 400; reply = Reply(false, e.Message, null); }
				byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				try { context.Response.OutputStream.Write(bytes, 0, bytes.Length); context.Response.Close(); }
				catch (Exception) { context.Response.Abort(); }
			}
		}

		static JObject Answer(string path, JObject request)
		{
			switch (path)
			{
				case "/api/v2/bug/report":
					string id = Guid.NewGuid().ToString("N");
					request["Id"] = id;
					lock (BugReports) BugReports.Add(request);
					return Reply(true, "Bug report received", new JObject { ["Id"] = id });
				case "/api/v2/cloudstates":
					return Reply(true, "OK", s_Data["cloudstates"]);
				case "/api/v2/serverwarning":
					return Reply(true, "OK", s_Data["serverwarning"]?[(string)request["serverCode"] ?? ""]);
				case "/api/v2/redeem":
					JToken stats = s_Data["redeem"]?[(string)request["id"] ?? ""];
					return stats == null ? Reply(false, "Unknown code", null) : Reply(true, "OK", stats);
				case "/api/v2/statistics/submit":
					lock (SubmittedStatistics) SubmittedStatistics.Add(request);
					return Reply(true, "OK", null);
				case "/api/localizationerror":
					lock (LocalizationErrors) LocalizationErrors.Add(request);
					return Reply(true, "OK", null);
			}
			return null;
		}

		static JObject Reply(bool success, string message, JToken data)
		{
			JObject reply = new JObject { ["success"] = success, ["message"] = message, ["data"] = data };
			if (!success) reply["error"] = new JObject { ["message"] = message, ["type"] = "Error" };
			return reply;
		}
	}
}
