using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace IO.WebServer.Helpers
{
    // ReSharper disable once InconsistentNaming
    public static class HTTP
    {
        private static Dictionary<string, string> _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".html", "text/html" }, { ".htm", "text/html" }, { ".css", "text/css" }, { ".js", "application/javascript" },
            { ".json", "application/json" }, { ".txt", "text/plain" }, { ".xml", "application/xml" }, { ".svg", "image/svg+xml" },
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".gif", "image/gif" },
            { ".ico", "image/x-icon" }, { ".woff", "font/woff" }, { ".woff2", "font/woff2" }, { ".ttf", "font/ttf" }
        };

        // pExtension as Path.GetExtension gives it, e.g. ".html"; unknown ones are sent as plain bytes.
        public static string GetMimeType(string pExtension)
        {
            string mime;
            return _mimeTypes.TryGetValue(pExtension, out mime) ? mime : "application/octet-stream";
        }

        // Binds the GET query argument named like the parameter (case ignored). False when it is
        // absent, and the value is then the parameter's default.
        public static bool TryGetValue(ParameterInfo pParameter, NameValueCollection pQuery, out object pValue)
        {
            string key = pQuery.AllKeys.FirstOrDefault(k => string.Equals(k, pParameter.Name, StringComparison.OrdinalIgnoreCase));
            return _bind(pParameter, key != null, key != null ? pQuery[key] : null, out pValue);
        }

        // The same for a member of the POST body's JSON object; a null body has no members.
        public static bool TryGetValue(ParameterInfo pParameter, Dictionary<string, object> pData, out object pValue)
        {
            string key = pData == null ? null : pData.Keys.FirstOrDefault(k => string.Equals(k, pParameter.Name, StringComparison.OrdinalIgnoreCase));
            return _bind(pParameter, key != null, key != null ? pData[key] : null, out pValue);
        }

        // A value that does not convert to the parameter's type throws; the caller answers 400.
        private static bool _bind(ParameterInfo pParameter, bool pFound, object pRaw, out object pValue)
        {
            if (pRaw == null)
            {
                pValue = pParameter.HasDefaultValue ? pParameter.DefaultValue : Type.GetDefaultValue(pParameter.ParameterType);
                return pFound;
            }
            pValue = JToken.FromObject(pRaw).ToObject(pParameter.ParameterType);
            return true;
        }
    }
}
