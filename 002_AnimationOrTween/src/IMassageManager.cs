/*
 * Declares a message-box service whose Show overloads differ by extra message lines, a position or
 * a popup flag, each reporting the user's choice through a callback, plus paired show and hide
 * calls.
 */
using System;

public interface IMassageManager
{
    /// <summary>
    /// Only this overload makes the handler optional; it defaults to null.
    /// </summary>
    void Show(string Message, string OkLabel, string CancelLabel, Action<bool> handler = null);

    void ShowModel(string Message, string OkLabel, string CancelLabel, Action<bool> handler);
    void Show(string Message, string OkLabel, Action<bool> handler);
    void Show(string Message, string Message2, string OkLabel, string CancelLabel, Action<bool> handler);
    void Show(string Message, string OkLabel, string CancelLabel, UnityEngine.Vector3 v3, Action<bool> handler);
    /// <summary>
    /// This overload's callback receives a bool and an int, unlike the bool-only handlers.
    /// </summary>
    void Show(string Message, string Message2, string Message3, string OkLabel, string CancelLabel, bool isPopShow, Action<bool, int> ReNewHandler);
    void Send(string Message, Action<int> handler);
    void InteShow(string Message, Action<bool> handler);
    void InteHide();
    void Model();
    void HideModel();
    void TryOn(bool flag);
}
