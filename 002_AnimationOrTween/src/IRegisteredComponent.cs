/*
 * Contract that reports a component's registered base class as a Type.
 */
using UnityEngine;
using System;

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
