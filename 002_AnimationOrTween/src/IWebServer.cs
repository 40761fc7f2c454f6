/*
 * Declares callback-based loading: a page and method call with Hashtable values yields a string,
 * and resources load as type T or as JSON text, with progress exposed read-only.
 */
using UnityEngine;
using System.Collections;
using System;

public interface IWebServer
{

    void LoadDBCode(string page, string method, Hashtable postvalue, Action<string> result);
    void LoadResources<T>(string reletivePath, bool showProccess, Action<T> handler) where T : UnityEngine.Object;
    void LoadResourcesJson(string reletivePath, bool showProccess, Action<string> handler);
    float LoadObjectProcess { get; }
    string GSAddressDBUrl { get; set; }
}
