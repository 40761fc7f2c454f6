/*
 * Builds one case-insensitive regex from a JSON word list loaded through the web server, and uses
 * it to mask or detect those words in text. The constructor's callback fills the static pattern;
 * until that callback runs, or if parsing fails, the pattern stays empty and both methods let all
 * text pass.
 */
using System.Text;
using System.Text.RegularExpressions;
using DB.Model;

/// <summary>
/// 敏感字过滤
/// </summary>
public class FilterManager : IFilterManager
{

    public FilterManager()
    {
        Manager.WebServer.LoadResourcesJson("FilterString.Json", true, val =>
            {
                object[] arrayObject;
                try
                {
                    arrayObject =JsonFx.Json.JsonReader.Deserialize(val) as object[];
                }
                catch (System.Exception)
                {
                    TextTip.mInstance.Show("数据解析出错!");
                    return;
                }

                StringBuilder sb = new StringBuilder();
                // Each word is escaped so that its regex characters match literally, e.g. the word
                // a.b becomes (a\.b)|.
                for (int i = 0; i < arrayObject.Length; i++)
                {
                    var dic = arrayObject[i] as System.Collections.Generic.Dictionary<string, object>;
                    sb.Append("(" + Regex.Escape(dic["t"].ToString()) + ")|");
                }
                sb.Append(@"(\bLALALALALALALALALALALALALALALALA\b)"); //防止空DIC时空匹配可以出现 空字符匹配
                _masterRegex = sb.ToString();
            });
        
    }
    private static string _masterRegex = string.Empty;
	private const char Replacement = '*';

    public string FilterString(string text)
    {
        if (string.IsNullOrEmpty(_masterRegex))
        {
            return text;
        }

        // Each match becomes as many '*' as it has characters, wrapped in the [F7199E] and [-]
        // tags, so a three-letter hit turns into [F7199E]***[-].
        return Regex.Replace(text, _masterRegex, match => "[F7199E]" + new string(Replacement, match.Length) + "[-]", RegexOptions.IgnoreCase);
    }

    public bool ContainIllegalString(string text)
    {
        if (string.IsNullOrEmpty(_masterRegex))
        {
            return false;
        }

        return Regex.IsMatch(text, _masterRegex, RegexOptions.IgnoreCase);
    }


}
