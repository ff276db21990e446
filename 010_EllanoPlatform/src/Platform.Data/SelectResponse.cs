/*
 * Defines the result envelopes for reads: an untyped form whose Result is text and which only
 * builds errors, and a typed form whose Result is T. A success has Code "0" and carries
 * TotalRecords as the caller passes it. An error sets Message and a one-item Errors list with the
 * same text and leaves Result at its default.
 */
using System.Collections.Generic;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// Result of a read whose payload is already text (JSON or XML).
    /// </summary>
    public class SelectResponse
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Result { get; set; }
        public List<string> Errors { get; set; }
        public ResponseStatus Status { get; set; }
        public long TotalRecords { get; set; }

        public static SelectResponse CreateErrorResponse(string code, string message)
        {
            return new SelectResponse { Code = code, Message = message, Status = ResponseStatus.Error, Errors = new List<string> { message } };
        }
    }

    /// <summary>
    /// Result of a read.
    /// </summary>
    public class SelectResponse<T>
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public T Result { get; set; }
        public List<string> Errors { get; set; }
        public ResponseStatus Status { get; set; }
        public long TotalRecords { get; set; }

        /// <summary>
        /// totalRecords is stored as given; GetReportjson passes the number of rows returned.
        /// </summary>
        public static SelectResponse<T> CreateSuccessResponse(string message, T result, long totalRecords)
        {
            return new SelectResponse<T> { Code = "0", Message = message, Result = result, TotalRecords = totalRecords, Status = ResponseStatus.Success };
        }

        public static SelectResponse<T> CreateErrorResponse(string code, string message)
        {
            return new SelectResponse<T> { Code = code, Message = message, Status = ResponseStatus.Error, Errors = new List<string> { message } };
        }
    }
}
