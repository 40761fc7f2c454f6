/*
 * Pairs a one-argument callback with a value fixed at construction, so Invoke runs the callback
 * with that same value every time.
 */
using System;

/// <summary>
/// 有参数执行类：RUNTIME
/// </summary>
internal class InvokeInforParam : IInvoke
{
    private readonly Action<object> _handler;
    private readonly object _data;

    public InvokeInforParam(Action<object> callBack, object param)
    {
        this._handler = callBack;
        this._data = param;

    }

    public void Invoke()
    {
        _handler.Invoke(_data);
    }
}
