/*
 * Turns a stored map of parameter names to type names into the argument list for a data API method
 * that is invoked by reflection. BuildRequest walks the DataTypes dictionary in order. For each
 * type name it appends a Type to ParamTypes and a matching value to RequestParameters, so the two
 * lists stay index-aligned for a GetMethod/Invoke pair. A value comes from SetOptions data
 * (optionally renamed through AliasNames), a JSON round-trip into the target type, uploaded files
 * written to disk by GetFilePath, or a string parsed by a TypeConverter. Both lists are the
 * caller's own list objects, so entries the caller seeded, such as a leading SelectRequest, stay
 * first.
 */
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
        /// <summary>
        /// Writes each non-empty upload under its own tenants/&lt;TenantId&gt;/&lt;new Guid&gt;/
        /// folder and returns FileInfo entries in input order. Files is dynamic, so each item only
        /// needs Length, FileName and CopyTo(Stream). Zero-length items are skipped and produce no
        /// entry, so the result can be empty.
        /// </summary>
        public List<FileInfo> GetFilePath(SelectRequest request, dynamic Files)
        {
            List<FileInfo> paths = new List<FileInfo>();
            string path;
            string fileName = "";
            foreach (var file in Files)
            {
                if (file.Length > 0)
                {
                    // A new Guid per file gives every upload its own folder, so two files with the
                    // same name never overwrite each other.
                    path = $"tenants/{request.Identity.TenantId}/{Guid.NewGuid().ToString()}/";
                    // Path.GetFileName keeps only the last segment of the supplied name; any
                    // directory part of it is dropped.
                    string name = Path.GetFileName((string)file.FileName);
                    fileName = path + name;
                    // The relative path resolves against the process's current working directory,
                    // so where files land depends on that directory.
                    var fullPath = Path.GetFullPath(path);
                    if (!Directory.Exists(fullPath))
                        Directory.CreateDirectory(fullPath);
                    string filePath = Path.Combine(fullPath, name);
                    // FileMode.Create truncates an existing file, and the using declaration closes
                    // the stream at the end of each loop iteration.
                    using var stream = new FileStream(filePath, FileMode.Create);
                    file.CopyTo(stream);
                    paths.Add(new FileInfo(filePath));
                }
            }
            return paths;
        }

        /// <summary>
        /// Always returns a response without a failure status; errors such as an unknown type name
        /// surface as exceptions to the caller. ParamTypes and RequestParameters are the caller's
        /// lists, so additions here also show up in requestOptions.
        /// </summary>
        private SelectResponse<Infos.DataApiOptions> BuildRequest(SelectRequest request, Requests.DataApiOptions requestOptions)
        {
            var apiOptions = new Infos.DataApiOptions
            {
                ParamTypes = requestOptions.ParamTypes,
                RequestParameters = requestOptions.RequestParameters,
                SetOptions = requestOptions.SetOptions,
                GetOptions = requestOptions.GetOptions,
            };
            var aliasNames = requestOptions.AliasNames;
            // Kept in a local because the alias step below can replace it with a renamed copy,
            // which later DataTypes entries then use.
            var setOptionsData = requestOptions.SetOptions == null ? null : requestOptions.SetOptions.Data;
            // The read-side Parameters and IdValue are used when GetOptions is set; otherwise the
            // set side's values are used.
            IDictionary<string, object> parameters = requestOptions.GetOptions != null ? requestOptions.GetOptions.Parameters : requestOptions.SetOptions.Parameters;
            var idValue = requestOptions.GetOptions != null ? requestOptions.GetOptions.IdValue : requestOptions.SetOptions.IdValue;
            // Enumeration order of this dictionary decides the argument order of the invoked
            // method.
            foreach (var item in requestOptions.DataTypes as Dictionary<string, string>)
            {
                // ignoreCase is true, so the stored type name may differ in letter case;
                // throwOnError is true, so an unresolvable name throws.
                var dataType = System.Type.GetType(item.Value.ToString(), true, true);
                if (dataType != null)
                {
                    apiOptions.ParamTypes.Add(dataType);
                    // Only direct subclasses of BaseRequest take this branch; a type deriving from
                    // it through another class falls to the later branches.
                    if (dataType.BaseType == typeof(BaseRequest))
                    {
                        if (aliasNames != null)
                        {
                            var dictSetParams = new ExpandoObject();
                            foreach (var option in requestOptions.SetOptions.Data)
                            {
                                // AliasNames maps a property name to an incoming field name, and
                                // this reads it from the value side. For example, {"customerId":
                                // "cust_id"} turns data key cust_id into customerId. A key with no
                                // matching value keeps its own name.
                                var alias = aliasNames == null ? null : aliasNames.Count == 0 ? null : aliasNames.FirstOrDefault(x => x.Value.ToString() == option.Key.ToString()).Key;
                                alias ??= option.Key.ToString();
                                ((IDictionary<string, object>)dictSetParams)[alias] = option.Value;
                            }
                            apiOptions.SetOptions.Data = setOptionsData = dictSetParams;
                        }

                        // The JSON round-trip with case-insensitive matching lets expando keys
                        // bind to the request type's properties whatever their letter case.
                        var dataJsonExp = System.Text.Json.JsonSerializer.Serialize(setOptionsData, typeof(ExpandoObject));
                        var baseRequest = System.Text.Json.JsonSerializer.Deserialize(dataJsonExp, dataType, new System.Text.Json.JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                        apiOptions.RequestParameters.Add(baseRequest);
                    }
                    else if (dataType == typeof(List<FileInfo>))
                    {
                        // Both file branches call GetFilePath, so each such DataTypes entry writes
                        // the uploaded files to disk again.
                        List<FileInfo> paths = GetFilePath(request, requestOptions.SetOptions.FormCollection);
                        apiOptions.RequestParameters.Add(paths);
                    }
                    else if (dataType == typeof(FileInfo))
                    {
                        List<FileInfo> paths = GetFilePath(request, requestOptions.SetOptions.FormCollection);
                        // Passes the first written file, or null when no upload had content.
                        apiOptions.RequestParameters.Add(paths.FirstOrDefault());
                    }
                    else if (dataType.IsGenericType)
                    {
                        // Any other generic type, such as List<T>, is filled from ListData;
                        // default options here make property matching case-sensitive, unlike the
                        // BaseRequest branch.
                        var dataJsonExp = System.Text.Json.JsonSerializer.Serialize(requestOptions.SetOptions.ListData, typeof(List<ExpandoObject>));
                        var baseRequest = System.Text.Json.JsonSerializer.Deserialize(dataJsonExp, dataType, new System.Text.Json.JsonSerializerOptions());
                        apiOptions.RequestParameters.Add(baseRequest);
                    }
                    else if (dataType == typeof(ExpandoObject))
                    {
                        // Passes the whole data object, already renamed if aliases were applied.
                        apiOptions.RequestParameters.Add(setOptionsData);
                    }
                    else
                    {
                        string stringValue = "";
                        dynamic param = new Dictionary<string, object>();
                        // A non-empty IdValue wins for every scalar parameter, so a method with
                        // two scalar parameters gets the same id string for both.
                        if (!string.IsNullOrEmpty(idValue))
                        {
                            stringValue = idValue;
                        }
                        else
                        {
                            // The same alias map, read from the key side: the parameter name gives
                            // the incoming field name, or the parameter name itself when no alias
                            // exists.
                            var aliasName = aliasNames == null ? null : (aliasNames.ContainsKey(item.Key.ToString()) ? aliasNames[item.Key.ToString()] : null);
                            aliasName ??= item.Key.ToString();
                            // Field names are compared case-insensitively, and Parameters are
                            // searched before SetOptions data.
                            if (parameters != null)
                                param = parameters.Where(a => a.Key.ToString().ToLower() == aliasName.ToString().ToLower()).FirstOrDefault();
                            else if (setOptionsData != null)
                                param = setOptionsData.Where(a => a.Key.ToString().ToLower() == aliasName.ToString().ToLower()).FirstOrDefault();
                            stringValue = param.Value.ToString();
                        }
                        // The type's TypeConverter parses the string; for example, "42" with Int64
                        // gives 42L.
                        TypeConverter converter = TypeDescriptor.GetConverter(dataType);
                        object finalValue = converter.ConvertFromString(stringValue);
                        apiOptions.RequestParameters.Add(finalValue);
                    }
                }
            }
            return new SelectResponse<Infos.DataApiOptions>
            {
                Result = apiOptions
            };

        }
    }
}
