/// <summary>
/// 无参数执行类：RUNTIME
/// </summary>
internal class InvokeIn : IInvoke
{
    private readonly SimpleDelegate _handler;
    public InvokeIn(SimpleDelegate callBack)
    {
        this._handler = callBack;
    }
    /// <summary>
    /// Each call runs the callback given to the constructor again, with no arguments.
    /// </summary>
    public void Invoke()
    {
        _handler.Invoke();
    }
}
