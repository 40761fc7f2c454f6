/*
 * Declares a manager that keeps players and monsters in tables keyed by int and exposes start,
 * end, damage, death and rebirth calls, plus round counters. MonsterController instances reach it
 * through Add, GetPlayerTransform, EndWalk and the two battle-ability methods. Player IDs reach it
 * through Bleed, AttackPlayerEnd, MIsLeft, MIsRight and AddDeathPlayer. Implementations hold all
 * of this as settable properties, so any caller can swap a whole table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IFBManager
{
    bool IsFB { get; set; }//是否副本
    int Index { get; set; }//库克第几轮
    //副本玩家
    Dictionary<int, string> Players { get; set; }

    void GameStart();//游戏开始
    //试玩
    void GameStarttset();
    void AttackPlayerEnd(int id);//玩家退场
    Vector3 GetPlayerTransform(MonsterController m);//获取怪物所要攻击的玩家
    GameObject Dan { get; set; }

    //怪
    Dictionary<int, MonsterMount> MonstersNum { get; set; }//元控制器静态加载数据

    Dictionary<int, MonsterController> Monsters { get; set; }
 
    int GetMaxKey();
    void Death(int MID, string perm);
    /// <summary>
    /// Add takes an MID and a separate key, so a monster's MID and its position in a table need not
    /// match.
    /// </summary>
    void Add(int MID, int key, MonsterController m);

    Dictionary<int, MonsterController> KqMonsters { get; set; }

    void UpdatePlayerBattleAbility(MonsterController m);//更新玩家战力

    void AddPlayerBattleAbility(MonsterController m);//增加玩家战力

    void Bleed(int id, int point);//玩家伤血

    //魔兽ID
    int DefenceMonsterID { get; set; }

    //随机玩家ID
    int RandomPlayerID { get; set; }


    /// <summary>
    /// Receives its data as an untyped Hashtable, so the keys it reads are agreed between the
    /// implementation and its senders.
    /// </summary>
    void RPCYouHitMe(Hashtable info);

    Dictionary<int, PlayerHeadShow> PlayerHeadShow { get; set; }
    GameObject Kq { get; set; }
    void Rebirth(int MID);
    void PlayerOver();

    #region 切图
    //截图ID
    int CutTBDragOrbitID { get; set; }
    //当前轮次
    int OneRoundIndex { get; set; }
    //当前每轮多少组
    int OneRoundCount { get; set; }
    #endregion

    //全员是否死亡
    bool IsKill { get; set; }
    //2复生
    Dictionary<int, string> Playersdeath { get; set; }
    void EndWalk(MonsterController m);

    void SatrtDeath();
    List<int> DeathPlayer { get; set; }
    List<int> AddDeathPlayer(int id);

    void MIsLeft(int id);
    void MIsRight(int id);
    bool IsMonserOver { get; set; }
}
