/*
 * Internal contract for anything run through one parameterless Invoke call.
 */
using UnityEngine;

internal interface IInvoke
{
    void Invoke();
}
