/*
 * Pairs a message with an HTTP status code. Both are set by the constructor and remain settable
 * afterward.
 */
using System.Net;


namespace CadFilesExplorer.Options
{
    internal class ServiceResponse
    {
        public string Message
        {
            get; set;
        }


        public HttpStatusCode StatusCode
        {
            get; set;
        }

        public ServiceResponse(string message, HttpStatusCode statusCode)
        {
            this.Message = message;
            this.StatusCode = statusCode;

        }

    }
}
