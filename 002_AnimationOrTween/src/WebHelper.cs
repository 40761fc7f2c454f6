/*
 * Maps a server status code to a short on-screen tip and returns the same code, so a caller can
 * show feedback and branch on the result in one expression. Any code not listed, including a newly
 * added one, shows the generic unknown-error tip.
 */
using UnityEngine;

public class WebHelper : MonoBehaviour
{
    public static WebServerStatusCode ShowResult(WebServerStatusCode code)
    {
        switch (code)
        {
            case WebServerStatusCode.PostError: TextTip.mInstance.Show("访问服务器出错"); break;
            case WebServerStatusCode.AlreadyHaveSociaty: TextTip.mInstance.Show("您已经有公会了，请先退出该公会！"); break;
            case WebServerStatusCode.NotEnoughMoney: TextTip.mInstance.Show("所需货币不足！"); break;
            case WebServerStatusCode.SociatyNameExist: TextTip.mInstance.Show("公会名称已存在！");break;
            case WebServerStatusCode.Success: TextTip.mInstance.Show("操作成功!");break;
            case WebServerStatusCode.Settled: TextTip.mInstance.Show("请求已被处理！");break;
            case WebServerStatusCode.LevelNotEnough: TextTip.mInstance.Show("等级不够！");break;
            default:TextTip.mInstance.Show("未知错误!"); break;
        }
        return code;
    }
}
