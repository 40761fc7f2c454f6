/*
 * Runs a turn-based monster battle for a networked party. The master client spawns the monster
 * waves, steps the turn order, settles damage and deaths, and decides between more waves, a win or
 * a loss, telling the other clients through Photon RPCs. In Start the master spawns the first
 * monsters and publishes their birth point indices as a player property; the other clients poll
 * for it in Update, spawn matching copies and report back with OtherInit. Once every client has
 * reported, IndexPlayer walks the living players one at a time, then Index walks the Monsters
 * dictionary by position, and the end of that walk sets IndexPlayer back to 0 for the next round.
 * Hits go to the master through YouHitMe, come back to all clients as NoticeHitPoint and lower the
 * shared GameManager.playerBattleAbility list, where monsters are stored under the negative of
 * their MID and players under their positive id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DB.Model;

/// <summary>
/// 副本战斗管理
/// </summary>
public class FBManager : Photon.MonoBehaviour, IFBManager
{
    private bool _isFB;
    /// <summary>
    /// Monsters that take turns, keyed by MID. Index picks them by enumeration position, so the
    /// order of this dictionary decides who acts next. Entries arrive through StartInit,
    /// InitMonster and Add and leave through Death or WhoDeath.
    /// </summary>
    private Dictionary<int, MonsterController> monsters = new Dictionary<int, MonsterController>();
    private Dictionary<int, MonsterController> kqmonsters = new Dictionary<int, MonsterController>();
    /// <summary>
    /// Set in IndexPlayer to the id of the player whose turn it is; it holds -10000 until the first
    /// player turn.
    /// </summary>
    private int defenceMonsterID = -10000;
    public int DefenceMonsterID
    {
        get { return defenceMonsterID; }
        set { defenceMonsterID = value; }
    }
    public Dictionary<int, MonsterController> KqMonsters
    {
        get { return kqmonsters; }
        set { kqmonsters = value; }
    }
    public Dictionary<int, MonsterController> Monsters
    {
        get { return monsters; }
        set { monsters = value; }
    }

    /// <summary>
    /// Maps a player id to the name of that player's GameObject, which GameObject.Find uses when a
    /// monster aims at a player. IndexPlayer counts these entries to decide when the player phase
    /// is over.
    /// </summary>
    private Dictionary<int, string> _players = new Dictionary<int, string>();
    /// <summary>
    /// Dead or departed player ids, used as a set; the string values are never read here. Turn
    /// order, target choice and the win and lose checks all consult it.
    /// </summary>
    private Dictionary<int, string> _playersdeath = new Dictionary<int, string>();
    public Dictionary<int, string> Playersdeath
    {
        get { return _playersdeath; }
        set { _playersdeath = value; }
    }
    /// <summary>
    /// The room's FBID. Subtracting (FBController.difficulty - 1) * FBController.mapCount gives the
    /// map number: FBID 17 at difficulty 2 with 10 maps is map 7, which Start, FullmoveNumFunction
    /// and GameOver handle separately.
    /// </summary>
    int fbid = 1;
    //副本id
    int otherinit = 1;
    //其他玩家完成初始化数量
    private bool isGameStart = true;
    /// <summary>
    /// Set to false on other clients when WhoAttack starts a monster turn, and to true by
    /// AttackPlayerEnd.
    /// </summary>
    public bool IsMonserOver
    {
        get { return isMonserOver; }
        set { isMonserOver = value; }
    }
    private GameObject kq;
    public GameObject Kq
    {
        get { return kq; }
        set { kq = value; }
    }
    /// <summary>
    /// Set by GameOver when every monster is dead and a further wave is due; FullmoveNumFunction
    /// spawns on it and clears it at the first type it spawns.
    /// </summary>
    bool isAllDeath = false;//死亡怪物标记 即全死亡

    private List<int> _deathPlayer = new List<int>();
    public List<int> DeathPlayer
    {
        get { return _deathPlayer; }
        set { _deathPlayer = value; }
    }
    /// <summary>
    /// Queues a dead player, and SatrtDeath applies the queue 0.1 seconds later. Several deaths
    /// inside that window each start a coroutine, but the first one to run handles the whole list
    /// and clears it, so the later ones find it empty.
    /// </summary>
    public List<int> AddDeathPlayer(int id)
    {
        _deathPlayer.Add(id);
        StartCoroutine(WaitDeath());
        return _deathPlayer;
    }
    IEnumerator WaitDeath()
    {
        yield return new WaitForSeconds(0.1f);
        Manager.FBManager.SatrtDeath();
    }

    bool isKill = false;
    public bool IsKill
    {
        get { return isKill; }
        set { isKill = value; }
    }
    /// <summary>
    /// Counts the extra monsters started with the first one when Index launches a kind 1, 3 and 4
    /// group together; it goes back to 0 when the monster phase ends.
    /// </summary>
    private int oneRoundCount = 0;
    public int OneRoundCount
    {
        get { return oneRoundCount; }
        set { oneRoundCount = value; }
    }
    private int oneRoundIndex = 0;
    public int OneRoundIndex
    {
        get { return oneRoundIndex; }
        set { oneRoundIndex = value; }
    }
    /// <summary>
    /// MID of the monster at the current Index when a kind 1, 3 or 4 group is launched.
    /// </summary>
    private int cutTBDragOrbitID = 0;
    public int CutTBDragOrbitID
    {
        get { return cutTBDragOrbitID; }
        set { cutTBDragOrbitID = value; }
    }
    /// <summary>
    /// Head displays keyed by the same ids as playerBattleAbility, so a monster's display sits
    /// under 0 - MID. Bleed updates it and Death destroys it.
    /// </summary>
    private Dictionary<int, PlayerHeadShow> playerHeadShow = new Dictionary<int, PlayerHeadShow>();
    public Dictionary<int, PlayerHeadShow> PlayerHeadShow
    {
        get { return playerHeadShow; }
        set { playerHeadShow = value; }
    }
    /// <summary>
    /// One MonsterMount per monster type of this map, added once in StartInit. FullmoveNumFunction
    /// and GameOver read FullmoveNum from it to decide on later waves, and InitMonster takes the
    /// type's template from it.
    /// </summary>
    private Dictionary<int, MonsterMount> monstersNum = new Dictionary<int, MonsterMount>();//记录每个怪物数量生成
    public Dictionary<int, MonsterMount> MonstersNum
    {
        get { return monstersNum; }
        set { monstersNum = value; }
    }
    private GameObject dan;
    public GameObject Dan
    {
        get { return dan; }
        set { dan = value; }
    }
    /// <summary>
    /// MID to birth point index. It is static, so it outlives this component, and Clear empties it
    /// in Start. The master fills it while spawning and sends it out; other clients read their
    /// spawn positions from it, so both sides must number MIDs the same way.
    /// </summary>
    public static Dictionary<int, int> MonsterTransforms = new Dictionary<int, int>();
    //记录怪物位置 
    public Dictionary<int, string> Players
    {
        get { return _players; }
        set { _players = value; }
    }
    /// <summary>
    /// -1000 means no monster is acting. Index sets it to the Monster.ID of the acting monster (the
    /// last one started when a group goes together), and the end of the monster phase resets it.
    /// </summary>
    public static int CutMonsterID = -1000;//当前攻击者 防止BUG做个验证
    /// <summary>
    /// Number of extra waves map 7 gets when all monsters are dead; fbid7index counts the waves
    /// already spawned.
    /// </summary>
    private int fbid7Num = 2;
    private int fbid7index = 0;
    /// <summary>
    /// Becomes true once GameOver has used the single extra wave on other maps. From then on
    /// FullmoveNumFunction also stops spawning on the FullmoveNum == Count rule.
    /// </summary>
    private bool isrebirthMonster = false;
    private bool isMonserOver = false;




    /// <summary>
    /// Position in Monsters of the monster whose turn it is.
    /// </summary>
    int index = -1;
    /// <summary>
    /// Round counter, raised each time IndexPlayer is set to 0. FullmoveNumFunction and GameOver
    /// compare monster FullmoveNum values with it.
    /// </summary>
    int Count = 0;

    private int indexPlayer = -1;

    /// <summary>
    /// Template of the monster type that InitMonster copies. The master sets it just before the
    /// call; other clients take it from the RPC's last argument.
    /// </summary>
    FBMonsterDetail MonsterDetail = null;

    /// <summary>
    /// True while PlayerOver finds no living player; the Index setter stops walking monsters while
    /// it holds.
    /// </summary>
    bool isPlayerOver = false;


    /// <summary>
    /// Set once the battle is won or lost. After that IndexPlayer and PlayerOver do nothing and
    /// GameOver returns early.
    /// </summary>
    private bool isOver = false;

    /// <summary>
    /// Master only: true until a kind 1, 3 or 4 group has been launched in the current monster
    /// phase; once it is false, later monsters of those kinds skip their turn.
    /// </summary>
    bool isRoundOver = true;//每回合结束

    public int RandomPlayerID
    {
        get { return randomPlayerID; }
        set { randomPlayerID = value; }
    }
    /// <summary>
    /// Id of the player whose turn it is. AttackPlayerEnd only advances the turn when the reporting
    /// id matches, and 0 means the player phase is over.
    /// </summary>
    private int CutAttkPlayerID = 0;
    /// <summary>
    /// True until StartInit has run once on this client. The master clears it in Start, other
    /// clients in Update when the master's property appears.
    /// </summary>
    private bool otherSatrtinti = true;
    /// <summary>
    /// Target player id for the monster acting now. The master chooses it, and other clients copy
    /// it from the WhoAttack message.
    /// </summary>
    private int randomPlayerID = 0;//玩家序号
    /// <summary>
    /// Only the owner of this PhotonView sends the hit to the master client, so the damage roll
    /// happens once.
    /// </summary>
    public void RPCYouHitMe(Hashtable info)
    {
        if (photonView.isMine)
        {
            photonView.RPC("YouHitMe", PhotonTargets.MasterClient, info);
        }

    }

    /// <summary>
    /// Runs on the master and rolls the damage for one hit. Each ability is the first match in
    /// GameManager.playerBattleAbility, or a fresh object when none matches. The hit is attacker
    /// Damage * defender AbsorbsDamage * DistanceRate, doubled when a 0 to 1 roll falls under the
    /// attacker's CriticalRate; for example 100 * 0.8 * 0.5 = 40, or 80 on a critical, then cast to
    /// int.
    /// </summary>
    [RPC]
    public void YouHitMe(Hashtable ht)
    {

        int attackPlayerID = (int)ht["AttackPlayerID"];
        int defencePlayerID = (int)ht["DefencePlayerID"];

        // Stops only when both ids are zero or below, so a hit between a player and a monster
        // passes in either direction.
        if (attackPlayerID <= 0 && defencePlayerID <= 0)
        {
            return;
        }


        PlayerBattleAbility aAbility = new PlayerBattleAbility();
        PlayerBattleAbility bAbility = new PlayerBattleAbility();
        var _aresult = from p in GameManager.playerBattleAbility
                       where p.PlayerID == attackPlayerID
                       select p;
        foreach (var each in _aresult)
        {
            aAbility = each;
            break;
        }
        var _bresult = from p in GameManager.playerBattleAbility
                       where p.PlayerID == defencePlayerID
                       select p;
        foreach (var each in _bresult)
        {
            bAbility = each;
            break;
        }
        float damage = aAbility.Damage * bAbility.AbsorbsDamage * 1f;//攻击力*防御减伤比*减伤*暴击 

        damage *= (float)ht["DistanceRate"];
        bool isCritical = false;
        if (UnityEngine.Random.Range(0f, 1f) < aAbility.CriticalRate)
        {
            damage *= 2f;//一倍伤害
            isCritical = true;
        }
        // DistanceRate is replaced by the rolled HitPoint and isCritical, so every client applies
        // the same number instead of rolling its own.
        ht.Remove("DistanceRate");
        ht.Add("HitPoint", (int)damage);
        ht.Add("isCritical", isCritical);

        // PhotonTargets.All includes the master, so the master also applies the hit through
        // NoticeHitPoint.
        photonView.RPC("NoticeHitPoint", PhotonTargets.All, ht);

    }//攻击的目标 攻击值  传给给我的用户

    /// <summary>
    /// Runs on every client. In this mode, a hit on a monster (id zero or below) that is not a
    /// self-hit shows a floating number at the monster's transform, if it has one; the hit point
    /// loss is applied afterwards.
    /// </summary>
    [RPC]
    public void NoticeHitPoint(Hashtable ht)
    {
        int defencePlayerID = (int)ht["DefencePlayerID"];
        int attackPlayerID = (int)ht["AttackPlayerID"];
        int hitPoint = (int)ht["HitPoint"];
        bool isCritical = (bool)ht["isCritical"];




        if (Manager.Player.IsFB)
        {
            if (defencePlayerID <= 0 && defencePlayerID != attackPlayerID)
            {
                print(defencePlayerID + "-------" + attackPlayerID);
                PlayerBattleAbility aAbility = new PlayerBattleAbility();
                var _aresult = from p in GameManager.playerBattleAbility
                               where p.PlayerID == defencePlayerID
                               select p;
                foreach (var each in _aresult)
                {
                    aAbility = each;
                    break;
                }
                print(aAbility._transform);
                if (aAbility._transform != null)
                {
                    BloodLabelController.mInstance.Show(-hitPoint, isCritical, aAbility._transform);
                }
            }
        }
        // The blood goes after the damage is shown: a killing blow takes the monster out of the list on the
        // master client.
        Manager.FBManager.Bleed(defencePlayerID, (int)hitPoint);
    }


    /// <summary>
    /// Other clients copy the master's big turn counter; the master has already raised its own in
    /// IndexPlayer.
    /// </summary>
    [RPC]
    public void NextRound(int val)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            GameManager.mInstance.currentBigTurn = val;
        }
    }

    /// <summary>
    /// Assigning this drives the player phase on the master. Update sets 0 to begin the battle, the
    /// end of each monster phase sets 0 again, and AttackPlayerEnd adds one when the current player
    /// finishes.
    /// </summary>
    public int IndexPlayer
    {
        get { return indexPlayer; }
        set
        {
            if (isOver)
            {
                return;
            }

            // From the second round on, each step first checks whether every player is dead, which
            // can end the battle.
            if (PhotonNetwork.isMasterClient && Count > 0)
            {
                PlayerOver();
            }

            //玩家回合
            
            if (value == 0)
            {
                // Setting 0 opens a new round: the big turn and Count each go up once, and the
                // other clients receive the new turn value.
                GameManager.mInstance.currentBigTurn++;
                photonView.RPC("NextRound", PhotonTargets.Others, GameManager.mInstance.currentBigTurn);
                Count++;
                Manager.DebugTXT = "回合" + Count;
                print("回合" + Count);
            }
            // Moving past the last position hands the turn to the monsters. With 3 players,
            // AttackPlayerEnd raising 2 to 3 starts Index at 0.
            if (value == _players.Count)
            {
                isKill = true;
                print("--------------------人结束");
                indexPlayer = 0;
                CutAttkPlayerID = 0;

                AttackMonsterStart();
            }
            else
            {
                indexPlayer = value;
                int sk = 0;
                // Counts keys in enumeration order up to the wanted position; only the master
                // names the attacker and calls GameManager.SetAttackPlayer.
                foreach(int keyId in _players.Keys){
                    if (sk == indexPlayer)
                    {
                        if (PhotonNetwork.isMasterClient)
                        {
                            if (!_playersdeath.ContainsKey(keyId))
                            {
                                defenceMonsterID = keyId;
                                print("----------------------tststststtsts" + keyId);
                                CutAttkPlayerID = keyId;
                                GameManager.mInstance.SetAttackPlayer(keyId,false);
                            }
                            else
                            {
                                // A dead player is skipped by setting the next position. With keys
                                // 5, 8 and 9 and player 8 dead, setting 1 moves straight on to 9;
                                // the recursion stops at _players.Count.
                                IndexPlayer++;
                            }
                        }
                        break;
                    }
                    sk++;
                }
            }
        }
    }
    /// <summary>
    /// Guards Index, Death and Add. C# locks are re-entrant on the same thread, so Index setting
    /// itself again inside the lock does not block.
    /// </summary>
    private readonly object _queueMethodLock = new object();
    /// <summary>
    /// Assigning this drives the monster phase. AttackMonsterStart sets 0 on the master, other
    /// clients get the value from WhoAttack, and each value selects a monster by its enumeration
    /// position in Monsters.
    /// </summary>
    public int Index
    {
        get { return index; }
        set
        {
            lock (_queueMethodLock)
            {
                //行动结束判断
                if (PhotonNetwork.isMasterClient)
                {
                    // On the master, each monster step first checks whether every player is dead,
                    // and the step stops if so.
                    PlayerOver();
                }

                if (isPlayerOver)
                {
                    return;
                }


                print(value + "|" + GetMaxKey());
                //战斗结束处理。。。。。。
                index = value;
                UnityEngine.MonoBehaviour.print(index + "-->");
                // The phase ends when the position passes the last monster, or on map 8 as soon as
                // position 2 is reached. Ending resets the group counters, clears TBDragOrbit's
                // Player and Weapon, lets the master spawn any waves now due, and sets IndexPlayer
                // to 0 to start the next round.
                if ((index == 2 && fbid - (FBController.difficulty - 1) * FBController.mapCount == 8) || index >= Monsters.Count)//第八张 只有2个
                {
                    IsKill = false;
                    OneRoundCount = 0;
                    oneRoundIndex = 0;
                    isRoundOver = true;

                    print("--------------------怪结束");

                    TBDragOrbit.Player = null;
                    TBDragOrbit.Weapon = null;

                    if (PhotonNetwork.isMasterClient)
                    {
                        FullmoveNumFunction();
                    }
                    CutMonsterID = -1000;
                    index = 0;
                    IndexPlayer = 0;
                }
                else
                {
                    // Walks Monsters up to the wanted position; a position past the end was
                    // already caught by the Count check above.
                    int sk = 0;
                    foreach (var each in Monsters.Values)
                    {
                        if (sk == index)
                        {
                            if (PhotonNetwork.isMasterClient)
                            {
                                // Once a group of kinds 1, 3 and 4 has been launched in this
                                // phase, later monsters of those kinds move on one position,
                                // because their turn was taken with the group.
                                if (isRoundOver == false)
                                {
                                    if (each.Monster.Mkind == 1 || each.Monster.Mkind == 4 || each.Monster.Mkind==3)//划水
                                    {
                                        Index++;
                                        return;
                                    }
                                }
                            }

                            UnityEngine.MonoBehaviour.print(each.Monster.Mkind);

                            // For each kind the master chooses a target and sends
                            // 'position,code,target' to the others, for example '2,0,5'. Kinds 1,
                            // 3, 4 and unlisted kinds take the nearest living player by x; kinds
                            // 2, 5 and 7 take a random living one. Receivers only use the first
                            // and third fields.
                            if (each.Monster.Mkind == 1)
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    JinRandomPlayer(each);
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",0," + each.cutacctkpalyerid);
                                }
                            }
                            else if (each.Monster.Mkind == 2)//弓箭哥 
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    RandomPlayer();
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",2," + randomPlayerID);
                                }
                            }
                            else if (each.Monster.Mkind == 3)//划水1 随机
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    JinRandomPlayer(each);
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",3," + each.cutacctkpalyerid);
                                }

                            }
                            else if (each.Monster.Mkind == 4)//划水2
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    JinRandomPlayer(each);
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",4," + each.cutacctkpalyerid);
                                }

                            }
                            else if (each.Monster.Mkind == 7)//瞬移
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    RandomPlayer();
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",5," + randomPlayerID);
                                }
                            }
                            else if (each.Monster.Mkind == 5)//boss
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    RandomPlayer();
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",5," + randomPlayerID);
                                }
                            }
                            else
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    JinRandomPlayer(each);
                                    photonView.RPC("WhoAttack", PhotonTargets.Others, index + ",0," + each.cutacctkpalyerid);
                                }
                            }


                            // Kinds 1, 3 and 4 start together: every such monster in Monsters runs
                            // MyStartKill in the same step. The master launches the group once per
                            // phase through isRoundOver, and other clients launch it when
                            // WhoAttack arrives, which the master sends on its first visit only.
                            if (each.Monster.Mkind == 1 || each.Monster.Mkind == 4 || each.Monster.Mkind == 3)//划水
                            {
                                if (PhotonNetwork.isMasterClient)
                                {
                                    if (isRoundOver == false)
                                    {
                                        return;
                                    }
                                    isRoundOver = false;
                                }

                                // isTB marks the first group member, so OneRoundCount ends at the
                                // group size minus one; three such monsters give 2.
                                bool isTB = true;
                                foreach (var mc in Monsters.Values)
                                {
                                    if (mc.Monster.Mkind == 1 || mc.Monster.Mkind == 4 || mc.Monster.Mkind == 3)
                                    {
                                        if (isTB)
                                        {
                                            isTB = false;
                                            cutTBDragOrbitID = each.MID;
                                        }
                                        else
                                        {
                                            OneRoundCount++;
                                        }
                                        CutMonsterID = mc.Monster.ID;
                                        mc.MyStartKill();

                                    }

                                }

                            }
                            else
                            {
                                // Any other kind acts alone.
                                CutMonsterID = each.Monster.ID;
                                each.MyStartKill();
                            }


                            break;
                        }
                        sk++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 数量生成
    /// </summary>
    private void FullmoveNumFunction()
    {
        // Master only: spawns new waves. A type spawns when its FullmoveNum equals the round Count
        // and the extra wave is unused, or when GameOver has set isAllDeath. Because isAllDeath is
        // cleared at the first type it spawns, isAllDeath alone spawns one type per call.
        foreach (int k in monstersNum.Keys)
        {
            if ((monstersNum[k].FullmoveNum == Count && !isrebirthMonster) || (isAllDeath) || (fbid - (FBController.difficulty - 1) * FBController.mapCount == 7 && isAllDeath))
            {
                isAllDeath = false;
                MonsterDetail = monstersNum[k].Monster;
                // The master spawns first with null, which fills MonsterTransforms with this
                // wave's MID to birth index pairs. These go out as 'mid:index' strings, with the
                // type key last so receivers can find the template.
                InitMonster(null);
                object[] objs = new object[MonsterTransforms.Count + 1];
                int i = 0;
                foreach (int j in MonsterTransforms.Keys)
                {
                    objs[i] = j + ":" + MonsterTransforms[j];
                    i++;
                }
                objs[MonsterTransforms.Count] = k;
                photonView.RPC("InitMonster", PhotonTargets.Others, objs);
            }
        }
        // Sets BirthPointsController.DDIndex back to 0 once it reaches 7.
        if (BirthPointsController.DDIndex >= 7)
        {
            BirthPointsController.DDIndex = 0;
        }
    }


    /// <summary>
    /// Spawns MaxMount - MinMount monsters of the MonsterDetail type; MinMount 2 and MaxMount 5
    /// give three. MIDs start at GetMaxKey and count up. The master draws fresh birth points and
    /// records them, while other clients stop at the first MID the master did not record, so
    /// matching MIDs need the same Monsters keys on both sides.
    /// </summary>
    [RPC]
    private void InitMonster(object[] objs)
    {
        // Cleared first so the map holds only this wave; on the master it is what
        // FullmoveNumFunction sends.
        MonsterTransforms.Clear();
        if (objs != null)//非主机必须走这条
        {
            if (!PhotonNetwork.isMasterClient)
            {
                // Every entry except the last is a 'mid:index' pair; the last is the monstersNum
                // key of the type to spawn.
                for (int i = 0; i < objs.Length - 1; i++)
                {
                    string[] num = objs[i].ToString().Split(':');
                    MonsterTransforms.Add(int.Parse(num[0]), int.Parse(num[1]));
                }
                MonsterDetail = monstersNum[int.Parse(objs[objs.Length - 1].ToString())].Monster;
            }
        }
        int mid = GetMaxKey();
        for (int cut = MonsterDetail.MinMount.Value; cut < MonsterDetail.MaxMount.Value; cut++)
        {

            //不等于主机用主机的坐标
            if (!PhotonNetwork.isMasterClient)
            {
                if (!MonsterTransforms.ContainsKey(mid))
                {
                    break;
                }
            }

            GameObject Monster = Instantiate(Resources.Load("Monster")) as GameObject;
            MonsterController m = Monster.GetComponent<MonsterController>();

            m.SetDifficulty(FBController.difficulty);

            m.Monster = new FBMonsterDetail();
            m.Monster.ID = MonsterDetail.ID;          

            m.Monster.AbsorbsDamage = MonsterDetail.AbsorbsDamage;
            m.Monster.BirthPoint = MonsterDetail.BirthPoint;
            m.Monster.CastFx = MonsterDetail.CastFx;
            m.Monster.CastSFX = MonsterDetail.CastSFX;
            m.Monster.Damage = MonsterDetail.Damage;
            m.Monster.FBID = MonsterDetail.FBID;
            m.Monster.HitFx = MonsterDetail.HitFx;
            m.Monster.HitPoint = MonsterDetail.HitPoint;
            m.Monster.HitSFX = MonsterDetail.HitSFX;
            m.Monster.InGameMobility = MonsterDetail.InGameMobility;
            m.Monster.MaxMount = MonsterDetail.MaxMount;
            m.Monster.MinMount = MonsterDetail.MinMount;
            m.Monster.Mkind = MonsterDetail.Mkind;
            m.Monster.MName = MonsterDetail.MName;
            m.Monster.MPerfab = MonsterDetail.MPerfab;
            // Speed is stored at four times the template value, the same as in StartInit.
            m.Monster.Speed = MonsterDetail.Speed * 4;
            m.Monster.WalkSFX = MonsterDetail.WalkSFX;

            m.MID = mid;
            // The master takes the next birth point and records its index under the MID; other
            // clients place the monster at the recorded index instead.
            if (PhotonNetwork.isMasterClient)
            {
                m.Point = BirthPointsController.GetBirthPoint();
                MonsterTransforms.Add(m.MID, BirthPointsController.CutIndex);
            }
            else
            {
                m.Point = BirthPointsController.GetBirthPoint(MonsterTransforms[mid]);
            }
            
            m.ReSetTransform();
            Monsters.Add(m.MID, m);

            mid++;
        }
    }

    public bool IsFB
    {
        get { return _isFB; }
        set { _isFB = value; }
    }

    /// <summary>
    /// 获取它打到谁的Transform
    /// </summary>
    public Vector3 GetPlayerTransform(MonsterController m)
    {

        // Returns the target's position with z set to 0. Kinds 1, 3 and 4 always retarget to the
        // nearest living player. Other kinds keep randomPlayerID from the last random pick unless
        // that player has since died. The target is found by its name in _players.
        if (m.Monster.Mkind == 1 || m.Monster.Mkind == 4 ||m.Monster.Mkind==3)
        {
            JinRandomPlayer(m);
        }
        else
        {
            if (_playersdeath.ContainsKey(randomPlayerID))
            {
                JinRandomPlayer(m);
            }
            else
            {
                m.cutacctkpalyerid = randomPlayerID;
            }

        }
        
        Vector3 x = GameObject.Find(_players[m.cutacctkpalyerid]).transform.position;
        return new Vector3(x.x, x.y, 0);
    }

    /// <summary>
    /// Picks a random living player into randomPlayerID. Dead ids are taken out of _players for the
    /// count and then put back named 'Player_' + id, which also adds dead ids that were not in
    /// _players before. With living players 5 and 9, Next(0, 2) giving 1 maps to id 9. With nobody
    /// alive the range is empty and randomPlayerID is left at 0.
    /// </summary>
    private void RandomPlayer()
    {
        foreach (int val in _playersdeath.Keys)
        {
            _players.Remove(val);
        }
        System.Random ran = new System.Random();
        randomPlayerID = ran.Next(0, _players.Count);
        int k = 0;
        foreach (int id in _players.Keys)
        {
            if (!_playersdeath.ContainsKey(id))
            {
                if (k == randomPlayerID)
                {
                    randomPlayerID = id;
                    break;
                }
                k++;
            }
        }
        foreach (int val in _playersdeath.Keys)
        {
            _players.Add(val, "Player_" + val);
        }
    }
    /// <summary>
    /// Picks the living player nearest to monster m by x and stores it in both m.cutacctkpalyerid
    /// and randomPlayerID. With the monster at x 3 and players at -1 and 6, the distances are 4 and
    /// 3, so the player at 6 is chosen. Only distances under 10000 count; if none qualifies, both
    /// fields keep their old values.
    /// </summary>
    private void JinRandomPlayer(MonsterController m)
    {
        float min = 10000;
        foreach (int id in _players.Keys)
        {
            if (!_playersdeath.ContainsKey(id))
            {
                float dis = GameObject.Find(_players[id]).transform.position.x;
                float cutLength = m.transform.position.x - dis;
                cutLength = cutLength > 0 ? cutLength : -cutLength;
                if (cutLength < min)
                {
                    min = cutLength;
                    m.cutacctkpalyerid = id;
                    randomPlayerID = id;
                }
            }
        }


    }


    /// <summary>
    /// Runs only in this battle mode; otherwise the component disables itself before registering.
    /// It loads the BirthPoints prefab for the map number, registers itself as Manager.FBManager,
    /// and turns the Photon message queue back on so incoming messages are dispatched again.
    /// </summary>
    void Awake()
    {
        if (!Manager.Player.IsFB)
        {
            enabled = false;
            return;
        }
        int cut = int.Parse(PhotonNetwork.room.customProperties["FBID"].ToString()) - (FBController.difficulty - 1) * FBController.mapCount;

        Instantiate(Resources.Load("points/BirthPoints" + cut));

        Manager.FBManager = this;
        PhotonNetwork.isMessageQueueRunning = true;
    }


    /// <summary>
    /// Resets per-battle state, including static fields that would otherwise carry over from an
    /// earlier battle.
    /// </summary>
    private void Clear()
    {

        DeathPlayer.Clear();
        _players.Clear();
        _playersdeath.Clear();
        MonsterTransforms.Clear();
        BirthPointsController.DDIndex = 0;
        CutMonsterID = -1000;
    }

    /// <summary>
    /// Reads the FBID and map number. The master yields once, spawns the first monsters, then
    /// publishes their birth indices as a comma list on its own player properties, for example
    /// '3,0,5'; other clients spawn from that list in Update. On maps other than 7, DDIndex is set
    /// back to 0 afterwards.
    /// </summary>
    IEnumerator Start()
    {
        Clear();
        fbid = int.Parse(PhotonNetwork.room.customProperties["FBID"].ToString());
        PlayerInfo.mapNum = fbid - (FBController.difficulty - 1) * FBController.mapCount;
        Synchronization.tempPlayer = null;
        if (PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(0);//等待自己头像出现

            otherSatrtinti = false;
            StartInit(null);
            string cutmon = string.Empty;
            // The list is read back by position as MID 0, 1, 2 and so on, so its order must follow
            // the MIDs StartInit assigned.
            foreach (int val in MonsterTransforms.Values)
            {
                if (cutmon != string.Empty)
                {
                    cutmon += ",";
                }
                cutmon += val;
            }
            Hashtable a = new Hashtable();
            a.Add("MonsterTransforms", cutmon);
            PhotonNetwork.masterClient.SetCustomProperties(a);

            if (fbid - (FBController.difficulty - 1) * FBController.mapCount != 7)
            {
                BirthPointsController.DDIndex = 0;
            }
        }
    }


    /// <summary>
    /// 怪物朝左
    /// </summary>
    /// <param name="id"></param>
    public void MIsLeft(int id)
    {
        // Sent to the other clients, where RPCMIsLeft sets isLeftRight to 0; MIsRight works the
        // same way with 1.
        photonView.RPC("RPCMIsLeft", PhotonTargets.Others, id);
    }
    /// <summary>
    /// 怪物朝右
    /// </summary>
    /// <param name="id"></param>
    public void MIsRight(int id)
    {
        photonView.RPC("RPCMIsRight", PhotonTargets.Others, id);
    }


    /// <summary>
    /// Other clients only; an unknown MID is ignored.
    /// </summary>
    [RPC]
    public void RPCMIsLeft(int id)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            if (Monsters.ContainsKey(id))
            {
                Monsters[id].isLeftRight = 0;
            }
        }
    }


    [RPC]
    public void RPCMIsRight(int id)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            if (Monsters.ContainsKey(id))
            {
                Monsters[id].isLeftRight = 1;
            }
        }
    }

    /// <summary>
    /// The K key calls GameManager.SetPvP(1). The master starts the battle once, when every client
    /// has reported OtherInit (otherinit starts at 1 for the master), every player is in _players
    /// and FBDescribe reports isStart.
    /// </summary>
    void Update()
    {
        if ((UnityEngine.Input.GetKeyUp(KeyCode.K)))
        {
            StartCoroutine(GameManager.mInstance.SetPvP(1));
        }

        //开启战斗.....
        if (PhotonNetwork.isMasterClient)
        {
            if (isGameStart)
            {
                if (otherinit == PhotonNetwork.playerList.Length && _players.Count == PhotonNetwork.playerList.Length && FBDescribe.mInstance.isStart)
                {
                    Manager.DebugTXT = "stststtst----------";
                    isGameStart = false;
                    IndexPlayer = 0;
                }
            }
        }

        // Other clients wait for the master's MonsterTransforms property and run StartInit once.
        if (!PhotonNetwork.isMasterClient)
        {
            if (otherSatrtinti && PhotonNetwork.masterClient.customProperties.ContainsKey("MonsterTransforms"))
            {
                otherSatrtinti = false;
                StartInit(PhotonNetwork.masterClient.customProperties);
            }
        }
    }

    /// <summary>
    /// 获取最大的键值加一
    /// </summary>
    /// <returns></returns>
    public int GetMaxKey()
    {
        // Returns the largest Monsters key plus one, or 1 when there are no keys or all are zero
        // or below; keys 0, 3 and 4 give 5.
        int cut = 0;
        foreach (int val in monsters.Keys)
        {
            if (val > cut)
            {
                cut = val;
            }
        }
        return cut + 1;
    }
    /// <summary>
    /// Spawns MinMount monsters of every type for this FBID in table order, numbering MIDs from 0.
    /// Other clients first parse the master's comma list into MonsterTransforms. Each type is
    /// recorded once in monstersNum. Kind 6 monsters still take a MID and a birth point, but stay
    /// out of Monsters with their BoxCollider off. Other clients then report to the master through
    /// OtherInit.
    /// </summary>
    [RPC]
    private void StartInit(Hashtable objs)
    {

        if (objs != null)//非主机必须走这条
        {
            if (!PhotonNetwork.isMasterClient)
            {
                // Reads the master's property directly; objs only signals that this is the
                // non-master path.
                string[] num = PhotonNetwork.masterClient.customProperties["MonsterTransforms"].ToString().Split(',');
                for (int i = 0; i < num.Length; i++)
                {
                    MonsterTransforms.Add(i, int.Parse(num[i]));
                }
            }
        }
        int dsf = 0;
        //入口  发现老是少一个怪 预留流动数量
        for (int g = 0; g < GetInfosFromWebServer.fbMonsterDetail.Count; g++)
        {
            if (GetInfosFromWebServer.fbMonsterDetail[g].FBID == fbid)
            {
                ///根据数量判定新增数量
                if (!monstersNum.ContainsKey(GetInfosFromWebServer.fbMonsterDetail[g].ID))
                {
                    monstersNum.Add(GetInfosFromWebServer.fbMonsterDetail[g].ID, new MonsterMount(GetInfosFromWebServer.fbMonsterDetail[g].MaxMount.Value, GetInfosFromWebServer.fbMonsterDetail[g].MinMount.Value, GetInfosFromWebServer.fbMonsterDetail[g].FullmoveNum, GetInfosFromWebServer.fbMonsterDetail[g]));
                }

                for (int cut = 0; cut < GetInfosFromWebServer.fbMonsterDetail[g].MinMount; cut++)
                {
                    GameObject Monster = Instantiate(Resources.Load("Monster")) as GameObject;
                    MonsterController m = Monster.GetComponent<MonsterController>();
                    m.SetDifficulty(FBController.difficulty);
                    m.Monster = new FBMonsterDetail();
                    m.Monster.ID = GetInfosFromWebServer.fbMonsterDetail[g].ID;
                    m.Monster.AbsorbsDamage = GetInfosFromWebServer.fbMonsterDetail[g].AbsorbsDamage;
                    m.Monster.BirthPoint = GetInfosFromWebServer.fbMonsterDetail[g].BirthPoint;
                    m.Monster.CastFx = GetInfosFromWebServer.fbMonsterDetail[g].CastFx;
                    m.Monster.CastSFX = GetInfosFromWebServer.fbMonsterDetail[g].CastSFX;
                    m.Monster.Damage = GetInfosFromWebServer.fbMonsterDetail[g].Damage;
                    m.Monster.FBID = GetInfosFromWebServer.fbMonsterDetail[g].FBID;
                    m.Monster.HitFx = GetInfosFromWebServer.fbMonsterDetail[g].HitFx;
                    m.Monster.HitPoint = GetInfosFromWebServer.fbMonsterDetail[g].HitPoint;
                    m.Monster.HitSFX = GetInfosFromWebServer.fbMonsterDetail[g].HitSFX;
                    m.Monster.InGameMobility = GetInfosFromWebServer.fbMonsterDetail[g].InGameMobility;
                    m.Monster.MaxMount = GetInfosFromWebServer.fbMonsterDetail[g].MaxMount;
                    m.Monster.MinMount = GetInfosFromWebServer.fbMonsterDetail[g].MinMount;
                    m.Monster.Mkind = GetInfosFromWebServer.fbMonsterDetail[g].Mkind;
                    m.Monster.MName = GetInfosFromWebServer.fbMonsterDetail[g].MName;
                    m.Monster.MPerfab = GetInfosFromWebServer.fbMonsterDetail[g].MPerfab;
                    m.Monster.Speed = GetInfosFromWebServer.fbMonsterDetail[g].Speed * 4;
                    m.Monster.WalkSFX = GetInfosFromWebServer.fbMonsterDetail[g].WalkSFX;
                    // Synchronization.tempPlayer takes the ID, Damage and AbsorbsDamage of the
                    // first monster spawned, once per battle, since Start sets it to null.
                    if (Synchronization.tempPlayer == null)
                    {
                        Synchronization.tempPlayer = new PlayerBattleAbility();
                        Synchronization.tempPlayer.PlayerID = m.Monster.ID;
                        Synchronization.tempPlayer.Damage = (float)m.Monster.Damage;
                        Synchronization.tempPlayer.AbsorbsDamage = (float)m.Monster.AbsorbsDamage;
                    }



                    m.MID = dsf;
                    if (PhotonNetwork.isMasterClient)
                    {
                        m.Point = BirthPointsController.GetBirthPoint();
                        MonsterTransforms.Add(dsf, BirthPointsController.CutIndex);
                    }
                    else
                    {
                        m.Point = BirthPointsController.GetBirthPoint(MonsterTransforms[dsf]);
                    }

                    m.ReSetTransform();

                    if (m.Monster.Mkind != 6)
                    {
                        Monsters.Add(dsf, m);
                    }
                    else
                    {
                        BoxCollider bc = Monster.GetComponent<BoxCollider>();
                        bc.enabled = false;
                    }

                    dsf++;
                }
            }
        }


 
        // The master counts these reports in Update to know every client has its monsters.
        if (!PhotonNetwork.isMasterClient)
        {
            photonView.RPC("OtherInit", PhotonTargets.MasterClient, Manager.Player.ID);
        }
    }

    /// <summary>
    /// 更新怪物生命值
    /// </summary>
    /// <param name="MID"></param>
    public void UpdatePlayerBattleAbility(MonsterController m)
    {
        for (int i = 0; i < GameManager.playerBattleAbility.Count; i++)
        {

            if (GameManager.playerBattleAbility[i].PlayerID == 0 - m.MID)
            {

            }
        }
    }

    /// <summary>
    /// 怪生命值初始化
    /// </summary>
    /// <param name="MID"></param>
    public void AddPlayerBattleAbility(MonsterController m)
    {
        // Enters monster m into GameManager.playerBattleAbility under 0 - m.MID with no critical
        // chance, and creates its head display from the monster name, HP and
        // -FBController.difficulty. A display already stored under that id is replaced in the
        // dictionary.
        PlayerBattleAbility pa = new PlayerBattleAbility();
        pa.PlayerID = 0 - m.MID;
        pa.AbsorbsDamage = (float)m.Monster.AbsorbsDamage;
        pa.CriticalRate = 0;
        pa.Damage = (int)m.Monster.Damage;
        pa.Dexterity = 0;
        pa.HitPoint = (int)m.Monster.HitPoint;
        pa.InGameMobility = (int)m.Monster.InGameMobility;
        pa.UserLevel = 0;
        pa._transform = m.transform;
        GameManager.playerBattleAbility.Add(pa);
        PlayerHeadShow cut = PlayerHeadShowController.mInstance.InitialPlayerShow(m.Monster.MName, pa.HitPoint, -FBController.difficulty, m.transform, false);
        if (!PlayerHeadShow.ContainsKey(pa.PlayerID))
        {
            PlayerHeadShow.Add(pa.PlayerID, cut);
        }
        else
        {
            PlayerHeadShow[pa.PlayerID] = cut;
        }
    }

    /// <summary>
    /// Master side of the ready count that Update checks.
    /// </summary>
    [RPC]
    private void OtherInit(int id)
    {
        otherinit++;
    }




    public void GameStart()
    {



    }

    /// <summary>
    /// Prints the number of monster types and the players, and shows the ready count against the
    /// player list.
    /// </summary>
    public void GameStarttset()
    {
        UnityEngine.MonoBehaviour.print("<><><><><>" + monstersNum.Count);
        UnityEngine.MonoBehaviour.print("<<<<<<<<<<<<<<--------Players.Count---" + Manager.FBManager.Players.Count);
        foreach (int key in Manager.FBManager.Players.Keys)
        {
            UnityEngine.MonoBehaviour.print("<<<<<<<<<<<<<<-----------" + key + ":" + Manager.FBManager.Players[key]);
        }
        Manager.DebugTXT = otherinit + "[][][]" + PhotonNetwork.playerList.Length;
    }

    /// <summary>
    /// Master only: opens the monster phase at position 0 with the group flag reset, so a kind 1, 3
    /// or 4 group may launch.
    /// </summary>
    private void AttackMonsterStart()
    {
        if (PhotonNetwork.isMasterClient)
        {
            isRoundOver = true;
            Index = 0;
        }
    }


    /// <summary>
    /// Other clients mark a monster turn as running, take the target from the third field and set
    /// Index to the first field, which replays the master's step so the same monster or group
    /// starts.
    /// </summary>
    [RPC]
    private void WhoAttack(string message)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            Manager.FBManager.IsMonserOver = false;
            isKill = true;
            UnityEngine.MonoBehaviour.print("WhoAttack" + System.DateTime.Now + "---" + message);
            string[] cut = message.Split(',');
            randomPlayerID = int.Parse(cut[2]);
            Index = int.Parse(cut[0]);
        }

    }
    /// <summary>
    /// Other clients receive 'mid,perm': that monster plays its death with perm and leaves
    /// Monsters. An unknown MID is ignored.
    /// </summary>
    [RPC]
    private void WhoDeath(string message)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            UnityEngine.MonoBehaviour.print(message);
            string[] cut = message.Split(',');
            if (Manager.FBManager.Monsters.ContainsKey(int.Parse(cut[0])))
            {
                Manager.FBManager.Monsters[int.Parse(cut[0])].MyDeath(cut[1]);
                Manager.FBManager.Monsters.Remove(int.Parse(cut[0]));
            }
        }
    }

    /// <summary>
    /// Applies the queued player deaths through GameManager.SetPlayerDeath, then empties the queue.
    /// </summary>
    public void SatrtDeath()
    {
        foreach (int p in _deathPlayer)
        {
            UnityEngine.MonoBehaviour.print(p+"ddddddddddddddddddddddddddd");
            GameManager.mInstance.SetPlayerDeath(p);
        }
        _deathPlayer.Clear();
    }


    /// <summary>
    /// Other clients call Add on the monster with that MID, if it exists.
    /// </summary>
    [RPC]
    private void WhoAdd(string message)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            UnityEngine.MonoBehaviour.print(message);
            if (Manager.FBManager.Monsters.ContainsKey(int.Parse(message)))
            {
                Manager.FBManager.Monsters[int.Parse(message)].Add();
            }
        }
    }

    /// <summary>
    /// Called when a player's action ends. Only the master advances, and only for the current
    /// attacker, so a late or repeated report cannot skip a player. IsMonserOver is set on every
    /// client.
    /// </summary>
    public void AttackPlayerEnd(int id)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (id == CutAttkPlayerID)
            {
                IndexPlayer++;
            }
        }
        Manager.FBManager.IsMonserOver = true;
    }

    /// <summary>
    /// Other clients start the Rebirth coroutine of the monster with that MID, if it exists.
    /// </summary>
    [RPC]
    private void WhoRebirth(string message)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            UnityEngine.MonoBehaviour.print(message);
            if (Manager.FBManager.Monsters.ContainsKey(int.Parse(message)))
            {
                StartCoroutine(Manager.FBManager.Monsters[int.Parse(message)].Rebirth());
            }
        }
    }

    public void Rebirth(int MID)
    {
        photonView.RPC("WhoRebirth", PhotonTargets.Others, MID.ToString());
    }

    /// <summary>
    /// Tells the others first, then removes the monster's head display (destroyed after one
    /// second), its Monsters entry and its ability entry, and finally asks GameOver whether the
    /// battle is won. The Monsters entry is only removed here when a head display exists. Removing
    /// the ability first keeps the dying monster from counting as alive.
    /// </summary>
    public void Death(int MID, string perm)
    {
        lock (_queueMethodLock)
        {
            photonView.RPC("WhoDeath", PhotonTargets.Others, MID.ToString() + "," + perm);
            UnityEngine.MonoBehaviour.print(MID + "WhoDeathWhoDeathWhoDeath");
            if (PlayerHeadShow.ContainsKey(0 - MID))
            {
                Destroy(PlayerHeadShow[0 - MID].gameObject, 1);
                PlayerHeadShow.Remove(0 - MID);
                Manager.FBManager.Monsters.Remove(MID);
            }

            // If an id appears more than once, the last match is removed.
            PlayerBattleAbility aAbility = null;
            foreach (PlayerBattleAbility p in GameManager.playerBattleAbility)
            {
                if (p.PlayerID == 0 - MID)
                {
                    aAbility = p;
                }
            }
            if (aAbility != null)
            {

                GameManager.playerBattleAbility.Remove(aAbility);
            }
            GameOver();

        }
    }

    /// <summary>
    /// Adds m to Monsters under key and tells the others to run Add on the monster with MID;
    /// Dictionary.Add throws if key is already present.
    /// </summary>
    public void Add(int MID, int key, MonsterController m)
    {
        lock (_queueMethodLock)
        {
            photonView.RPC("WhoAdd", PhotonTargets.Others, MID.ToString());
            Manager.FBManager.Monsters.Add(key, m);
        }
    }

    /// <summary>
    /// Applies a hit on every client: subtracts point from the first ability entry with this id and
    /// moves its head display by the same amount, ignoring unknown ids. Only the master starts a
    /// monster's death, when HP reaches 0 or below and the monster, found under 0 - id, is still in
    /// Monsters. Player deaths are picked up by PlayerOver.
    /// </summary>
    public void Bleed(int id, int point)
    {
        print("11111111--" + id); 
        PlayerBattleAbility aAbility = null;
        var _aresult = from p in GameManager.playerBattleAbility
                       where p.PlayerID == id
                       select p;
        foreach (var each in _aresult)
        {
            aAbility = each;
            break;
        }
        if(aAbility==null){
            return;
        }
        aAbility.HitPoint = aAbility.HitPoint - point;
        if (PlayerHeadShow.ContainsKey(id))
        {
            PlayerHeadShow[id].AddHP(0 - point);
        }
        if (PhotonNetwork.isMasterClient)
        {
            if (aAbility.HitPoint <= 0 && monsters.ContainsKey(0 - id))
            {
                StartCoroutine(monsters[0 - id].Death("0"));
            }
        }
    }


    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        UnityEngine.MonoBehaviour.print("OnPhotonPlayerConnected");
    }

    /// <summary>
    /// Also runs when the local player leaves. The leaver's ID property is taken out of _players
    /// and marked dead, so turns and targets skip it.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        //自己逃跑也走这
        _players.Remove((int)(player.customProperties["ID"]));
        if (!_playersdeath.ContainsKey((int)(player.customProperties["ID"])))
        {
            _playersdeath.Add((int)(player.customProperties["ID"]), player.customProperties["ID"].ToString());
        }
        if (player.isMasterClient)
        {
            if (PhotonNetwork.isMasterClient)
            {

            }
        }
    }



    /// <summary>
    /// Master only. The battle is won when no ability entry with an id of zero or below has HP
    /// left. Map 7 first gets fbid7Num more waves, so its first two clears spawn waves and the
    /// third clear wins. Other maps get one extra wave if any type's FullmoveNum is at least the
    /// round Count.
    /// </summary>
    private void GameOver()
    {
        // The master client decides the next wave or the win and tells the others (InitMonster, GameOverRPC); a
        // monster's death on another client asked the master for a second wave.
        if (isOver || !PhotonNetwork.isMasterClient)
        {
            return;
        }

        bool isOverBool = true;
        foreach (PlayerBattleAbility s in GameManager.playerBattleAbility)
        {
            if (s.PlayerID <= 0 && s.HitPoint > 0)
            {
                isOverBool = false;
                break;
            }
        }

        if (isOverBool)
        {

            if (fbid - (FBController.difficulty - 1) * FBController.mapCount == 7)
            {
                if (fbid7index >= fbid7Num)
                {
                    isOverBool = true;
                }
                else
                {
                    isOverBool = false;
                    fbid7index++;
                    isAllDeath = true;
                    FullmoveNumFunction();
                }
            }
            else
            {
                foreach (int k in monstersNum.Keys)
                {
                    if (monstersNum[k].FullmoveNum >= Count && !isrebirthMonster)
                    {
                        isrebirthMonster = true;
                        isAllDeath = true;
                        FullmoveNumFunction();
                        isOverBool = false;
                        break;
                    }
                }
            }

        }


        // A win is sent to the others as '1' and shown here.
        if (isOverBool)
        {
            isOver = true;
            print("人胜利。。。。。。。......................................................................");


            photonView.RPC("GameOverRPC", PhotonTargets.Others, "1");
            StartCoroutine(PVEResult(true));
        }

    }

    /// <summary>
    /// Shows the result. A win plays the win music, calls SetPvP(1) and calls TaskManager.Trigger
    /// with the FBID. A loss handles the tutorial task, plays the lose music, then after three
    /// seconds leaves the room and loads FBScene.
    /// </summary>
    private IEnumerator PVEResult(bool flag)
    {

        if (flag)
        {
            GameOverShowController.mInstance.Show(true);
            AudioController.PlayMusic("S_Win");
            StartCoroutine(GameManager.mInstance.SetPvP(1));
            Manager.TaskManager.Trigger(0, fbid.ToString(), 2);
        }
        else
        {
            if (PlayerInfo.isTutorials)
            {
                Manager.TaskManager.Trigger(0, null, 17);
                Manager.Tutorials.SerPrefs();
            }
            GameOverShowController.mInstance.Show(false);
            AudioController.PlayMusic("S_Lose");
            yield return new WaitForSeconds(3);

            PhotonNetwork.LeaveRoom();
            Application.LoadLevelAsync("FBScene");
        }
    }

    /// <summary>
    /// Other clients end the battle with the master's result, where '1' means a win.
    /// </summary>
    [RPC]
    private void GameOverRPC(string val)
    {
        isOver = true;
        bool isbool = false;
        if (val == "1")
        {
            isbool = true;
        }
        StartCoroutine(PVEResult(isbool));
    }


    /// <summary>
    /// Works like GameOverRPC but also sets isPlayerOver, so Index stops walking monsters.
    /// </summary>
    [RPC]
    private void PlayerOverRPC(string val)
    {
        isOver = true;
        isPlayerOver = true;

        bool isbool = false;
        if (val == "1")
        {
            isbool = true;
        }
        StartCoroutine(PVEResult(isbool));
    }
    /// <summary>
    /// 玩家是否死亡完成
    /// </summary>
    public void PlayerOver()
    {
        // Master side of the lose check. isPlayerOver stays true only if no entry with a positive
        // id has HP left. Every other entry, ids of zero or below included, is added to
        // _playersdeath and sent out through RemovePlayer on each call, and receivers ignore
        // repeats. With no living player the loss is sent as '0' and shown here.
        if (isOver)
        {
            return;
        }
        isPlayerOver = true;
        bool isOverBool = true;
        foreach (PlayerBattleAbility s in GameManager.playerBattleAbility)
        {
            if (s.PlayerID > 0 && s.HitPoint > 0)
            {
                isOverBool = false;
                isPlayerOver = false;
            }
            else
            {

                if (!_playersdeath.ContainsKey(s.PlayerID))
                {
                    _playersdeath.Add(s.PlayerID, s.PlayerID.ToString());//先标记
                }
                photonView.RPC("RemovePlayer", PhotonTargets.Others, s.PlayerID.ToString());
            }
        }

        if (isOverBool)
        {
            isOver = true;
            print("人失败。。。。。。。......................................................................");

            photonView.RPC("PlayerOverRPC", PhotonTargets.Others, "0");
            StartCoroutine(PVEResult(false));
        }
    }
    /// <summary>
    /// Other clients mark the id as dead, once.
    /// </summary>
    [RPC]
    private void RemovePlayer(string id)
    {
        if (!PhotonNetwork.isMasterClient)
        {

            if (!_playersdeath.ContainsKey(int.Parse(id)))
            {
                _playersdeath.Add(int.Parse(id), id.ToString());
            }

        }
    }

    /// <summary>
    /// Sends the monster's end x as 'mid,x'; receivers keep their own y and z.
    /// </summary>
    public void EndWalk(MonsterController m)
    {


        photonView.RPC("RPCEndWalk", PhotonTargets.Others, m.MID + "," + m.endV3.x);
    }

    /// <summary>
    /// Other clients set endV3.x of the monster with that MID; an unknown MID is ignored.
    /// </summary>
    [RPC]
    public void RPCEndWalk(string m)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            string[] cutString = m.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (monsters.ContainsKey(int.Parse(cutString[0])))
            {
                monsters[int.Parse(cutString[0])].endV3 = new Vector3(float.Parse(cutString[1]), monsters[int.Parse(cutString[0])].endV3.y, monsters[int.Parse(cutString[0])].endV3.z);
            }
        }
    }
}
