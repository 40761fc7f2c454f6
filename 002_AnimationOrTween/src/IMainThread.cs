/*
 * Declares a runner for callbacks, with or without a data argument, and for coroutines, holding
 * two player GameObjects and a coroutine that posts a Hashtable to a page and method and returns a
 * string.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public interface IMainThread
{
    void Invoke(Action<object> handler,object data);
    void Invoke(SimpleDelegate handler);
    Coroutine StartCoroutine(IEnumerator routine);
    void DontDestroyOnLoadPlayer(GameObject go);
    GameObject Player_F { get; set; }
    GameObject Player_M { get; set; }
    IEnumerator WaitLoadDBCode(string page, string method, Hashtable postvalue, Action<string> result);
}
