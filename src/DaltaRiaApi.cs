/*
 * Sends the game's web-service requests (server warning text, bug reports, redeem codes, player
 * statistics, cloud states and localization errors). Each one builds a dictionary body and sets up
 * an FTKWebRequest with an endpoint under m_RootEndpoint, an exception handler, a timeout and
 * usually a callback, then calls Send. Replies arrive as WWW objects at private callbacks, which
 * deserialize the JSON and pass the result to the caller's Action. Each request kind keeps that
 * Action in a single field. Call SetTimeout and SetExceptionHandler before the requests they
 * should affect, because each request takes the current values when it is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IO;
using ZENNERIA;
using ZENNERIA.Response;
using VELRALIA;

/// <summary>
/// Static class for making DaltaRia API requests.
/// </summary>
public class DaltaRiaApi {
	
	// Instance vars
	/// <summary>
	/// Gets root endpoint.
	/// The static API root URI. We will default to the standard endpoint if there's no value in the <code>APIENDPOINT</code> command-line argument
	/// </summary>
	private string m_RootEndpoint {
		// Reads the APIENDPOINT argument on every access, so a supplied value overrides the
		// built-in default for each request built afterwards.
		get {
			var defaultEndpoint = "https://services.example";
			return IO.PCEnvironment.Arguments.InputFile.Get("APIENDPOINT") != null ? IO.PCEnvironment.Arguments.InputFile.Get("APIENDPOINT") : defaultEndpoint;
		}
	}
	/// <summary>
	/// Newtonsoft JsonSerializerSettings object.
	/// Used to configure the JSON serializer during deserialization.
	/// </summary>
	private JsonSerializerSettings m_JsonSettings = new JsonSerializerSettings {
		NullValueHandling = NullValueHandling.Ignore,
		MissingMemberHandling = MissingMemberHandling.Ignore
	};

	// Default values
	/// <summary>
	/// Gets or sets the default timeout
	/// Variable that controls the default length (in seconds) before an API request times-out.
	/// </summary>
	/// <value>The timeout.</value>
	private float m_Timeout = 20f;


	/// <summary>
	/// Null until SetExceptionHandler is called. GetRedeemables, SubmitStatsCollection and
	/// GetCloudStates then fall back to their own logging handlers, while the warning and
	/// bug-report requests receive the null as is.
	/// </summary>
	private Action<Exception> m_ExceptionHandler;
	/// <summary>
	/// Zero or negative values throw and keep the current timeout, which is 20 seconds unless
	/// changed. GetCloudStates does not use this value.
	/// </summary>
	public void SetTimeout(float _seconds) {
		if (_seconds <= 0)
			throw new Exception ("The timeout must be greater than 0");
		m_Timeout = _seconds;
	}

	public void SetExceptionHandler(Action<Exception> _handler) {
		m_ExceptionHandler = _handler;
	}


	//Action returning generic string from the server (the latest)
	private Action<string> m_GetServerWarningMessage_Callback;
	/// <summary>
	/// Holds the ToString text of the region code, which is sent as serverCode.
	/// </summary>
	private string m_RegionCode;

	/// <summary>
	/// A second call made before the first reply arrives replaces the stored callback, so both
	/// replies go to the newer one.
	/// </summary>
	public void GetServerWarningMessage(CloudRegionCode _regionCode, Action<string> _callback) {
		m_GetServerWarningMessage_Callback = _callback;
		m_RegionCode = _regionCode.ToString();

		var body = new Dictionary<string, object> ();
		body.Add ("serverCode", m_RegionCode);

		// Unlike the other requests, this one is added as a component to the SerializeGO
		// instance's GameObject instead of coming from FTKWebRequest.Create.
		var req = SerializeGO.Instance.gameObject.AddComponent<FTKWebRequest> ();
		req.SetEndpoint(string.Format("{0}/api/v2/serverwarning", m_RootEndpoint));
		req.SetCallback(GetServerWarningMessage_callback);
		req.SetExceptionHandler(m_ExceptionHandler);
		req.SetBody(body);
		req.SetTimeout(m_Timeout);
		req.Send();
	}
	/// <summary>
	/// The caller's callback runs only when the reply parses and has success set; otherwise nothing
	/// is delivered. When data is present it passes the entry keyed by the current language code,
	/// or the "en" entry if that key is absent. When data is null it passes null.
	/// </summary>
	private void GetServerWarningMessage_callback(WWW _www) {
		var output = new DaltaRiaApiServerWarningResponse();
		output = JsonConvert.DeserializeObject<DaltaRiaApiServerWarningResponse>(_www.text);
		if (output != null && output.success) {
			var localeCode = FTKHub.Instance.m_Language.ToString();
			// Drops one leading underscore, so a language whose name is "_xx" looks up the key
			// "xx".
			localeCode = !localeCode.StartsWith("_") ? localeCode : localeCode.Substring (1);

			if(output.data != null)
                        {

                if (output.data.ContainsKey(localeCode))
                {
                    m_GetServerWarningMessage_Callback(output.data[localeCode]);
                }
                else
                {
                    m_GetServerWarningMessage_Callback(output.data["en"]);
                }
            }
			else
            {
				m_GetServerWarningMessage_Callback(null);
            }

		}
	}


	private Action<DaltaRiaApiBugReportResponse> m_SubmitBugReport_Callback;

	public void SubmitBugReport(FTKBugReport _bugReport, Action<DaltaRiaApiBugReportResponse> _callback){

		// ConvertFiles runs before the body is assembled, so m_Files is read after the conversion
		// has taken place.
		m_SubmitBugReport_Callback = _callback;
		_bugReport.ConvertFiles();///Convert text file and jpg to binary strings for sending over http

		var languageCode = _bugReport.m_Language.ToString();
		// Uses the same leading-underscore trim as the server warning lookup.
		languageCode = !languageCode.StartsWith("_") ? languageCode : languageCode.Substring (1);



        var body = new Dictionary<string, object> ();
		body.Add ("Email", _bugReport.m_Email);
		body.Add ("GameMode", _bugReport.m_GameMode.ToString());
		body.Add ("GameDefinition", _bugReport.m_GameDefinition);
		body.Add ("Version", _bugReport.m_Version);
		body.Add ("Description", _bugReport.m_Description);
		body.Add ("UserName", _bugReport.m_UserName);
		body.Add ("UserId", _bugReport.m_UserId);
		body.Add ("OperatingSystem", _bugReport.m_OperatingSystem);
		body.Add ("Processor", _bugReport.m_ProcessorType);
		body.Add ("GraphicsDevice", _bugReport.m_GrapicsDeviceName);
		body.Add ("Language", languageCode);
		body.Add ("Files", _bugReport.m_Files);
		body.Add ("AdditionalData", _bugReport.m_AdditionalData);
		body.Add ("IsHost", _bugReport.m_IsHost);
		body.Add ("TutorialActive", _bugReport.m_TutorialActive);
		body.Add ("SessionTime", _bugReport.m_SessionTime);
		body.Add ("MultiplayerSessionId", _bugReport.m_MultiplayerSessionId);
		body.Add ("TotalMemory", _bugReport.m_TotalMemory);
		body.Add ("GroupReportId", _bugReport.m_GroupReportId);
		body.Add ("IsSecondaryGroupReport", _bugReport.m_IsSecondaryGroupReport);
		body.Add ("Platform", _bugReport.m_Platform);

		UnityEngine.Debug.Log ("[DaltaRiaApi.SubmitBugReport] Report follows");
		// Serialized only for the log line; the request itself receives the dictionary.
		var req = JsonConvert.SerializeObject(body);
		UnityEngine.Debug.Log (req);

		var www = FTKWebRequest.Create ();
		www.SetEndpoint (string.Format ("{0}/api/v2/bug/report", m_RootEndpoint));
		www.SetCallback (SubmitBugReport_Callback);
		www.SetExceptionHandler(m_ExceptionHandler);
		www.SetBody (body);
		www.SetTimeout (m_Timeout);
		www.Send ();
	}

	/// <summary>
	/// m_JsonSettings makes nulls and unknown fields in the reply be ignored. A null callback is
	/// skipped rather than called.
	/// </summary>
	private void SubmitBugReport_Callback(WWW _www) {
		DaltaRiaApiBugReportResponse output = new DaltaRiaApiBugReportResponse();
		output = JsonConvert.DeserializeObject<DaltaRiaApiBugReportResponse>(_www.text, m_JsonSettings);
		if (m_SubmitBugReport_Callback != null)
			m_SubmitBugReport_Callback(output);
	}

	private Action<Redeemable> _redeemableCallback;
	private void _getRedeemableCallback(WWW _www) {
		Redeemable output = new Redeemable();
		output = JsonConvert.DeserializeObject<Redeemable>(_www.text, m_JsonSettings);

		if (_redeemableCallback != null) {
			_redeemableCallback(output);
		}
	}
	//if user is logged in includes user id in request header
	public void GetRedeemables (string pCode, Action<Redeemable> pCallback) {
		// The callback is kept in a field, so overlapping calls deliver every reply to the latest
		// callback.
		_redeemableCallback = pCallback;
		try {
			var www = FTKWebRequest.Create ();
			www.SetEndpoint (string.Format ("{0}/api/v2/redeem", m_RootEndpoint));
			var body = new Dictionary<string, object> ();
			body.Add ("id", pCode);
			// When no shared handler is set, a fallback handler only logs the exception.
			www.SetExceptionHandler(m_ExceptionHandler ?? ( pEx => {
				Debug.Log("[DaltaRiaApi.GetRedeemables] Exception: " + pEx.Message);
				Debug.LogError(pEx);
			}));
			www.SetBody (body);
			www.SetTimeout (m_Timeout);
			// This inline lambda repeats the deserialize-and-forward steps of
			// _getRedeemableCallback.
			www.SetCallback (_www => {
				Redeemable output = new Redeemable();
				output = JsonConvert.DeserializeObject<Redeemable>(_www.text, m_JsonSettings);
				if (_redeemableCallback != null) {
					_redeemableCallback(output);
				}
			});
			www.Send ();
		} catch (Exception e) {
			Debug.LogError ("[DaltaRiaApi.GetDelivery] There was a fatal error attempting to get delivery: " + e.Message);
			Debug.LogError (e);
		}
	}
	/// <summary>
	/// No callback is set for this request, and nothing is sent when pPlayerStatistics is null or
	/// empty.
	/// </summary>
	public void SubmitStatsCollection (string pUserId, string pPlatform, List<sPlayerStatistic> pPlayerStatistics) {
		var www = FTKWebRequest.Create ();
		var body = new Dictionary<string, object> ();
		if (pPlayerStatistics != null && pPlayerStatistics.Count > 0) {
			body["UserId"] = pUserId;
			body["Platform"] = pPlatform;
			body["Records"] = pPlayerStatistics;
			www.SetEndpoint (string.Format ("{0}/api/v2/statistics/submit", m_RootEndpoint));
			www.SetExceptionHandler(m_ExceptionHandler ?? ( pEx => {
				Debug.Log("[DaltaRiaApi.SubmitStatsCollection] Exception: " + pEx.Message);
				Debug.LogError(pEx);
			}));
			www.SetBody (body);
			www.SetTimeout (m_Timeout);
			www.Send ();
		}
	}
	private Action<ApiCloudStateResponse> m_CloudStateCallback;
	/// <summary>
	/// On failure the caller still gets a response with success false and an empty data list. The
	/// fallback exception handler builds it when no shared handler is set, and the callback builds
	/// it for a WWW error.
	/// </summary>
	public void GetCloudStates(Action<ApiCloudStateResponse> pCallback)
	{
		m_CloudStateCallback = pCallback;
		var www = FTKWebRequest.Create();
		www.SetEndpoint (string.Format ("{0}/api/v2/cloudstates", m_RootEndpoint));
		www.SetBody (new Dictionary<string, object>());
		www.SetExceptionHandler(m_ExceptionHandler ?? ( pEx => {
			Debug.Log("[DaltaRiaApi.GetCloudStates] Exception: " + pEx.Message);
			Debug.LogError(pEx);

			if(m_CloudStateCallback != null)
			{
				var response = new ApiCloudStateResponse();
				response.success = false;
				response.message = "Sorry there was a problem getting Cloud State data";
				response.data = new List<ApiCloudState>();
				m_CloudStateCallback(response);
			}
		}));
		www.SetCallback(GetCloudStates_callback);
		// Uses a fixed 10-second timeout, independent of SetTimeout.
		www.SetTimeout(10f);
		www.Send();
	}
	private void GetCloudStates_callback(WWW pWWW) {
		var response = new ApiCloudStateResponse();
		// Any non-empty error text takes priority and the body is not parsed; an empty error
		// string counts as no error.
		if(pWWW.error != null && pWWW.error.Length > 0)
		{
			response = new ApiCloudStateResponse();
			response.success = false;
			response.message = pWWW.error;
			response.data = new List<ApiCloudState>();
		}
		else
		{
			// JsonConvert returns null for an empty body, in which case the callback receives
			// null.
			response = JsonConvert.DeserializeObject<ApiCloudStateResponse>(pWWW.text, m_JsonSettings);
		}

		if(m_CloudStateCallback != null)
		{
			m_CloudStateCallback(response);
		}
	}

	/// <summary>
	/// Sends the table name, the text value and the current version. Its exception handler only
	/// logs the message and never uses m_ExceptionHandler.
	/// </summary>
	public void SubmitLocalizationError(string _locTable, string _value)
	{
		var www = FTKWebRequest.Create();
		var body = new Dictionary<string, object>();
		body.Add("LocTable", _locTable);
		body.Add("Value", _value);
        body.Add("Version", FTKVersion.Instance.GetVersion());

        www.SetEndpoint(string.Format("{0}/api/localizationerror", m_RootEndpoint));
		www.SetExceptionHandler(ex => Debug.Log("[DaltaRiaApi.SubmitLocalizationError] Exception: " + ex.Message));
		www.SetBody(body);
		www.SetTimeout(m_Timeout);
		www.SetCallback(SubmitLocalizationError_callback);
		www.Send();
	}

	/// <summary>
	/// Only logs the server's reply; nothing is reported back to the caller.
	/// </summary>
	private void SubmitLocalizationError_callback(WWW pWww)
	{
		Debug.Log("[DaltaRiaApi.SubmitLocalizationError_callback]: "); 
		Debug.Log(pWww.text);
	}
}

/// <summary>
/// One entry in ApiCloudStateResponse.data; Json.NET fills these public fields by matching JSON
/// property names.
/// </summary>
public class ApiCloudState
{
	public string StateId;
	public int State;
	public string Category;
}
