/// <summary>
/// None is 3, not 0, so default(DisconnectStatus) is Kicked.
/// </summary>
public enum DisconnectStatus
{
    Kicked = 0,               //Disconnect from being negated by other identical logins 		被其他同ID登录否定断开
    SwitchAccount = 1,        //Disconnect from returning to login account    				回到登陆帐号而断开
    LoseConnect = 2,          //Lose of connect with server					与服务器失去连接
    None = 3	             //Normal state 正常状态
}
