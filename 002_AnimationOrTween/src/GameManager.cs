/*
 * Runs a networked turn-based battle over Photon: it keeps a static list of per-player battle
 * stats, decides whose turn it is, detects when one group is wiped out, shows results, and then
 * sends players back to a lobby or into a rebuilt room. Stats arrive from a web call in
 * GetPlayersInfo. They are copied into Photon player properties and sorted by dexterity, and then
 * GameStart lets the master client announce the first attacker. After each turn, SendTurnOver on
 * the master runs CheckAttackPlayer, which picks the next mover (starting a new round when needed)
 * and broadcasts it through SetPlayerNumAndTurn. CheckIsGameOver broadcasts GameOver, and the
 * result flow continues through BackLittleRoom and the OnLeftRoom/OnJoinedRoom callbacks. Most
 * state changes go out as RPCs so each client's copy of the turn state stays in step.
 */
using UnityEngine;

using System.Collections;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;

/// <summary>
/// Scene component that other classes reach through the static mInstance set in Awake; deriving
/// from Photon.MonoBehaviour gives it the photonView that sends and receives the [RPC] methods
/// below.
/// </summary>
public class GameManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Records why this client is leaving the room; OnLeftRoom and OnDisconnectedFromPhoton branch
    /// on it, and it stays Other until GameOver sets it.
    /// </summary>
    public enum QUITETYPE
    {
        GameOver,
        Disconnect,
        SelfQuit,
        Other
    }

    /// <summary>
    /// Set to the awakening instance in Awake, so it points at the most recently created manager.
    /// </summary>
    public static GameManager mInstance;
    /// <summary>
    /// Index into playerBattleAbility of the current attacker, not a PlayerID.
    /// </summary>
    public int currentTurn;
    private int _currentBigTurn;
    /// <summary>
    /// PlayerID of the current attacker; CheckIsGameOver uses it to pick the winner when both
    /// groups die at once.
    /// </summary>
    public int attackerId;
    /// <summary>
    /// PlayerID whose turn it is. Negative IDs belong to robots (SetPvP flags IsRobot as PlayerID
    /// &lt; 0).
    /// </summary>
    public static int currentPlayerNum = 0;
    /// <summary>
    /// Static, so it is shared by all instances and outlives scene loads until OnDestroy clears it.
    /// Its order matters because currentTurn indexes it: it is sorted by dexterity at the start and
    /// by delay at each new round.
    /// </summary>
    public static List<PlayerBattleAbility> playerBattleAbility = new List<PlayerBattleAbility>();

    public delegate void EventHandler(bool _isLeave);
    /// <summary>
    /// Raised when the current attacker changes; the bool is true only when SetCurrentPlayerNum was
    /// called with _isLeave set.
    /// </summary>
    public event EventHandler OnNumberChange;

    public delegate void TurnHandler(int _turn);
    public event TurnHandler onBigTurnChange;

    public delegate void HPAddHandler(int _group, float _plus);
    /// <summary>
    /// Raised on every client by the GroupHPAdd RPC; this class only relays the change, and
    /// listeners apply it.
    /// </summary>
    public event HPAddHandler onHPAdd;

    public delegate void DeathHandler(int _attackerID, int _defencerID);
    /// <summary>
    /// Raised locally by OnPlayerDeath; no RPC is involved.
    /// </summary>
    public event DeathHandler onPlayerDeath;
    private bool _isGameOver;
    /// <summary>
    /// Value that every Delay is set to when stats load and again at each new round.
    /// </summary>
    public int initialDelay;

    public delegate void GameHandler(bool isGameOver);
    public event GameHandler onGameOver;

    /// <summary>
    /// The setter raises onGameOver on every assignment, even when the value is unchanged.
    /// </summary>
    public bool isGameOver
    {
        get
        {

            return _isGameOver;
        }
        set
        {
            _isGameOver = value;
            if (onGameOver != null)
            {
                onGameOver(_isGameOver);
            }
        }
    }

    public UILabel label_wind;

    /// <summary>
    /// Round counter; a round ends when CheckAttackPlayer finds no one left to move after the
    /// current index.
    /// </summary>
    public int currentBigTurn
    {
        get
        {
            return _currentBigTurn;
        }

        set
        {
            // Assigning the current value returns early, so no event fires.
            if (_currentBigTurn == value)
            {
                return;
            }
            // This holds the number of steps moved. Going from 3 to 5 gives 2, so onBigTurnChange
            // fires twice, both times with 5. A lower value gives a negative count, so the loop
            // fires nothing.
            int oldTurn = value - _currentBigTurn;
            _currentBigTurn = value;
            for (int i = 0; i < oldTurn; i++)
            {
                if (onBigTurnChange != null)
                {
                    onBigTurnChange(value);
                }
            }

        }
    }

    public UILabel label_bigturn;
    /// <summary>
    /// Background tracks; PlayMusic picks one of the two at random.
    /// </summary>
    string[] Sounds = new string[] { "S_Map01", "S_Map02" };

    private string newRoomName;

    /// <summary>
    /// Set true once SetPlayersInfo has copied every matched entry's stats into Photon properties.
    /// </summary>
    public bool getAllPlayerInfo;

    /// <summary>
    /// Counts entries that are alive and not frozen. Unlike CheckNextCanMovePlayer, it does not
    /// require a transform.
    /// </summary>
    public int canMovePlayerCount
    {
        get
        {
            int ret = 0;
            foreach (var pba in playerBattleAbility)
            {
                if (pba.HitPoint > 0 && !pba.isFrezzed)
                {
                    ret += 1;
                }
            }
            return ret;
        }
    }
    /// <summary>
    /// Set in BackLittleRoom when a room leader of group 0 (or group 1 on the next line) is still
    /// in the room.
    /// </summary>
    private bool isGroup0Win;
    private bool isGroup1Win;

    /// <summary>
    /// Default Other means a leave not started by game over or by the player is treated as a
    /// disconnect in OnLeftRoom.
    /// </summary>
    public QUITETYPE quiteType = QUITETYPE.Other;
    public bool isSoundOn = true;

    public AudioSource backAudio;

    /// <summary>
    /// Seconds BackLittleRoom waits before BackLobbySelf sends the player to the lobby as a
    /// fallback.
    /// </summary>
    public float backLobbyTime = 10.8f;
    public int loserGroup;
    /// <summary>
    /// Makes BackLittleRoom run its work only once.
    /// </summary>
    private bool isResultOver;

    /// <summary>
    /// When true, the result flow leaves the room straight away, and OnLeftRoom goes to the lobby
    /// or to FBScene instead of rebuilding the room.
    /// </summary>
    private bool UCModel;

    /// <summary>
    /// Any stored value other than the exact string "False" counts as sound on, including a missing
    /// key, which PlayerPrefs.GetString returns as an empty string.
    /// </summary>
    void Awake()
    {
        mInstance = this;

        if (PlayerPrefs.GetString("IsSoundOn") == "False")
        {
            isSoundOn = false;
        }
        else
        {
            isSoundOn = true;
        }
        PlayMusic();
    }

    /// <summary>
    /// Only the master client refreshes the wind and announces the first attacker; on other clients
    /// this does nothing. After the dexterity sort in SetPlayerInfos, index 0 is the most dexterous
    /// entry.
    /// </summary>
    public void GameStart()
    {
        if (PhotonNetwork.isMasterClient)
        {
            WindController.mInstance.GetCurrentWind();
            photonView.RPC("SetFirstPlayer", PhotonTargets.All, playerBattleAbility[currentTurn].PlayerID);
        }
    }

    [RPC]
    void SetFirstPlayer(int num)
    {
        if (Manager.Player.IsFB)
            return;
        currentPlayerNum = num;
        if (OnNumberChange != null)
        {
            OnNumberChange(false);
        }
    }

    /// <summary>
    /// Sent to the master client only, so the turn advances in one place and then reaches everyone
    /// through SetPlayerNumAndTurn.
    /// </summary>
    public void TurnOver(int myNum)
    {
        photonView.RPC("SendTurnOver", PhotonTargets.MasterClient, myNum);
    }

    [RPC]
    void SendTurnOver(int _num)
    {
        if (Manager.Player.IsFB)
        {
            Manager.FBManager.AttackPlayerEnd(_num);
        }
        else if (!Manager.Player.IsFB)
        {
            if (PlayerInfo.isTutorials && PlayerPrefs.GetInt("TutorialsIndex", 0) == 0)
            {
                StartCoroutine(CheckAttackPlayer());
            }
            else if (!isGameOver && !CheckIsGameOver())
            {
                StartCoroutine(CheckAttackPlayer());
            }
        }
    }

    /// <summary>
    /// A coroutine because a round with no one able to move may be skipped; it yields one frame per
    /// skipped round.
    /// </summary>
    IEnumerator CheckAttackPlayer()
    {


        if (!isGameOver)
        {
            // Steps past the attacker who just finished; the next mover is then searched from this
            // index onward.
            currentTurn++;
            if (currentTurn > playerBattleAbility.Count)
            {
                currentTurn = 0;
                // A new round starts: round counter up, the list re-sorted, then delays reset. The
                // sort runs before the reset, so the new order comes from the Delay values set
                // during the previous round through ChangeDelay.
                currentBigTurn += 1;
                RenewPlayerList();
                ResetDelayAndMobility();
                // If no entry from index 0 can move either, another round is added every frame
                // until one can.
                while (CheckNextCanMovePlayer(currentTurn) == -1)
                {
                    currentTurn = 0;
                    currentBigTurn += 1;
                    RenewPlayerList();
                    ResetDelayAndMobility();
                    yield return 1;
                }
            }
            else
            {
                // Example with three entries: currentTurn goes from 1 to 2. If entry 2 is frozen,
                // CheckNextCanMovePlayer(2) returns -1, so a new round starts from index 0.
                while (CheckNextCanMovePlayer(currentTurn) == -1)
                {
                    currentTurn = 0;
                    currentBigTurn += 1;
                    RenewPlayerList();
                    ResetDelayAndMobility();
                    yield return 1;
                }
            }

            // Turns the search start into the index of the entry that actually moves next.
            currentTurn = CheckNextCanMovePlayer(currentTurn);
            currentPlayerNum = playerBattleAbility[currentTurn].PlayerID;
            // Sends the PlayerID, the index and the round so every client adopts the master's turn
            // state.
            photonView.RPC("SetPlayerNumAndTurn", PhotonTargets.All, currentPlayerNum, currentTurn, currentBigTurn);

            if (label_bigturn)
            {
                // Shows round and index joined by "+", for example "3+1".
                label_bigturn.text = currentBigTurn + "+" + currentTurn;
            }

        }
        yield return 0;
    }

    /// <summary>
    /// Returns the first index at or after _num whose entry is alive, not frozen and has a
    /// transform, or -1 if there is none or _num is past the end. Example: HP values [0, 50, 30]
    /// with _num 0 give 1.
    /// </summary>
    private int CheckNextCanMovePlayer(int _num)
    {
        int ret = -1;
        if (_num < playerBattleAbility.Count)
        {
            for (int i = _num; i < playerBattleAbility.Count; i++)
            {
                if (playerBattleAbility[i].HitPoint > 0 && !playerBattleAbility[i].isFrezzed && playerBattleAbility[i]._transform != null)
                {
                    ret = i;
                    break;
                }
            }
        }
        return ret;

    }

    [RPC]
    void SetPlayerNumAndTurn(int _num, int _turn, int _bigturn)
    {
        attackerId = _num;
        currentPlayerNum = _num;
        currentTurn = _turn;
        currentBigTurn = _bigturn;

        if (OnNumberChange != null)
        {
            OnNumberChange(false);
        }
    }

    /// <summary>
    /// Forces the attacker on all clients; _isLeave is passed on to OnNumberChange.
    /// </summary>
    public void SetAttackPlayer(int num, bool _isLeave)
    {
        photonView.RPC("SetCurrentPlayerNum", PhotonTargets.All, num, _isLeave);
    }

    [RPC]
    void SetCurrentPlayerNum(int _num, bool _isLeave)
    {
        currentPlayerNum = _num;
        attackerId = _num;
        if (OnNumberChange != null)
        {
            OnNumberChange(_isLeave);
        }
    }

    /// <summary>
    /// Only groups 0 and 1 are examined; entries in other groups do not affect the result. Example:
    /// group 0 HP values [0, 0] and group 1 HP values [20, 0] give loseGroup 0.
    /// </summary>
    public bool CheckIsGameOver()
    {
        bool isAllGroup0Die = true;
        bool isAllGroup1Die = true;
        int loseGroup = -100;

        foreach (var pba in playerBattleAbility)
        {
            if (pba.Group == 0)
            {
                if (pba.HitPoint > 0)
                {
                    isAllGroup0Die = false;
                }
            }
            else if (pba.Group == 1)
            {
                if (pba.HitPoint > 0)
                {
                    isAllGroup1Die = false;
                }
            }
        }

        // When both groups are dead at once, the attacker's side wins and the other group loses.
        // If attackerId matches no entry, nothing is set here.
        if (isAllGroup0Die && isAllGroup1Die)
        {
            foreach (var pba in playerBattleAbility)
            {
                if (pba.PlayerID == attackerId)
                {
                    if (pba.Group == 0)
                    {
                        loseGroup = 1;
                    }
                    else
                    {
                        loseGroup = 0;
                    }
                    isGameOver = true;
                    break;
                }
            }
        }
        else if (isAllGroup0Die)
        {
            isGameOver = true;
            loseGroup = 0;
        }
        else if (isAllGroup1Die)
        {
            isGameOver = true;
            loseGroup = 1;
        }

        if (isGameOver)
        {
            // AllBuffered keeps the RPC on the server, so players who join later also receive it.
            photonView.RPC("GameOver", PhotonTargets.AllBuffered, loseGroup);
        }
        return isGameOver;

    }

    [RPC]
    public void GameOver(int _loserGroup)
    {
        quiteType = QUITETYPE.GameOver;
        isGameOver = true;
        if ((int)PhotonNetwork.player.customProperties["group"] == _loserGroup)
        {
            GameOverShowController.mInstance.Show(false);
            AudioController.PlayMusic("S_Lose");
        }
        else
        {
            GameOverShowController.mInstance.Show(true);
            Manager.TaskManager.Trigger(TaskType.WinAllPvPMatch);
            AudioController.PlayMusic("S_Win");
        }

        SetPvPInfo(_loserGroup);

        loserGroup = _loserGroup;

    }
    private void SetPvPInfo(int _loserGroup)
    {
        StartCoroutine(SetPvP(_loserGroup));
    }
    /// <summary>
    /// Builds the ResultGroup pair and shows the PvE or PvP result screen.
    /// </summary>
    public IEnumerator SetPvP(int _loserGroup)
    {
        yield return new WaitForSeconds(5);//游戏动画结束。

        ResultGroup _grouplose = new ResultGroup();
        ResultGroup _groupwin = new ResultGroup();
        int loseNumber = 0;
        _grouplose.Win = false;
        _grouplose.Player1 = null;
        _grouplose.Player2 = null;
        _grouplose.Player3 = null;
        _grouplose.Player4 = null;
        int winNumber = 0;
        _groupwin.Win = true;
        _groupwin.Player1 = null;
        _groupwin.Player2 = null;
        _groupwin.Player3 = null;
        _groupwin.Player4 = null;
        // Entries with a transform are counted per side in list order into slots 1 to 4. The count
        // still rises when an entry is skipped for a zero PlayerID or UserLevel, so that slot
        // stays null. A fifth or later entry on a side is not recorded. Entries without a
        // transform are skipped without being counted.
        foreach (var _pba in playerBattleAbility)
        {
            if (_pba._transform != null)
            {
                if (_pba.Group == _loserGroup)//失败。
                {
                    loseNumber++;
                    if (loseNumber == 1)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _grouplose.Player1 = new ResultPlayer();
                            _grouplose.Player1.PlayerID = _pba.PlayerID;
                            _grouplose.Player1.CurrentLevel = _pba.UserLevel;
                            _grouplose.Player1.CurrentExp = _pba.Exp;
                            _grouplose.Player1.Nickname = _pba.NeckName;
                            _grouplose.Player1.IsRobot = _pba.PlayerID < 0;
                            _grouplose.Player1.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                    else if (loseNumber == 2)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _grouplose.Player2 = new ResultPlayer();
                            _grouplose.Player2.PlayerID = _pba.PlayerID;
                            _grouplose.Player2.CurrentLevel = _pba.UserLevel;
                            _grouplose.Player2.CurrentExp = _pba.Exp;
                            _grouplose.Player2.Nickname = _pba.NeckName;
                            _grouplose.Player2.IsRobot = _pba.PlayerID < 0;
                            _grouplose.Player2.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                    else if (loseNumber == 3)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _grouplose.Player3 = new ResultPlayer();
                            _grouplose.Player3.PlayerID = _pba.PlayerID;
                            _grouplose.Player3.CurrentLevel = _pba.UserLevel;
                            _grouplose.Player3.CurrentExp = _pba.Exp;
                            _grouplose.Player3.Nickname = _pba.NeckName;
                            _grouplose.Player3.IsRobot = _pba.PlayerID < 0;
                            _grouplose.Player3.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                    else if (loseNumber == 4)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _grouplose.Player4 = new ResultPlayer();
                            _grouplose.Player4.PlayerID = _pba.PlayerID;
                            _grouplose.Player4.CurrentLevel = _pba.UserLevel;
                            _grouplose.Player4.CurrentExp = _pba.Exp;
                            _grouplose.Player4.Nickname = _pba.NeckName;
                            _grouplose.Player4.IsRobot = _pba.PlayerID < 0;
                            _grouplose.Player4.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                }
                else//胜利。
                {
                    winNumber++;
                    if (winNumber == 1)
                    {
                        print("KLM---------------1");
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _groupwin.Player1 = new ResultPlayer();
                            _groupwin.Player1.PlayerID = _pba.PlayerID;
                            _groupwin.Player1.CurrentLevel = _pba.UserLevel;
                            _groupwin.Player1.CurrentExp = _pba.Exp;
                            _groupwin.Player1.Nickname = _pba.NeckName;
                            _groupwin.Player1.IsRobot = _pba.PlayerID < 0;
                            _groupwin.Player1.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                    else if (winNumber == 2)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _groupwin.Player2 = new ResultPlayer();
                            _groupwin.Player2.PlayerID = _pba.PlayerID;
                            _groupwin.Player2.CurrentLevel = _pba.UserLevel;
                            _groupwin.Player2.CurrentExp = _pba.Exp;
                            _groupwin.Player2.Nickname = _pba.NeckName;
                            _groupwin.Player2.IsRobot = _pba.PlayerID < 0;
                            _groupwin.Player2.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                    else if (winNumber == 3)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _groupwin.Player3 = new ResultPlayer();
                            _groupwin.Player3.PlayerID = _pba.PlayerID;
                            _groupwin.Player3.CurrentLevel = _pba.UserLevel;
                            _groupwin.Player3.CurrentExp = _pba.Exp;
                            _groupwin.Player3.Nickname = _pba.NeckName;
                            _groupwin.Player3.IsRobot = _pba.PlayerID < 0;
                            _groupwin.Player3.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                    else if (winNumber == 4)
                    {
                        if (_pba.PlayerID != 0 && _pba.UserLevel != 0)
                        {
                            _groupwin.Player4 = new ResultPlayer();
                            _groupwin.Player4.PlayerID = _pba.PlayerID;
                            _groupwin.Player4.CurrentLevel = _pba.UserLevel;
                            _groupwin.Player4.CurrentExp = _pba.Exp;
                            _groupwin.Player4.Nickname = _pba.NeckName;
                            _groupwin.Player4.IsRobot = _pba.PlayerID < 0;
                            _groupwin.Player4.IsDoubleExp = _pba.IsDoubleTime;

                        }
                    }
                }
            }
        }
        // FB mode shows only the winning group, tagged with the room's FBID property.
        if (Manager.Player.IsFB)
        {
            _groupwin.FBID = int.Parse(PhotonNetwork.room.customProperties["FBID"].ToString());
            _groupwin.Win = true;
            isGameOver = true;
            PVEResultController.mInstance.Show(_groupwin);

            // Energy cost by difficulty: 1 costs 10, 2 costs 15, 3 costs 20, and any other value
            // falls back to 10. pveOver limits the deduction to once per manager instance.
            if (GameTimer.mInstance != null && !PlayerInfo.isTutorials && Manager.Player.IsFB && !pveOver)
            {
                int energy = 10;
                if (FBController.difficulty == 1)
                {
                    energy = 10;
                }
                else if (FBController.difficulty == 2)
                {
                    energy = 15;
                }
                else if (FBController.difficulty == 3)
                {
                    energy = 20;
                }
                GameTimer.mInstance.currentEnergy -= energy;
                pveOver = true;
                print("energy=" + GameTimer.mInstance.currentEnergy + "************************2***");
            }
        }
        else
        {
            // Tutorial matches show no PvP result screen.
            if (!PlayerInfo.isTutorials)
            {
                PVPResultController.mInstance.Show(_groupwin, _grouplose);
            }
        }

    }
    private bool pveOver;

    /// <summary>
    /// Called after the results; isResultOver makes the rest run once. The fallback timer starts
    /// first, so the player still reaches the lobby if the room handoff never completes.
    /// </summary>
    public void BackLittleRoom()
    {
        print("BackLittleRoom0");
        if (!isResultOver)
        {
            StartCoroutine(BackLobbySelf(backLobbyTime));
            isResultOver = true;
            if (UCModel)
            {
                print("BackLittleRoom++++UCModel");
                PhotonNetwork.LeaveRoom();
                return;
            }
            // Marks which groups still have their room leader present; NoticeRoomNumber uses these
            // flags to decide who leaves and who follows.
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                print("BackLittleRoom1");
                if ((bool)player.customProperties["isRoomLeader"] && (int)player.customProperties["group"] == 0)
                {
                    isGroup0Win = true;
                }
                if ((bool)player.customProperties["isRoomLeader"] && (int)player.customProperties["group"] == 1)
                {
                    isGroup1Win = true;
                }

            }
            NoticeRoomNumber(isGroup0Win, isGroup1Win);
        }
    }

    /// <summary>
    /// A player whose group leader is gone leaves, and OnLeftRoom then decides where to go. A
    /// leader who is still present tells its own group the stored room ID through JoinRoom, or just
    /// leaves if no roomID is stored. Other players wait for that RPC.
    /// </summary>
    private void NoticeRoomNumber(bool _isGroup0Win, bool _isGroup1Win)
    {
        if ((!_isGroup0Win && (int)PhotonNetwork.player.customProperties["group"] == 0) || (!_isGroup1Win && (int)PhotonNetwork.player.customProperties["group"] == 1))//原房主退掉,其他人一起滚蛋
        {
            print("KLM-----------原房主退掉,其他人返回大厅");
            if (PhotonNetwork.room != null)//新的新房主退掉
            {
                PhotonNetwork.LeaveRoom();
            }
        }
        else if ((bool)PhotonNetwork.player.customProperties["isRoomLeader"])
        {
            print("KLM-----------加入房间");
            if (PlayerInfo.lastRoomInfo.ContainsKey("roomID"))
            {
                photonView.RPC("JoinRoom", PhotonTargets.All, (int)PhotonNetwork.player.customProperties["group"], PlayerInfo.lastRoomInfo["roomID"]);
            }
            else//保护。
            {
                PhotonNetwork.LeaveRoom();
            }

        }
    }

    [RPC]
    void JoinRoom(int _group, string _roomID)
    {
        print("KLM---------JoinRoom");
        if ((int)PhotonNetwork.player.customProperties["group"] == _group)
        {
            newRoomName = _roomID;
            PhotonNetwork.LeaveRoom();
        }

    }

    /// <summary>
    /// Photon callback after leaving. UCModel takes priority. After game over, outside FB mode and
    /// tutorials, with TutorialsIndex at 24 or more, the leader re-creates the room and the others
    /// re-join it. A missing TutorialsIndex key reads as 1, which sends the player to the lobby. A
    /// self quit loads FBScene or LobbyScene. Any other reason only logs.
    /// </summary>
    void OnLeftRoom()
    {

        if (UCModel)
        {
            if (!Manager.Player.IsFB && !PlayerInfo.isTutorials)
            {
                print("ReturnLobby00");
                ReturnLobby();
            }
            else if (Manager.Player.IsFB)
            {
                print("UCModel");
                Application.LoadLevel("FBScene");
            }

            return;
        }

        if (quiteType == QUITETYPE.GameOver)
        {
            if (!Manager.Player.IsFB && !PlayerInfo.isTutorials && PlayerPrefs.GetInt("TutorialsIndex", 1) >= 24)
            {

                if ((bool)PhotonNetwork.player.customProperties["isRoomLeader"])
                {
                    StartCoroutine(ReCreatRoom());
                }
                else
                {
                    StartCoroutine(ReJoinRoom());
                }
            }
            else
            {
                print("lobby返回不对!");
                ReturnLobby();
            }

        }
        else if (quiteType == QUITETYPE.SelfQuit)
        {
            print(Manager.Player.IsFB + "ffffffffffffffff");
            //回到大厅
            if (Manager.Player.IsFB)
            {
                Application.LoadLevel("FBScene");
            }
            else
            {
                Application.LoadLevel("LobbyScene");
            }

        }
        else
        {
            print("已从服务器断开连接！");
        }
    }

    /// <summary>
    /// Fallback return to the lobby after _time seconds. Like any coroutine, it stops if this
    /// object is destroyed first.
    /// </summary>
    public IEnumerator BackLobbySelf(float _time)
    {
        yield return new WaitForSeconds(_time);
        print("未知问题，自己返回lobby");
        ReturnLobby();
    }
    /// <summary>
    /// Setting each room-related custom property to null removes it from the local player.
    /// Tutorials then stay in the current scene, and the others load FBScene or LobbyScene.
    /// </summary>
    public static void ReturnLobby()
    {
        print("ReturnLobby");
        Hashtable ht = new Hashtable();
        ht.Add("position", null);
        ht.Add("group", null);
        ht.Add("userlever", null);
        ht.Add("ID", null);
        ht.Add("isRoomLeader", null);
        PhotonNetwork.player.SetCustomProperties(ht);

        if (PlayerInfo.isTutorials)
        {

            return;
        }

        if (Manager.Player.IsFB)
        {

            Application.LoadLevel("FBScene");
        }
        else
        {
            Application.LoadLevel("LobbyScene");
        }

    }

    /// <summary>
    /// Rebuilds the room from PlayerInfo.lastRoomInfo when it is present; otherwise it uses
    /// defaults, with the player's ID as roomID. The roomID becomes the room name, which lets group
    /// members find it through JoinRoom(newRoomName). pro lists the properties shown in the lobby.
    /// </summary>
    private void CreatRoom()
    {
        print("CreatRoom" + Time.time);


        Hashtable ht = new Hashtable();
        if (PlayerInfo.lastRoomInfo != null)
        {
            ht.Add("robotCount", 0);
            ht.Add("roomName", (string)PlayerInfo.lastRoomInfo["roomName"]);
            ht.Add("password", (string)PlayerInfo.lastRoomInfo["password"]);
            ht.Add("turnTime", (int)PlayerInfo.lastRoomInfo["turnTime"]);
            ht.Add("battleType", (byte)0);
            ht.Add("isGameBegin", false);
            ht.Add("averageLevel", BaseAttributes.UserLevel);//设置roomproperty里面的avergelevel为userlever
            ht.Add("roomID", (string)PlayerInfo.lastRoomInfo["roomID"]);

        }
        else
        {
            ht.Add("robotCount", 0);
            ht.Add("roomName", "巅峰对决,差的就是你！");
            ht.Add("password", (string.Empty));
            ht.Add("turnTime", 30);
            ht.Add("battleType", (byte)0);
            ht.Add("isGameBegin", false);
            ht.Add("averageLevel", BaseAttributes.UserLevel);
            ht.Add("roomID", (string.Empty + Manager.Player.ID));
        }
        string[] pro = { "robotCount", "roomName", "password", "turnTime", "battleType", "isGameBegin", "averageLevel" };
        PhotonNetwork.CreateRoom((string)ht["roomID"], true, true, PlayerInfo.maxPlayerCount, ht, pro);


    }


    /// <summary>
    /// Waits frame by frame until the client is back in the lobby after leaving, so the create call
    /// is not issued earlier.
    /// </summary>
    private IEnumerator ReCreatRoom()
    {
        print("KLM-------------ReCreateRoom");
        while (!PhotonNetwork.insideLobby)
        {
            yield return 1;
        }

        CreatRoom();
    }

    /// <summary>
    /// Retries immediately with the same settings each time creation fails; there is no retry
    /// limit.
    /// </summary>
    void OnPhotonCreateRoomFailed()
    {
        CreatRoom();
        print("OnPhotonCreateRoomFailed");
    }
    /// <summary>
    /// Same lobby wait as ReCreatRoom, then joins the room whose ID the leader sent through
    /// JoinRoom.
    /// </summary>
    private IEnumerator ReJoinRoom()
    {
        print("KLM----------ReJoinRoom");
        while (!PhotonNetwork.insideLobby)
        {
            yield return 1;
        }

        PhotonNetwork.JoinRoom(newRoomName);

        print(newRoomName + "+++++++++++++++++++++++++++");
    }

    /// <summary>
    /// Retries the same name on every failure, for example while the leader has not created the
    /// room yet.
    /// </summary>
    void OnPhotonJoinRoomFailed()
    {
        PhotonNetwork.JoinRoom(newRoomName);

    }

    /// <summary>
    /// Only a join that is part of the post-game flow leads on; joins for any other reason do
    /// nothing here.
    /// </summary>
    void OnJoinedRoom()
    {
        print(quiteType + "++++++++++++++" + isGameOver);
        if (quiteType == QUITETYPE.GameOver && isGameOver)
        {

            LoadLittleRoom();
        }
    }


    private void LoadLittleRoom()
    {
        print("LoadLittleRoom+++++++++++++++++++++++++++" + Time.time);
        // Pauses Photon's incoming message dispatch during the scene change. The flag tells the
        // lobby scene it is a return to the small room. In FB mode or tutorials only these two
        // flags change, and no scene loads.
        PhotonNetwork.isMessageQueueRunning = false;
        PlayerInfo.isBackLittleRoom = true;
        if (!Manager.Player.IsFB && !PlayerInfo.isTutorials)
        {
            Application.LoadLevel("LobbyScene");
        }
    }
    /// <summary>
    /// Writes initialDelay into every Photon player's "Delay" property and every local entry; only
    /// Delay is changed here.
    /// </summary>
    public void ResetDelayAndMobility()
    {
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            Hashtable ht1 = new Hashtable();
            ht1.Add("Delay", initialDelay);
            player.SetCustomProperties(ht1);
        }


        foreach (PlayerBattleAbility pba in playerBattleAbility)
        {
            pba.Delay = initialDelay;
        }
    }
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        print("OnPhotonPlayerConnected");

    }



    /// <summary>
    /// Ascending Delay order, so lower delays act earlier in the new round. List.Sort is not
    /// stable, so entries with equal delays may swap.
    /// </summary>
    void RenewPlayerList()
    {
        playerBattleAbility.Sort(sortbyDelay);
    }

    /// <summary>
    /// The callback unpacks the JSONH response, then deserializes it into an array of dictionaries,
    /// and shows a tip and stops if either step fails. Keys PI, MOB, DEX, CR, HP, DAM, AD and DRA
    /// fill the stats. The maximum mobility and HP start equal to the values read. Entries are
    /// appended, which relies on OnDestroy having emptied the static list.
    /// </summary>
    public void GetPlayersInfo(Hashtable ht)
    {
        Manager.WebServer.LoadDBCode("Player", "PlayerCurrentProps", ht, (val) =>
        {
            string Jsonstr = null;
            try
            {
                Jsonstr = JSONH.unpack(val, false);
            }
            catch (Exception)
            {
                TextTip.mInstance.Show("数据解析出错!");
                return;
            }

            object[] objs = null;
            try
            {
                objs = JsonReader.Deserialize(Jsonstr) as object[];
            }
            catch (Exception)
            {
                TextTip.mInstance.Show("数据解析出错!");
                return;
            }

            for (int i = 0; i < objs.Length; i++)
            {

                Dictionary<string, object> dic = objs[i] as Dictionary<string, object>;
                PlayerBattleAbility PBA = new PlayerBattleAbility();

                PBA.PlayerID = int.Parse(dic["PI"].ToString());

                PBA.InGameMobility = int.Parse(dic["MOB"].ToString());

                PBA.MaxInGameMobility = PBA.InGameMobility;

                PBA.Dexterity = int.Parse(dic["DEX"].ToString());

                PBA.CriticalRate = float.Parse(dic["CR"].ToString());

                PBA.HitPoint = int.Parse(dic["HP"].ToString());

                PBA.MaxHitPoint = PBA.HitPoint;

                PBA.Damage = float.Parse(dic["DAM"].ToString());

                PBA.AbsorbsDamage = float.Parse(dic["AD"].ToString());

                PBA.DrainRate = float.Parse(dic["DRA"].ToString());

                PBA.Delay = initialDelay;
                playerBattleAbility.Add(PBA);

                if (PBA.PlayerID == Manager.Player.ID)
                {
                    // Only the local player's own record is passed on to SociatyController.
                    SociatyController.AddSociatyPlus(dic);
                }




            }
            // Instantiation and SetPlayerInfos start even if the response held no records.
            StartCoroutine(EnterGameScene.mInstance.InstatiatePlayer());
            StartCoroutine(EnterGameScene.mInstance.InstantiateRobote());
            StartCoroutine(SetPlayerInfos());


        });

    }
    /// <summary>
    /// The one-frame wait lets the instantiation coroutines begin first. The dexterity sort must
    /// happen before GameStart, which reads playerBattleAbility[currentTurn]. The 3-second wait
    /// comes before the first attacker is announced.
    /// </summary>
    IEnumerator SetPlayerInfos()
    {
        yield return 1;
        SetPlayersInfo();
        playerBattleAbility.Sort(sortbyDexterity);

        yield return new WaitForSeconds(3f);
        GameStart();
        NoticeFBBegin();

    }
    /// <summary>
    /// Matches Photon players to entries by the "ID" property and publishes the entry's stats to
    /// that player. Entries with no matching Photon player are not published.
    /// </summary>
    public void SetPlayersInfo()
    {
        foreach (var photonPlayer in PhotonNetwork.playerList)
        {
            foreach (var playerAbility in playerBattleAbility)
            {
                if (playerAbility.PlayerID == (int)photonPlayer.customProperties["ID"])
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("InGameMobility", playerAbility.InGameMobility);
                    ht.Add("Dexterity", playerAbility.Dexterity);
                    ht.Add("CriticalRate", playerAbility.CriticalRate);
                    ht.Add("HitPoint", playerAbility.HitPoint);
                    ht.Add("Damage", playerAbility.Damage);
                    ht.Add("AbsorbsDamage", playerAbility.AbsorbsDamage);
                    ht.Add("Delay", playerAbility.Delay);
                    photonPlayer.SetCustomProperties(ht);
                }
            }
        }
        getAllPlayerInfo = true;
    }

    /// <summary>
    /// In FB mode each client registers its own ID with everyone through a buffered RPC, so later
    /// joiners also receive it.
    /// </summary>
    void NoticeFBBegin()
    {
        if (Manager.Player.IsFB)
        {
            AddFbPlayer((int)PhotonNetwork.player.customProperties["ID"]);
        }
    }
    public void AddFbPlayer(int num)
    {
        photonView.RPC("AddPlayer", PhotonTargets.AllBuffered, num);
    }
    [RPC]
    void AddPlayer(int num)
    {
        // Registers the ID under the label "Player_" plus the ID, for example 7 becomes
        // "Player_7".
        Manager.FBManager.Players.Add(num, "Player_" + num);
    }


    /// <summary>
    /// Null entries sort first, then higher Dexterity comes first: comparing 12 with 8 returns -1,
    /// so the 12 goes ahead of the 8.
    /// </summary>
    static int sortbyDexterity(PlayerBattleAbility pba1, PlayerBattleAbility pba2)
    {

        if (pba1 == null)
        {
            if (pba2 == null)
            {
                return 0;
            }
            else
                return -1;

        }
        if (pba2 == null)
        {
            return 1;
        }

        if (pba1.Dexterity > pba2.Dexterity)
        {
            return -1;
        }
        else if (pba1.Dexterity < pba2.Dexterity)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Null entries sort first, then lower Delay comes first: comparing 3 with 5 returns -1, so the
    /// 3 goes ahead of the 5.
    /// </summary>
    static int sortbyDelay(PlayerBattleAbility pba1, PlayerBattleAbility pba2)
    {

        if (pba1 == null)
        {
            if (pba2 == null)
            {
                return 0;
            }
            else
                return -1;

        }
        if (pba2 == null)
        {
            return 1;
        }


        if (pba1.Delay > pba2.Delay)
        {
            return 1;
        }
        else if (pba1.Delay < pba2.Delay)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }


    public void OnGroupHPAdd(int _group, float _rate)
    {
        photonView.RPC("GroupHPAdd", PhotonTargets.All, _group, _rate);
    }

    [RPC]
    void GroupHPAdd(int _group, float _rate)
    {
        if (onHPAdd != null)
        {
            onHPAdd(_group, _rate);
        }
    }


    /// <summary>
    /// Adds HP and caps the result at MaxHitPoint. Example: 80 HP plus 30 with a maximum of 100
    /// gives 100. There is no lower bound.
    /// </summary>
    public void AddPlayerAblityHP(PlayerBattleAbility _pba, int _HP)
    {
        int temp = _pba.HitPoint + _HP;
        if (temp > _pba.MaxHitPoint)
        {
            temp = _pba.MaxHitPoint;
        }
        _pba.HitPoint = temp;
    }
    /// <summary>
    /// Local change with no RPC, applied to the first entry with that ID, so each client has to
    /// call it itself; the mobility and frozen setters below work the same way.
    /// </summary>
    public void ChangePlayerAblityHP(int _ID, int _HP)
    {
        foreach (var pba in playerBattleAbility)
        {
            if (pba.PlayerID == _ID)
            {
                pba.HitPoint = _HP;
                break;
            }
        }
    }

    public void ChangePlayerAblityMobility(int _ID, int _Mobility)
    {
        foreach (var pba in playerBattleAbility)
        {
            if (pba.PlayerID == _ID)
            {
                pba.InGameMobility = _Mobility;
                break;
            }
        }
    }

    public void ChangePlayerAblityIsFrezzed(int _ID, bool _IsFrezzed)
    {
        foreach (var pba in playerBattleAbility)
        {
            if (pba.PlayerID == _ID)
            {
                pba.isFrezzed = _IsFrezzed;
                break;
            }
        }
    }

    /// <summary>
    /// Unlike the HP, mobility and frozen setters, this goes to all clients by RPC, because
    /// sortbyDelay orders the next round by this value.
    /// </summary>
    public void ChangePlayerAblityDelay(int _ID, int _Delay)
    {
        photonView.RPC("ChangeDelay", PhotonTargets.All, _ID, _Delay);
    }
    [RPC]
    void ChangeDelay(int _ID, int _Delay)
    {
        foreach (var pba in playerBattleAbility)
        {
            if (pba.PlayerID == _ID)
            {
                pba.Delay = _Delay;
                break;
            }
        }
    }

    /// <summary>
    /// Only the master broadcasts the swap; calls on other clients only log.
    /// </summary>
    public void ChangePosition(int _attacker, int _defencer)
    {
        print(_attacker + "+++++" + _defencer);
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("ChangeByPOS", PhotonTargets.All, _attacker, _defencer);
        }
    }
    [RPC]
    void ChangeByPOS(int _attacker, int _defencer)
    {
        GameObject attacker = null;
        GameObject defencer = null;
        Synchronization syAttack = null;
        Synchronization syDefence = null;

        foreach (var pba in playerBattleAbility)
        {
            if (pba.PlayerID == _attacker)
            {

                if (pba._transform)
                    attacker = pba._transform.gameObject;

                if (attacker)
                    syAttack = attacker.GetComponent<Synchronization>();
            }
            else if (pba.PlayerID == _defencer)
            {
                if (pba._transform)
                    defencer = pba._transform.gameObject;

                if (defencer)
                    syDefence = defencer.GetComponent<Synchronization>();
            }
        }
        if (syAttack && syDefence)
        {
            Vector3 attackPosition = attacker.transform.position;
            Vector3 attackEuler = attacker.transform.eulerAngles;

            Vector3 defencePosition = defencer.transform.position;
            Vector3 defenceEuler = defencer.transform.eulerAngles;

            syAttack.ChangePositin(defencePosition, defenceEuler, true);
            syDefence.ChangePositin(attackPosition, attackEuler, false);


        }
    }

    /// <summary>
    /// Broadcasts the wind; each client keeps the previous value in last_wind before storing the
    /// new one.
    /// </summary>
    public void NoticeWind(int _wind)
    {
        photonView.RPC("SetWind", PhotonTargets.All, _wind);
    }
    [RPC]
    void SetWind(int _wind)
    {
        WindController.mInstance.last_wind = WindController.mInstance.current_wind;
        WindController.mInstance.current_wind = _wind;
    }

    /// <summary>
    /// Sends the enum as its int value, and SetTexture casts it back on receipt.
    /// </summary>
    public void SetTextureTips(TextureType _tt)
    {
        photonView.RPC("SetTexture", PhotonTargets.All, (int)_tt);
    }

    [RPC]
    void SetTexture(int _tt)
    {
        TextureTipController.Show(((TextureType)_tt), 1f, 1f);
    }

    /***************************************
		  send message to RPC function to add the 
			message to the chat window
	***************************************/
    public void SendChat(string playerid, string playername, string message)
    {
        // Packs the fields into a single string as name^message^id.
        photonView.RPC("ReceiveChat", PhotonTargets.All, playername + "^" + message + "^" + playerid);
    }
    [RPC]
    void ReceiveChat(string message)
    {
        ChatGameController.mySelf.ReceiveMessage(message);
    }

    /// <summary>
    /// Goes to the master, which relays it to the other clients and also shows it locally, so each
    /// client shows it once.
    /// </summary>
    public void SendFace(string playerid, string facekey)
    {
        photonView.RPC("ReceiveFace", PhotonTargets.MasterClient, playerid + "^" + facekey);
    }
    [RPC]
    void ReceiveFace(string message)
    {
        // Clients that receive the relay are not master and do not relay it again.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("ReceiveFace", PhotonTargets.Others, message);
        }
        FaceController.mySelf.ReceiveFace(message);
    }

    /// <summary>
    /// Returns the position of the first living entry with a transform that is not in _group, in
    /// list order.
    /// </summary>
    public Vector3 GetShotPosition(int _group)
    {
        Transform _transform = null;
        foreach (var pba in playerBattleAbility)
        {
            if (pba.Group != _group && pba.HitPoint > 0 && pba._transform != null)
            {
                _transform = pba._transform;
                break;
            }
        }
        return _transform.position;
    }


    /// <summary>
    /// Removes the room properties, clears robots, the static stats list and the stored room info,
    /// so the next battle's GetPlayersInfo starts from an empty list.
    /// </summary>
    public void OnDestroy()
    {
        Hashtable ht = new Hashtable();
        ht.Add("position", null);
        ht.Add("group", null);
        ht.Add("userlever", null);
        ht.Add("ID", null);
        ht.Add("isRoomLeader", null);
        PhotonNetwork.player.SetCustomProperties(ht);


        RobotManager.mInstance.Clear();
        playerBattleAbility.Clear();
        PlayerInfo.lastRoomInfo.Clear();
    }

    public void OnPlayerDeath(int _attackerID, int _defencerID)
    {
        if (onPlayerDeath != null)
        {
            onPlayerDeath(_attackerID, _defencerID);
        }
    }

    void OnDisconnectedFromPhoton()
    {
        // Shown only when the disconnect was not part of game over or a self quit.
        if (TextTip.mInstance != null && quiteType != QUITETYPE.GameOver && quiteType != QUITETYPE.SelfQuit)
            TextTip.mInstance.Show("您已从服务器断开连接!请重启游戏!", -1);

    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Reads the leaver's "ID" property to find their entry.
        StartCoroutine(OnPlyerLeave((int)player.customProperties["ID"]));



    }

    /// <summary>
    /// Marks the leaver as dead by setting HP to 0 and updates their head icon, found by the name
    /// "PlayerHeadIconShow_" plus the ID.
    /// </summary>
    IEnumerator OnPlyerLeave(int _id)//离开
    {

        foreach (PlayerBattleAbility _pba in playerBattleAbility)
        {
            if (_pba.PlayerID == _id)
            {
                _pba.HitPoint = 0;
                GameObject _phs = GameObject.Find("PlayerHeadIconShow_" + _id);
                if (_phs)
                {
                    PlayerHeadIconShow _phi = _phs.GetComponent<PlayerHeadIconShow>();
                    _phi.SetCurretHPValue(0);
                }
                break;
            }
        }
        // If the leaver was the current attacker, the master waits 3 seconds and ends their turn;
        // this also runs CheckIsGameOver, since the leaver's HP is now 0.
        if (PhotonNetwork.isMasterClient && _id == currentPlayerNum)
        {
            yield return new WaitForSeconds(3);
            TurnOver(_id);
        }
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {

        // The new master re-announces the current attacker with _isLeave true only when that
        // attacker has a negative (robot) ID.
        if (PhotonNetwork.isMasterClient && currentPlayerNum < 0)
        {
            SetAttackPlayer(currentPlayerNum, true);
        }


    }

    void PlayMusic()
    {

        // Next(0, 2) returns 0 or 1, one index for each entry in Sounds.
        System.Random ran = new System.Random();
        int RandKey = ran.Next(0, 2);
        string str = Sounds[RandKey];
        AudioController.PlayMusic(str);
    }

    public void SetPlayerDeath(int _id)
    {
        print("SetPlayerDeath0+++++++++++" + _id + "+++" + Time.time);
        // The loop breaks only after a death is shown, so an entry with no synchronization lets
        // the search continue to later entries with the same ID.
        foreach (var pba in playerBattleAbility)
        {
            if (pba.PlayerID == _id)
            {
                print("SetPlayerDeath1++++++++++++++" + _id + pba.synchronization);
                if (pba.synchronization != null)
                {
                    pba.synchronization.DeathShow();
                    break;
                }
            }
        }
    }
}
