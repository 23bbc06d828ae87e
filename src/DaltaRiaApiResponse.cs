/*
 * Response shapes with a success flag, a message and an optional typed error; bug report responses
 * add a string map.
 */
using System.Collections.Generic;

public class DaltaRiaApiBugReportResponse : DaltaRiaApiResponse
{
    public Dictionary<string, string> data;
}

public class DaltaRiaApiResponse
{
    public bool success;
    public string message;
    public ApiError error;

    public class ApiError
    {
        public string message;
        public string type;
    }
}
