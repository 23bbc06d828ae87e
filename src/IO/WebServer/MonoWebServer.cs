/*
 * Serves HTTP on localhost from a static HttpListener. Paths under "api/" go to Services.Call and
 * are answered as JSON, and every other path is mapped to a file below the "webserver" folder in
 * StreamingAssets. Start opens the listener and queues the first asynchronous accept.
 * ListenerCallback handles one request and then queues the next accept, so requests are taken one
 * after another in a chain. All state is static and shared by these callbacks, and Stop closes the
 * listener and clears it so that Start can open a new one.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using IO.WebServer.Helpers;
using UnityEngine;
using Newtonsoft.Json;
using IO.WebServer.API;

namespace IO.WebServer
{
    public class MonoWebServer : MonoBehaviour
    {

        /// <summary>
        /// Shared listener. Null means the server is not running, and Start checks this so that a
        /// second call does not create another listener.
        /// </summary>
        private static HttpListener _listener;
        private static int _port = 8282;


        /// <summary>
        /// Set by Start. File requests are combined with this folder and then checked against it.
        /// </summary>
        private static string _rootDirectory;

        public static void Start()
        {
            // Runs only in play mode and only when no listener exists, so repeated calls are
            // ignored until Stop clears _listener.
            if (Application.isPlaying && _listener == null)
            {
                _rootDirectory = Path.Combine(Application.streamingAssetsPath, "webserver");

                _listener = new HttpListener();
                _listener.Prefixes.Add("http://localhost:" + _port + "/");
                _listener.Start();
                // Queues the first accept. ListenerCallback queues the next one after each
                // request, which keeps the server listening.
                _listener.BeginGetContext(ListenerCallback, _listener);
            }
        }

        /// <summary>
        /// Runs for each accepted connection. It ends the pending accept to get the context and
        /// routes it. If routing throws, it writes a plain-text 404 body and closes the response.
        /// </summary>
        private static void ListenerCallback(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            HttpListenerContext context = listener.EndGetContext(result);
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;

            try
            {
                // The "r" format specifier gives the RFC 1123 pattern that HTTP date headers use.
                context.Response.AddHeader("Date", DateTime.Now.ToString("r"));
                _routeAndProcess(context);
            }
            catch (Exception)
            {
                string responseText = "THIS IS ERROR:404 I'm not sure this shoudl ever be seen...";

                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseText);
                response.StatusCode = 404;
                response.ContentLength64 = buffer.Length;
                Stream output = response.OutputStream;
                output.Write(buffer, 0, buffer.Length);
                output.Close();
                response.Close();
            }

            // Queues the next accept after either path of the try, so a request that throws inside
            // routing does not end the chain. It uses the static field rather than the local
            // listener.
            _listener.BeginGetContext(ListenerCallback, _listener);
        }

        /// <summary>
        /// Strips the leading slash, then picks between the API branch and the static file branch.
        /// Each branch writes the whole response and closes the output stream.
        /// </summary>
        private static void _routeAndProcess(HttpListenerContext context)
        {
            string absPath = context.Request.Url.AbsolutePath;
            absPath = absPath.Substring(1); //removes the leading slash

            // The prefix check is case-insensitive, so "API/x" and "api/x" both reach the
            // services.
            if(absPath.ToLower().StartsWith("api/"))
            {

                Debug.Log("REQUESTED API: " + absPath);

                // The assignment below completes only if Call returns, so oResp is still null
                // inside each catch and a new Response is built there.
                Response oResp = null;
                try
                {
                    oResp = Services.Call(context);
                }
                catch (ServiceException ex)
                {
                    if(oResp==null)
                    {
                        oResp = new Response();
                    }

                    oResp.code = ex.Code;
                    oResp.message = ex.Message;
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    if (oResp == null)
                    {
                        oResp = new Response();
                    }


                    oResp.code = System.Net.HttpStatusCode.InternalServerError;
                    oResp.message = "Could not execute post method: " + ex.InnerException.Message;

                    Debug.LogError(ex);

                }
                catch (Exception ex)
                {
                    if(oResp ==null)
                    {
                        oResp = new Response();
                    }

                    oResp.code = System.Net.HttpStatusCode.BadRequest;
                    oResp.message = ex.Message;
                }


                // Covers Services.Call returning null without throwing.
                if (oResp == null)
                {
                    oResp = new Response();
                    oResp.code = System.Net.HttpStatusCode.InternalServerError;
                    oResp.message = "There was a fatal unknown error that occurred";
                }

                _writeOutput(context, oResp);

                return;
            }            

            // Maps the URL path onto the root folder. For example, "css/site.css" becomes
            // <root>/css/site.css.
            absPath = Path.Combine(_rootDirectory, absPath);

            // A requested name with no dot is treated as a folder and gets index.html, e.g. "docs"
            // becomes "docs/index.html".
            if (Path.GetFileName(absPath).IndexOf(".") == -1)
            {
                absPath = Path.Combine(absPath, "index.html");
            }

            Debug.Log("REQUESTED FILE: " + absPath);

            // _isInsideRoot rejects paths that resolve outside the root, for example through ".."
            // segments. Those paths and missing files both get the 404 text below.
            if (_isInsideRoot(absPath) && File.Exists(absPath))
            {
                try
                {
                    // Content type, length and status are set from the file before any body bytes
                    // are written, because HttpListener sends headers with the first write.
                    Stream input = new FileStream(absPath, FileMode.Open, FileAccess.Read);
                    context.Response.ContentType = HTTP.GetMimeType(Path.GetExtension(absPath));
                    context.Response.ContentLength64 = input.Length;
                    context.Response.AddHeader("Last-Modified", System.IO.File.GetLastWriteTime(absPath).ToString("r"));
                    context.Response.StatusCode = (int)HttpStatusCode.OK;

                    // Copies the file in 16 KB chunks. Read returns 0 at the end of the file,
                    // which ends the loop.
                    byte[] buffer = new byte[1024 * 16];
                    int nbytes;
                    while ((nbytes = input.Read(buffer, 0, buffer.Length)) > 0)
                        context.Response.OutputStream.Write(buffer, 0, nbytes);
                    input.Close();


                }
                catch(Exception ex)
                {
                    // Reached when opening or reading the file fails. The body names the full file
                    // path and the exception text.
                    context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                    string responseText = "CODE 500 - Could not load file " + absPath + " -- " + ex.Message;

                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseText);
                    context.Response.ContentEncoding = System.Text.Encoding.UTF8;
                    context.Response.ContentType = "text/plain";
                    context.Response.ContentLength64 = buffer.Length;
                    context.Response.OutputStream.Write(buffer, 0, buffer.Length);
     
                }

           
            }
            else
            {
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                string responseText = "CODE 404 - File does not exist " + absPath;

                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseText);
                context.Response.ContentEncoding = System.Text.Encoding.UTF8;
                context.Response.ContentType = "text/plain";
                context.Response.ContentLength64 = buffer.Length;
                context.Response.OutputStream.Write(buffer, 0, buffer.Length);

            }

            // Closing the output stream completes the response for both file branches.
            context.Response.OutputStream.Flush();
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// Normalises both paths with GetFullPath and tests an ordinal prefix. The root is given
        /// exactly one trailing separator, so a sibling folder such as "webserver2" does not match
        /// "webserver". Any path error returns false, which the caller treats as not found.
        /// </summary>
        private static bool _isInsideRoot(string pPath)
        {
            try
            {
                string root = Path.GetFullPath(_rootDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(pPath);
                return full.StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Serialises the API Response with Json.NET and uses its code as the HTTP status. If
        /// serialising fails, a 500 Response carrying the error text is serialised instead, and
        /// that second call sits outside the try.
        /// </summary>
        private static void _writeOutput(HttpListenerContext pContext, Response pAPIResponse)
        {
            string json = string.Empty;
            Response oResponse = pAPIResponse;
            try
            {
                json = JsonConvert.SerializeObject(oResponse);
            }
            catch(Exception ex)
            {
                oResponse = new Response();
                oResponse.code = System.Net.HttpStatusCode.InternalServerError;
                oResponse.message = "Fatal error attempting to write output to JSON: " + ex.Message;
                json = JsonConvert.SerializeObject(oResponse);
            }

            // The HttpStatusCode value casts directly to the numeric status, for example
            // BadRequest gives 400.
            pContext.Response.StatusCode = (int)oResponse.code;
            byte[] buffer2 = System.Text.Encoding.UTF8.GetBytes(json);
            pContext.Response.ContentEncoding = System.Text.Encoding.UTF8;
            pContext.Response.ContentType = "application/json";
            pContext.Response.ContentLength64 = buffer2.Length;
            pContext.Response.OutputStream.Write(buffer2, 0, buffer2.Length);
            pContext.Response.OutputStream.Flush();
            pContext.Response.OutputStream.Close();
        }

        /// <summary>
        /// Closes the listener and clears it so that Start can create a new one. Any exception is
        /// swallowed, including the NullReferenceException raised when _listener is null. If Close
        /// throws, _listener keeps its value.
        /// </summary>
        public static void Stop()
        {
            try
            {
                _listener.Close();
                _listener = null;
            }
            catch(Exception)
            {

            }
        }
    }
}
