using System.Collections.Generic;
using System.Dynamic;

namespace Ellano.Platform.DataSources.Requests
{
    /// <summary>
    /// What every data API call may carry: uploaded files.
    /// </summary>
    public class ApiOptions
    {
        /// <summary>
        /// Uploaded files (each with Length, FileName and CopyTo(Stream)), e.g. a form's file collection.
        /// </summary>
        public object FormCollection { get; set; }
    }

    /// <summary>
    /// A read call of a data API: by id or by route names and parameter names, with the values.
    /// </summary>
    public class GetApiOptions
    {
        public bool IsIntegration { get; set; }
        public string RequestUrl { get; set; }
        public long RefId { get; set; }
        public string DataApiLogId { get; set; }
        public long DataApiId { get; set; }
        public string PackageName { get; set; }
        public string AppName { get; set; }
        public string ModuleName { get; set; }
        public string MethodName { get; set; }
        public bool HasIdValue { get; set; }
        public IDictionary<string, object> Parameters { get; set; }
        public int RequestTypeId { get; set; }
        public string IdValue { get; set; }
        public string StaticFilter { get; set; }
        public string ReturnType { get; set; }
    }

    /// <summary>
    /// A write call of a data API: by id or by route names and parameter names, with the data.
    /// </summary>
    public class SetApiOptions : ApiOptions
    {
        public bool IsIntegration { get; set; }
        public bool IsQueue { get; set; }
        public string RequestUrl { get; set; }
        public ExpandoObject Data { get; set; }
        public List<ExpandoObject> ListData { get; set; }
        public string IdValue { get; set; }
        public IDictionary<string, object> Parameters { get; set; }
        public long RefId { get; set; }
        public string DataApiLogId { get; set; }
        public string RemotePkId { get; set; }
        public string SourceName { get; set; }
        public long DataApiId { get; set; }
        public string PackageName { get; set; }
        public string AppName { get; set; }
        public string ModuleName { get; set; }
        public string MethodName { get; set; }
        public bool HasIdValue { get; set; }
        public int RequestTypeId { get; set; }
        public string StaticFilter { get; set; }
        public string ReturnType { get; set; }
    }

    /// <summary>
    /// A delete of one row of a table named by the caller.
    /// </summary>
    public class DeleteApiOptions
    {
        public string DataType { get; set; }
        public object Id { get; set; }
        public string PkColumn { get; set; }
        public string TableName { get; set; }
    }
}
