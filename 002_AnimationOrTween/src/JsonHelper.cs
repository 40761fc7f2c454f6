/*
 * Checks whether a LitJson JsonData object holds a key, and whether a string is an empty JSON
 * array. The two-argument Container rejects null input and then calls the three-argument one in
 * case-sensitive mode. That overload returns false for an empty key, null data, arrays, and
 * anything that is not an object usable as an IDictionary.
 */
using System.Collections;
using LitJson;

public class JsonHelper
{
    /// <summary>
    /// Key的匹配类型
    /// </summary>
    public enum KeyMatchType
    {
        CaseInsensitive,
        CaseSensitive
    }

    /// <summary>
    /// 判断JsonData中是否包含指定的Key。
    /// 包含是区分大小写的。
    /// 
    /// 如果当前JsonData不是Object类型，则返回false。
    /// </summary>
    /// <param name="key"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool Container(string key, JsonData data)
    {
      if (key == null || data == null)
      {
        return false;
      }

        return Container(key, data, KeyMatchType.CaseSensitive);
    }

    /// <summary>
    /// 判断JsonData中是否包含指定的Key，可以指定匹配模式。
    /// 
    /// 如果当前JsonData不是Object类型，则返回false。
    /// </summary>
    /// <param name="key"></param>
    /// <param name="data"></param>
    /// <param name="type">匹配模式：CaseInsensitive（忽略大小写）、CaseSensitive（区分大小写）。</param>
    /// <returns></returns>
    public static bool Container(string key, JsonData data, KeyMatchType type)
    {
        if (string.IsNullOrEmpty(key) || data == null)
        {
            return false;
        }
        if (data.IsArray)
        {
            return false;
        }

        if ((data.IsObject) && (data is IDictionary))
        {
            IDictionary dic = data as IDictionary;
            if (dic != null)
            {
                if (type == KeyMatchType.CaseSensitive)
                {
                    return dic.Contains(key);
                }
                else if (type == KeyMatchType.CaseInsensitive)
                {
                    if (dic.Count != 0)
                    {
                        // Case-insensitive mode walks the keys, advancing the enumerator once per
                        // entry and comparing while ignoring case. A key Name therefore matches a
                        // stored name, and the walk stops at the first hit.
                        var count = dic.Keys.GetEnumerator();

                        for (int i = 0; i < dic.Count; i++)
                        {
                            count.MoveNext();
                            if (count.Current.Equals(null))
                            {
                                continue;
                            }

                            string temp = count.Current.ToString();
                            if (string.Compare(temp, key, true) == 0)
                            {
                                return true;
                            }
                        }

                    }
                }
            }
        }

        // Reached for a non-object, an empty dictionary, or a key that matches no entry.
        return false;
    }

    /// <summary>
    /// 是否空数组
    /// </summary>
    public static bool IsEmptyArray(string value)
    {
        // Only leading and trailing whitespace is trimmed, so " [] " counts as empty but "[ ]"
        // does not.
        return string.Compare(value.Trim(), "[]", true) == 0;
    }
}
