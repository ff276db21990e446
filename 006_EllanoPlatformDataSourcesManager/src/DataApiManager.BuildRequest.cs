namespace Ellano.Platform.DataSources.Managers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Dynamic;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using System.Xml.Serialization;
    using Ellano.Platform.Data;
    using Ellano.Platform.DataSources.Infos;
    using Ellano.Platform.DataSources.Requests;
    using Ellano.Platform.Managers;
    using Ellano.Platform.Objects;
    using System.Data.Common;

    internal partial class DataApiManager : BaseManager, IDataApiManager
    {
        public List<FileInfo> GetFilePath(SelectRequest request, dynamic Files)
        {
            List<FileInfo> _paths = new List<FileInfo>();
            string path;
            string fileName = "";
            foreach (var file in Files)
            {
                if (file.Length > 0)
                {
                    path = $"tenants/{request.Identity.TenantId}/{Guid.NewGuid().ToString()}/";
                    string name = Path.GetFileName((string)file.FileName);
                    fileName = path + name;
                    var fullPath = Path.GetFullPath(path);
                    if (!Directory.Exists(fullPath))
                        Directory.CreateDirectory(fullPath);
                    string filePath = Path.Combine(fullPath, name);
                    using var stream = new FileStream(filePath, FileMode.Create);
                    file.CopyTo(stream);
                    _paths.Add(new FileInfo(filePath));
                }
            }
            return _paths;
        }

        private SelectResponse<Infos.DataApiOptions> BuildRequest(SelectRequest request, Requests.DataApiOptions obj)
        {
            var _return = new Infos.DataApiOptions
            {
                ParamTypes = obj.ParamTypes,
                RequestParameters = (List<object>)obj.RequestParameters,
                SetOptions = obj.SetOptions,
                GetOptions = obj.GetOptions,
            };
            var aliasNames = obj.AliasNames;
            var setOptionsData = (obj.SetOptions == null ? null : obj.SetOptions.Data) as ExpandoObject;
            IDictionary<string, object> parameters = obj.GetOptions != null ? obj.GetOptions.Parameters : obj.SetOptions.Parameters as IDictionary<string, object>;
            var idValue = obj.GetOptions != null ? obj.GetOptions.IdValue : obj.SetOptions.IdValue;
            foreach (var item in obj.DataTypes as Dictionary<string, string>)
            {
                var dataType = System.Type.GetType(item.Value.ToString(), true, true);
                if (dataType != null)
                {
                    _return.ParamTypes.Add(dataType);
                    if (dataType.BaseType == typeof(BaseRequest))
                    {
                        if (aliasNames != null)
                        {
                            var dictSetParams = new ExpandoObject();
                            foreach (var option in obj.SetOptions.Data)
                            {
                                var alias = aliasNames == null ? null : aliasNames.Count == 0 ? null : aliasNames.FirstOrDefault(x => x.Value.ToString() == option.Key.ToString()).Key;
                                alias ??= option.Key.ToString();
                                ((IDictionary<string, object>)dictSetParams)[alias] = option.Value;
                            }
                            _return.SetOptions.Data = setOptionsData = dictSetParams;
                        }

                        var dataJsonExp = System.Text.Json.JsonSerializer.Serialize(setOptionsData, typeof(ExpandoObject));
                        var baseRequest = System.Text.Json.JsonSerializer.Deserialize(dataJsonExp, dataType, new System.Text.Json.JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                        _return.RequestParameters.Add(baseRequest);
                    }
                    else if (dataType == typeof(List<FileInfo>))
                    {
                        List<FileInfo> _paths = new List<FileInfo>();
                        _paths = GetFilePath(request, ((ApiOptions)obj.SetOptions).FormCollection);
                        _return.RequestParameters.Add(_paths);
                    }
                    else if (dataType == typeof(FileInfo))
                    {
                        List<FileInfo> _paths = new List<FileInfo>();
                        _paths = GetFilePath(request, ((ApiOptions)obj.SetOptions).FormCollection);
                        _return.RequestParameters.Add(_paths.FirstOrDefault());
                    }
                    else if (dataType.IsGenericType)
                    {
                        var dataJsonExp = System.Text.Json.JsonSerializer.Serialize(obj.SetOptions.ListData, typeof(List<ExpandoObject>));
                        var baseRequest = System.Text.Json.JsonSerializer.Deserialize(dataJsonExp, dataType, new System.Text.Json.JsonSerializerOptions());
                        _return.RequestParameters.Add(baseRequest);
                    }
                    else if (dataType == typeof(ExpandoObject))
                    {
                        _return.RequestParameters.Add((setOptionsData as ExpandoObject));
                    }
                    else
                    {
                        string stringValue = "";
                        dynamic param = new Dictionary<string, object>();
                        if (!string.IsNullOrEmpty(idValue))
                        {
                            stringValue = idValue;
                        }
                        else
                        {
                            var aliasName = aliasNames == null ? null : (aliasNames.ContainsKey(item.Key.ToString()) ? aliasNames[item.Key.ToString()] : null);
                            aliasName ??= item.Key.ToString();
                            if (parameters != null)
                                param = parameters.Where(a => a.Key.ToString().ToLower() == aliasName.ToString().ToLower()).FirstOrDefault();
                            else if (setOptionsData != null)
                                param = setOptionsData.Where(a => a.Key.ToString().ToLower() == aliasName.ToString().ToLower()).FirstOrDefault();
                            stringValue = param.Value.ToString();
                        }
                        TypeConverter converter = TypeDescriptor.GetConverter(dataType);
                        object finalValue = converter.ConvertFromString(stringValue);
                        _return.RequestParameters.Add(finalValue);
                    }
                }
            }
            return new SelectResponse<Infos.DataApiOptions>
            {
                Result = _return
            };

        }
    }
}
