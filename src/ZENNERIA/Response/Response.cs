/*
 * Generic response shape: a success flag, a message, and data typed by the parameter.
 */
namespace ZENNERIA.Response
{
    public class Response<tDataType>
    {
        public bool success;
        public string message;
        public tDataType data;
    }
}
