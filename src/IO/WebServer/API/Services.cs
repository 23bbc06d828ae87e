/*
 * Routes HTTP requests to methods marked with APIRoute on types in the IO.WebServer.API.Methods
 * namespace. The first Call builds, by reflection, a table from lowercased route to
 * ServiceDefinition; each Call then drops the first two URL segments, normalises the rest into a
 * route, checks the HTTP verb and invokes the method. GET arguments come from the query string and
 * POST arguments from a JSON object body, each matched to a parameter by HTTP.TryGetValue.
 * Exceptions raised while binding or invoking come back as a Response code and message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Net;
using Newtonsoft.Json;
using IO.WebServer.Helpers;
using System.IO;
using Type = System.Type;

namespace IO.WebServer.API
{
    class Services
    {
        /// <summary>
        /// Static, so the route table is built once by _init and shared by every call.
        /// </summary>
        static Dictionary<string, ServiceDefinition> _actions;

        /// <summary>
        /// Builds the table only while it is null. Two methods declaring the same route make
        /// Dictionary.Add throw.
        /// </summary>
        static void _init()
        {
            if (_actions == null)
            {
                _actions = new Dictionary<string, ServiceDefinition>();

                var typelist = Assembly.GetExecutingAssembly().GetTypes();
                // The namespace must match exactly, so types in deeper namespaces are not scanned.
                List<Type> typesWithAttribute = typelist.Where(t => string.Equals(t.Namespace, "IO.WebServer.API.Methods", StringComparison.Ordinal)).ToList<Type>();
                    
                foreach (Type type in typesWithAttribute)
                {
                    // GetMethods() with no flags returns public instance and static methods,
                    // inherited ones included.
                    foreach (var method in type.GetMethods())
                    {
                        ServiceDefinition sd = (method.GetCustomAttributes(typeof(APIRoute), false).Length > 0) ? new ServiceDefinition(method) : null;
                        if (sd != null) _actions.Add(sd.Route, sd);
                    }
                }
            }
        }

        public static Response Call(HttpListenerContext pContext)
        {
            _init();

            List<string> returnArray = new List<string>();
            // Segments 0 and 1 are skipped; e.g. /api/status/ has segments "/", "api/" and
            // "status/", and only "status/" is kept.
            for (int i = 2; i < pContext.Request.Url.Segments.Length; i++)
            {
                returnArray.Add(pContext.Request.Url.Segments[i]);
            }

            // Continuing the example, "status/" is lowercased and trimmed, and removing its last
            // "/" gives the route "status", matching a route declared as "Status".
            string route = IO.WebServer.Helpers.String.ReplaceLastOccurrence(string.Join("/", returnArray.ToArray()).ToLower().Trim(), "/", string.Empty);
            if (_actions.ContainsKey(route))
            {
                ServiceDefinition method = _actions[route];

                // The verb is compared case-sensitively with APIRoute's Method, so a route
                // declared as "get" never matches a "GET" request.
                if (pContext.Request.HttpMethod != method.HttpMethod)
                {
                    Response resp = new Response();
                    resp.code = HttpStatusCode.BadRequest;
                    resp.message = "Incorrect HttpMethod for " + method.Route + ". Expected " + method.HttpMethod + ", received: " + pContext.Request.HttpMethod;
                    return resp;
                }

                // Only GET and POST are dispatched; a route declared with any other verb that
                // matched the request ends in 405.
                switch (method.HttpMethod)
                {
                    case "GET": return CallGet(method, pContext);
                    case "POST": return CallPost(method, pContext);
                }

                Response r = new Response();
                r.code = HttpStatusCode.MethodNotAllowed;
                r.message = "The " + method.HttpMethod + " method is not yet configured to work on this service";
                return r;
            }
            else
            {
                Response r = new Response();
                r.code = HttpStatusCode.NotFound;
                r.message = "The route '" + route  + "' is invalid";
                return r;
            }
        }

        /// <summary>
        /// Error mapping: a ServiceException keeps its own code (400 by default). Exceptions from
        /// the routed method arrive wrapped in TargetInvocationException; a wrapped ServiceException
        /// keeps its own code, and any other gives 500. Anything else, such as argument binding or
        /// mismatch, gives 400.
        /// </summary>
        private static Response CallGet(ServiceDefinition pMethod, HttpListenerContext pContext)
        {
            Response r = new Response();

            // A method without parameters is invoked with no arguments, and the query string is
            // not read.
            if (pMethod.Method.GetParameters().Length > 0)
            {
                try
                {
                    // Invoke is given a null target, so the routed method must be static; for an
                    // instance method Invoke throws, and the last catch reports that as 400.
                    r.data = pMethod.Method.Invoke(null, _getOrderedParameters(pMethod, pContext));
                }
                catch (ServiceException e)
                {
                    r.code = e.Code;
                    r.message = e.Message;
                }
                catch (TargetInvocationException e)
                {
                    _setInvocationError(r, e);
                }
                catch (Exception e)
                {
                    r.code = HttpStatusCode.BadRequest;
                    r.message = e.Message;
                }
            }

            else
            {
                try
                {
                    r.data = pMethod.Method.Invoke(null, null);
                }
                catch (ServiceException e)
                {
                    r.code = e.Code;
                    r.message = e.Message;
                }
                catch (TargetInvocationException e)
                {
                    _setInvocationError(r, e);
                }
                catch (Exception e)
                {
                    r.code = HttpStatusCode.BadRequest;
                    r.message = e.Message;
                }
            }
            return r;
        }

        /// <summary>
        /// For a parameterless method _getOrderedParameters returns null and the body is not read.
        /// </summary>
        private static Response CallPost(ServiceDefinition pMethod, HttpListenerContext pContext)
        {
            Response r = new Response();

            try
            {
                r.data = pMethod.Method.Invoke(null, _getOrderedParameters(pMethod, pContext));
            }catch( ServiceException e)
            {
                r.code = e.Code;
                r.message = e.Message;
            }catch (TargetInvocationException e)
            {
                _setInvocationError(r, e);
            }
            catch (Exception e)
            {
                r.code = HttpStatusCode.BadRequest;
                r.message = e.Message;
            }
            return r;
        }

        /// <summary>
        /// A ServiceException thrown by the routed method keeps its own code and message; any other
        /// gives 500.
        /// </summary>
        private static void _setInvocationError(Response r, TargetInvocationException e)
        {
            ServiceException se = e.InnerException as ServiceException;
            r.code = se != null ? se.Code : HttpStatusCode.InternalServerError;
            r.message = se != null ? se.Message : "Could not execute post method: " + e.InnerException.Message;
        }

        /// <summary>
        /// Builds Invoke's arguments in declaration order; a parameter that TryGetValue cannot fill
        /// stays null. Returns null when the method has no parameters.
        /// </summary>
        private static object[] _getOrderedParameters(ServiceDefinition pMethod, HttpListenerContext pContext)
        {
            ParameterInfo[] parameters = pMethod.Method.GetParameters();
            if (parameters != null && parameters.Length > 0)
            {
                List<object> values = new List<object>();

                if (pContext.Request.HttpMethod == "GET")
                {
                    foreach (ParameterInfo p in parameters)
                    {
                        object val = null;
                        HTTP.TryGetValue(p, pContext.Request.QueryString, out val);
                        values.Add(val);
                    }

                    return values.ToArray<object>();
                }

                if (pContext.Request.HttpMethod == "POST")
                {
                    string json;
                    // Reads the whole body in the request's declared encoding. It must be a JSON
                    // object; an array or a bare value makes DeserializeObject throw, which the
                    // caller reports as 400.
                    using (var reader = new StreamReader(pContext.Request.InputStream, pContext.Request.ContentEncoding))
                        json = reader.ReadToEnd();
                    Dictionary<string, object> data = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

                    foreach (ParameterInfo p in parameters)
                    {
                        object val = null;
                        HTTP.TryGetValue(p, data, out val);
                        values.Add(val);
                    }

                    return values.ToArray<object>();
                }

                // Any other verb throws here, and the caller's general catch turns it into 400.
                throw new Exception("[Method not currently supported]");
            }

            return null;
        }
    }

    /// <summary>
    /// Captures a routed method with its APIRoute settings. The route is lowercased to match Call's
    /// lowercased lookup, and parameter names are uppercased as keys of ArgumentTypes and kept in
    /// declaration order in Arguments.
    /// </summary>
    public class ServiceDefinition
    {
        public string HttpMethod;
        public string Route;
        public bool ConvertToJSON;
        public Type ReturnType;
        public Dictionary<string, Type> ArgumentTypes;
        public List<string> Arguments;
        public MethodInfo Method;

        public ServiceDefinition(MethodInfo pMethod)
        {
            // Assumes the attribute is present; _init creates a definition only for methods that
            // have it.
            APIRoute attribute = (APIRoute)pMethod.GetCustomAttributes(typeof(APIRoute), false)[0];
            Method = pMethod;
            Route = attribute.Route.ToLower();
            ConvertToJSON = attribute.ConvertToJSON;
            HttpMethod = attribute.Method;
            ReturnType = pMethod.ReturnType;
            ArgumentTypes = new Dictionary<string, Type>();
            Arguments = new List<string>();
            foreach (ParameterInfo p in pMethod.GetParameters())
            {
                string name = p.Name.ToUpper();
                // Two parameter names that differ only in case give the same key, and Add throws.
                ArgumentTypes.Add(name, p.ParameterType);
                Arguments.Add(name);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public class APIRoute : Attribute
    {
        public readonly string Method;
        public readonly string Route;
        public readonly bool ConvertToJSON;

        /// <summary>
        /// ConvertToJSON is true unless the attribute says otherwise.
        /// </summary>
        public APIRoute(string pHTTPMethod, string pRoute, bool pConvertToJson = true)
        {
            Method = pHTTPMethod;
            Route = pRoute;
            ConvertToJSON = pConvertToJson;
        }
    }

    /// <summary>
    /// code starts as 200 OK; the catch blocks in Services overwrite it with an error code and
    /// message.
    /// </summary>
    public class Response
    {
        private HttpStatusCode _code = HttpStatusCode.OK;

        public HttpStatusCode code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string message { get; set; }

        public object data { get;  set; }
    }
}
