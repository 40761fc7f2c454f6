/*
 * Turns JSON text into JsonFx's Dictionary<string, object> form and reads values back out of it.
 * Each method throws a plain Exception when the result isn't the shape it asks for, so callers get
 * a failure instead of a null.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// 解析Json
/// </summary>
public class AnalysisJson
{
    /// <summary>
    /// 获取解析后的数据
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static Dictionary<string, object> GetData(string json)
    {
        //解析数据
        JsonReader reader = new JsonReader(json);
        // The `as` cast yields null for a top-level JSON array, string or number, and the check
        // below turns that null into an exception.
        Dictionary<string, object> dic_Data = reader.Deserialize() as Dictionary<string, object>;
        if (dic_Data == null)
            throw new Exception("json转换出错！");
        return dic_Data;
    }

    /// <summary>
    /// 获取解析后的数据列表
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static Dictionary<string, object>[] GetArrayData(string json)
    {
        //解析数据
        JsonReader reader = new JsonReader(json);
        Dictionary<string, object>[] dic_Data = reader.Deserialize() as Dictionary<string, object>[];
        if (dic_Data == null)
            throw new Exception("json转换出错！");
        return dic_Data;
    }

    /// <summary>
    /// 获取数据列表
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static Dictionary<string, object>[] GetData(object data, string key)
    {
        Dictionary<string, object> dic_Data = data as Dictionary<string, object>;
        // If data is not a dictionary, dic_Data is null and this indexer throws a
        // NullReferenceException. A missing key throws KeyNotFoundException before the check below
        // is reached.
        Dictionary<string, object>[] dicArray_Data = dic_Data[key] as Dictionary<string, object>[];
        if (dicArray_Data == null)
            throw new Exception("json转换出错！");
        return dicArray_Data;
    }

    /// <summary>
    /// 获取指定数据
    /// </summary>
    /// <param name="dic_data"></param>
    /// <param name="key"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetValue(Dictionary<string, object>[] dic_data, string key, int index)
    {
        // Returns null when the stored value is not a string, such as a JSON number. A bad index
        // or key throws instead.
        return dic_data[index][key] as string;
    }
}
