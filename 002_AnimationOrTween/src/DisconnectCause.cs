/// <summary>
/// Disconnect reasons as numeric codes; the values are fixed, so declaration order does not follow
/// numeric order.
/// </summary>
public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    TimeoutDisconnect = 1040,//超时断开
    InternalReceiveException = 1039,
    DisconnectByServer = 1041,//被服务端断开（不确定)
    DisconnectByServerLogic = 1043,//被服务端逻辑代码断开
    DisconnectByServerUserLimit = 1042,//被服务端人数限制断开
    Exception = 1026//异常断开
}
