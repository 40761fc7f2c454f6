/*
 * Contract for a store panel that loads its data, reporting success, and refreshes money.
 */
using DB.Model;
using UnityEngine;


public interface IStoreManager
{
    bool isShow { get; set; }
    bool LoadDB();
    void RefreshMoney();
}
