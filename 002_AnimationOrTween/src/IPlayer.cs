/*
 * Declares the player profile the game reads and writes: identity and server IDs, bones, task
 * progress as strings and as a Task dictionary, per-channel account fields, chat messages and
 * energy values. It extends ISociaty, so every implementation must also carry the sociaty fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public interface IPlayer : ISociaty
{
    int ID { get; set; }
    string NeckName { get; set; }
    int MyServerID { get; set; }
    int AdminID { get; set; }
    /// <summary>
    /// Bones has only a getter, so callers can change the dictionary's entries but cannot replace
    /// it.
    /// </summary>
    Dictionary<string, string> Bones { get;}
    GameObject GameObject { get; set; }
    /// <summary>
    /// Gender here is a string, not the Gender enum, so comparisons with the enum need a
    /// conversion.
    /// </summary>
    string Gender { get; set; }
    int Ranking { get; set; }
    string Sociaty { get; set; }
    string[] Task { get; set; }
    string TaskTxt { get; set; }
    string[] TaskSubset { get; set; }
    string TaskSubsetTxt { get; set; }
    string HistoryTask { get; set; }
    string[] CurrentTask { get; set; }
    Dictionary<int, DB.Model.Task> Tasks { get; set; }
    int TaskID { get; set; }
    bool IsFB { get; set; }
    string AccountOf91 { get; set; }
    string AccountOfBX { get; set; }
    string AccountOfUC { get; set; }
    string AccountOfDL { get; set; }
    string AccountOfPP { get; set; }
    /// <summary>
    /// AccountOfApp and AccountOfOrigin are ints, while the other AccountOf fields are strings.
    /// </summary>
    int AccountOfApp { get; set;}
    int AccountOfOrigin { get; set; }
    string AccountOfCMN { get; set; }
    string UserName { get; set; }
    int FBID { get; set; }
    PlayerVersion Version { get; set; }
    int AccountID { get; set; }
    int MyCurrentServerID { get; set; }

    string TutoroalIndex { get; set; }
    List<ChatMessage> Messages { get; set; }

    int LoseNumber { get; set; }
    bool IsOneLogin { get; set; }

    int Energy { get; set; }
    int EnergyAddTime { get; set; }
    int Partner { get; set; }
}
