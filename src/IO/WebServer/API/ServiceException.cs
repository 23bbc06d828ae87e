/*
 * An exception that carries an HTTP status code, 400 Bad Request unless a constructor sets
 * another. Services copies its code and message into the Response it returns.
 */
using System;
using System.Net;

namespace IO.WebServer.API
{
    public class ServiceException : Exception
    {
        public HttpStatusCode Code = HttpStatusCode.BadRequest;

        public ServiceException()
        {
        }

        public ServiceException(string message)
            : base(message)
        {
        }

        public ServiceException(string pMessage, HttpStatusCode pCode)
            : base(pMessage)
        {
            Code = pCode;
        }

        public ServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public ServiceException(string pMessage, HttpStatusCode pCode, Exception inner)
            : base(pMessage,inner)
        {
            Code = pCode;
        }
    }
}
