/*
 * Defines the result envelope for writes, in an untyped form whose Result is any object and a
 * typed form whose Result is T. A success always has Code "0" and leaves Errors null. An error
 * carries the caller's code and fills both Message and Errors, so callers may read either. These
 * factories never set TotalRecords, which stays 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// Result of a write or of an action.
    /// </summary>
    public class ActionResponse
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
        public List<string> Errors { get; set; }
        public ResponseStatus Status { get; set; }
        public long TotalRecords { get; set; }

        public static ActionResponse CreateSuccessResponse(string message, object result = null)
        {
            // Result may stay null, as it does for procedure calls; Code "0" alone marks success.
            return new ActionResponse { Code = "0", Message = message, Result = result, Status = ResponseStatus.Success };
        }

        public static ActionResponse CreateErrorResponse(string code, string message)
        {
            return new ActionResponse { Code = code, Message = message, Status = ResponseStatus.Error, Errors = new List<string> { message } };
        }

        public static ActionResponse CreateErrorResponse(string code, IEnumerable<string> errors)
        {
            // A null list of errors gives an empty Errors list and an empty Message. Example: the
            // errors "Name required" and "Type required" give the Message "Name required; Type
            // required".
            var list = errors == null ? new List<string>() : errors.ToList();
            return new ActionResponse { Code = code, Message = string.Join("; ", list), Status = ResponseStatus.Error, Errors = list };
        }
    }

    /// <summary>
    /// Result of a write whose payload is typed, e.g. the saved entity.
    /// </summary>
    public class ActionResponse<T>
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public T Result { get; set; }
        public List<string> Errors { get; set; }
        public ResponseStatus Status { get; set; }
        public long TotalRecords { get; set; }

        public static ActionResponse<T> CreateSuccessResponse(string message, T result)
        {
            return new ActionResponse<T> { Code = "0", Message = message, Result = result, Status = ResponseStatus.Success };
        }

        public static ActionResponse<T> CreateErrorResponse(string code, string message)
        {
            // A single message becomes both Message and the only entry in Errors.
            return new ActionResponse<T> { Code = code, Message = message, Status = ResponseStatus.Error, Errors = new List<string> { message } };
        }

        public static ActionResponse<T> CreateErrorResponse(string code, IEnumerable<string> errors)
        {
            var list = errors == null ? new List<string>() : errors.ToList();
            return new ActionResponse<T> { Code = code, Message = string.Join("; ", list), Status = ResponseStatus.Error, Errors = list };
        }
    }
}
