/*
 * Sends an add-friend request with the two player ids under the keys PI and FPI. Once the request
 * returns, it refreshes the contact list and shows a success tip.
 */
using System;
using DB.Model;
using UnityEngine;
using System.Collections;

public class ContactHelper
{
    private static Action<string> aav;
    public static void AddFriend(int myUserId, int friendId)
    {
        Hashtable hashData = new System.Collections.Hashtable();

        hashData.Add("PI", myUserId);
        hashData.Add("FPI", friendId);

        Manager.WebServer.LoadDBCode("Player", "AddFriend", hashData, val =>
        {
            ContactController.My.Reset();
            TextTip.mInstance.Show("操作成功!");
        });
    }
}
