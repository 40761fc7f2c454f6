/*
 * Spawns the match over Photon. StartGame sets the map and minimap, sends GameManager a table of
 * every room player's ID, a PVE flag and the local ID, then initialises FBDescribe if present.
 * InstatiatePlayer packs the local player's look, equipment, level and guild bonuses into
 * instantiation data and spawns the prefab at a chosen point. InstantiateRobote spawns each robot
 * the same way as a room-owned object.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnterGameScene : Photon.MonoBehaviour
{

    public static EnterGameScene mInstance;
    public int _map = 1;
    public int _count = 2;
    public static GameObject playerGo;
    public string playerPrefabName = "Charprefab";
    public int _posCount = 8;
    /// <summary>
    /// Spawn-point numbers split from the room's "PosString" on '&amp;', indexed by group * 4 +
    /// position.
    /// </summary>
    private string[] posList;

    void Awake()
    {
        mInstance = this;
        // Resumes Photon's message dispatch so queued network messages are processed in this
        // scene.
        PhotonNetwork.isMessageQueueRunning = true;
    }

    public void StartGame()
    {
        CreatMap();
        GetPlayerIDString();
        if (FBDescribe.mInstance != null)
        {
            FBDescribe.mInstance.Init();
        }
    }

    private void CreatMap()
    {
        MapController.mInstance.SetMap(PlayerInfo.mapNum);
        MiniMapManager.mInstance.ShowminiMap();
    }

    private void GetPlayerIDString()
    {
        Hashtable table = new Hashtable();
        // Appending to a null string starts from empty: IDs 7 and 9 give "7,9," and the Remove
        // drops the last comma to "7,9". At least one player must be listed.
        string ids = null;
        foreach (PhotonPlayer item in PhotonNetwork.playerList)
        {
            ids += item.customProperties["ID"] + ",";
        }
        ids = ids.Remove(ids.Length - 1, 1);
        table.Add("PI", ids);
        int isPve = Manager.Player.IsFB ? 1 : 0;
        table.Add("PVE", isPve);
        table.Add("MI", Manager.Player.ID);
        if (GameManager.mInstance != null)
        {
            GameManager.mInstance.GetPlayersInfo(table);
        }
    }

    public IEnumerator InstatiatePlayer()
    {
        object[] _objs = new object[] { Manager.Player.Gender, PlayerInfo._weaponType, PlayerInfo.weaponHas,
        PlayerInfo.equipmentHas, AvartarController.mInstance.WeaponGetSprite(PlayerInfo.weaponHas), PlayerInfo.weapon_ID_Type,Manager.Player.NeckName,
            BaseAttributes.UserLevel,(string)PlayerInfo.equipmentHas["Helm"]+"_"+Manager.Player.Gender,PlayerInfo.partical_string,BaseAttributes.Exp,
            GameTimer.mInstance.IsDoubleExpTimerRun,BaseAttributes.VIPIconName,BaseAttributes.ExtraMobilityIconName,
            BaseAttributes.DoubleExpIconName,Manager.Player.SociatySkillPlus.MobilityPlus,
            Manager.Player.SociatySkillPlus.SmithyPlus,
            Manager.Player.SociatySkillPlus.ExpPlus,
            Manager.Player.SociatySkillPlus.GoldPlus,
            Manager.Player.SociatyLevel,
            Manager.Player.Sociaty};
        print(Manager.Player.Sociaty + " Manager.Player.Sociaty");
        Transform _transform;
        // The tutorial outside a dungeon uses the map's middle point and needs no room data.
        if (!Manager.Player.IsFB && PlayerInfo.isTutorials)
        {
            _transform = MapController.mInstance.GetMidTransform();
        }
        else
        {
            // Yields one frame at a time until the room carries "PosString"; the coroutine waits
            // as long as it is missing.
            while (!PhotonNetwork.room.customProperties.ContainsKey("PosString"))
            {
                yield return 1;
            }
            string _posString = (string)PhotonNetwork.room.customProperties["PosString"];
            posList = _posString.Split('&');
            // Four slots per group: group 1, position 2 gives index 6, and posList[6] is parsed as
            // the spawn number for GetTransform.
            int myPos = (int)PhotonNetwork.player.customProperties["group"] * 4 + (int)PhotonNetwork.player.customProperties["position"];
            int finPos = int.Parse(posList[myPos]);
            _transform = MapController.mInstance.GetTransform(PlayerInfo.mapNum, finPos);
        }
        // The spawned player belongs to this client and receives _objs as instantiation data; it
        // is kept in the static playerGo.
        playerGo = PhotonNetwork.Instantiate(playerPrefabName, _transform.position, Quaternion.identity, 0, _objs);
    }

    public IEnumerator InstantiateRobote()
    {
        // Only the master client spawns bots, and only outside dungeons. Outside the tutorial it
        // relies on posList being filled by InstatiatePlayer running first on this object.
        if (RobotManager.mInstance != null && !Manager.Player.IsFB && PhotonNetwork.isMasterClient &&
            RobotManager.mInstance.robot_list.Count > 0)
        {
            foreach (Robot _rbt in RobotManager.mInstance.robot_list)
            {
                // Rebuilds the robot's stored objs into the player layout, with entry 9 holding
                // the negated slot index: group 1, position 3 gives -7.
                object[] _objs = new object[] { _rbt.objs[0], _rbt.objs[1], _rbt.objs[2], _rbt.objs[3], AvartarController.mInstance.WeaponGetSprite(
                (Hashtable)_rbt.objs[2]), _rbt.objs[18], _rbt.objs[4], _rbt.objs[5], _rbt.objs[10], -((int)_rbt.objs[17] * 4 + (int)_rbt.objs[8]),
                _rbt.objs[11],_rbt.objs[12],_rbt.objs[13],_rbt.objs[14],_rbt.objs[15],_rbt.objs[16],_rbt.objs[17],_rbt.objs[19]};
                Transform _transform;
                if (!Manager.Player.IsFB && PlayerInfo.isTutorials)
                {
                    _transform = MapController.mInstance.GetMidTransform();
                }
                else
                {
                    // Same slot formula as for players, read from objs[17] and objs[8].
                    int myPos = (int)_rbt.objs[17] * 4 + (int)_rbt.objs[8];
                    int finPos = int.Parse(posList[myPos]);
                    _transform = MapController.mInstance.GetTransform(PlayerInfo.mapNum, finPos);
                }
                PhotonNetwork.InstantiateSceneObject(playerPrefabName, _transform.position, Quaternion.identity, 0, _objs);
                // Spaces robot spawns 0.2 s apart.
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
