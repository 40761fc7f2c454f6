/*
 * Task contract; Trigger's Parameter and Type are optional, defaulting to null and 0.
 */
using System;
using UnityEngine;

public interface ITaskManager
{
    void Trigger(int TaskID, string Parameter = null, int Type = 0);
    void LevelTrigger();
    void SaveTaskStatus(DB.Model.Task task);
    bool IsTipsShow { get; set; }
}
