using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// A helper for creating and sending web requests. This is useful as web requests in Unity must be made from 
/// a monobehavior that is in the scene, however GameObjects can be dynamically generated and then destroyed
/// once the request has fired. This class is currently basic but can be expanded as needed, but currently uses
/// form post methods and POST only.
/// </summary>
public class FTKWebRequest : MonoBehaviour
{
    /// <summary>
    /// Carries a numeric code: 100 timeout, 101 server error, 102 bad timeout, 103 missing body,
    /// 104 serialize or Unity failure.
    /// </summary>
    public class FTKWebRequestException : Exception
    {
        public int m_Code;
        public string m_Endpoint;

        public FTKWebRequestException()
        {

        }
        public FTKWebRequestException(int _code, string _message)
            : base(_message)
        {
            this.m_Code = _code;
        }

        public FTKWebRequestException(int _code, string _message, Exception _innerException)
          : base(_message, _innerException)
        {
            this.m_Code = _code;
        }

        //For Serialization, not needed
        protected FTKWebRequestException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Default timeout in seconds when SetTimeout is never called.
    /// </summary>
    private float m_Timeout = 6f;
    private string m_EndPoint;
    private Dictionary<string, object> m_Body;
    private Action<WWW> m_Callback;
    private Action<Exception> m_ExceptionHandler;
    private WWW p_www;
    private IEnumerator p_coroutine;
    private float p_ExecutionTime = 0;

    /// <summary>
    /// Set the endpoint of the web request.
    /// </summary>
    /// <param name="_endpoint">The endpoint to set</param>
    public void SetEndpoint(string _endpoint)
    {
        this.m_EndPoint = _endpoint;
    }

    /// <summary>
    /// Set the POST body of the web request.
    /// </summary>
    /// <param name="_body"></param>
    public void SetBody(Dictionary<string, object> _body)
    {
        this.m_Body = _body;
    }

    /// <summary>
    /// Set the callback that should be fired when a successful response is returned from the server (e.g. status 200)
    /// </summary>
    /// <param name="_callback"></param>
    public void SetCallback(Action<WWW> _callback)
    {
        this.m_Callback = _callback;
    }

    /// <summary>
    /// Set the callback that will be fired when the web request fails,
    /// e.g. when its execution time exceeds the timeout.
    /// </summary>
    /// <param name="_handler"></param>
    public void SetExceptionHandler(Action<Exception> _handler)
    {
        this.m_ExceptionHandler = _handler;
    }

    /// <summary>
    /// Sets the timeout for the WebRequest.
    /// The timeout is measured by time between execution.
    /// </summary>
    /// <param name="_timeOut">The time out in seconds.</param>
    public void SetTimeout(float _timeOut)
    {
        // Reporting the error does not stop execution here when a handler is set, so a
        // non-positive value is still stored.
        if (_timeOut <= 0)
        {
            this.ThrowException(new FTKWebRequestException(102, "The timeout must be greater than 0"));
        }
        this.m_Timeout = _timeOut;
    }

    /// <summary>
    /// Gets the web request execution time.
    /// </summary>
    /// <returns></returns>
    public float GetExecutionTime()
    {
        return this.p_ExecutionTime;
    }

    /// <summary>
    /// Initiate the post to the server.
    /// </summary>
    public void Send()
    {
        // When a handler is set, execution continues past this report and the null check below
        // skips serialization.
        if (this.m_Body == null)
        {
            this.ThrowException(new FTKWebRequestException(103, "Only POST is currently supported, as such the body cannot be null"));
        }

        try
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            // Placeholder body of one byte, only used when no body was set.
            byte[] data = new byte[1] ;

            if (this.m_Body != null)
            {
                string json = JsonConvert.SerializeObject(this.m_Body);
                data = Encoding.UTF8.GetBytes(json.ToCharArray());
            }

            this.p_coroutine = this.Send_Coroutine(this.m_EndPoint, data, headers);
            StartCoroutine(this.p_coroutine);
        }
        catch (JsonReaderException _e)
        {
            FTKWebRequestException re = new FTKWebRequestException(104, "An error was encountered: " + _e.Message, _e);
            re.m_Endpoint = this.m_EndPoint;
            this.CleanUp();
            this.ThrowException(re);
        }
        catch (UnityException _e)
        {
            FTKWebRequestException re = new FTKWebRequestException(104, "An error was encountered: " + _e.Message, _e);
            re.m_Endpoint = this.m_EndPoint;
            this.CleanUp();
            this.ThrowException(re);
        }
    }

    /// <summary>
    /// Times out by summing frame deltas, so the timeout follows scaled game time and only counts
    /// while the coroutine is alive.
    /// </summary>
    private void Update()
    {
        if (this.p_coroutine != null)
        {
            this.p_ExecutionTime += Time.deltaTime;
            // CleanUp destroys this component, so this check runs at most once per request.
            if (this.p_ExecutionTime >= this.m_Timeout && this.p_www.isDone == false)
            {
                FTKWebRequestException re = new FTKWebRequestException(100, "The request timed out");
                re.m_Endpoint = this.m_EndPoint;
                this.CleanUp();
                this.ThrowException(re);
            }
        }
    }

    private IEnumerator Send_Coroutine(string _endpoint, byte[] _postData, Dictionary<string, string> _headers)
    {
        // Reset here so the timer starts when the request begins, not when the component was
        // added.
        this.p_ExecutionTime = 0;

        this.p_www = new WWW(_endpoint, _postData, _headers);
        yield return p_www;

        // WWW reports failures as a non-empty error string rather than an exception.
        if (p_www.error != null && p_www.error != string.Empty)
        {
            FTKWebRequestException re = new FTKWebRequestException(101, "An error was returned: " + p_www.error);
            re.m_Endpoint = this.m_EndPoint;
            this.CleanUp();
            this.ThrowException(re);
        }
        else
        {
            if (m_Callback != null)
                m_Callback(p_www);
        }
        // Runs after the callback or error handling; the component destroys itself either way.
        this.CleanUp();
    }

    private void CleanUp()
    {
        if (this.p_coroutine != null)
        {
            this.StopCoroutine(this.p_coroutine);
            this.p_coroutine = null;
        }
        if (this.p_www != null)
        {
            this.p_www.Dispose();
            this.p_www = null;
        }

        // Destroy is deferred and only valid in play mode; the editor needs DestroyImmediate.
        if (Application.isPlaying)
        {
            Destroy(this);
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// Attaches to a persistent scene object so the coroutine has a host that outlives the caller.
    /// </summary>
    public static FTKWebRequest Create()
    {
        GameObject gameObject = SerializeGO.Instance.gameObject;
        return gameObject.AddComponent<FTKWebRequest>();
    }

    /// <summary>
    /// Without a handler the exception is thrown to the caller, which from inside Update or the
    /// coroutine ends that frame's work.
    /// </summary>
    private void ThrowException(FTKWebRequestException _wrx)
    {
        if (this.m_ExceptionHandler != null)
        {
            this.m_ExceptionHandler(_wrx);
        }
        else
        {
            Debug.Log("[FTKWebRequest.ThrowException] Exception was thrown, but no exception handler was in place: " + _wrx.Message + ", m_ExecutionTime: " + this.p_ExecutionTime);
            throw _wrx;
        }
    }
}
