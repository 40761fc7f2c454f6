/*
 * Plain data holder for one player's battle stats and state, with a Transform and Synchronization
 * reference; only Dander has logic.
 */
using UnityEngine;
using DB;

public class PlayerBattleAbility {
	
	
	public int PlayerID;
	

	public	int InGameMobility;
	public	int MaxInGameMobility;
	public	int Dexterity;
	public float CriticalRate;
	public int	 HitPoint;
	public int	MaxHitPoint;
	public float	 Damage;
	public float AbsorbsDamage;
	public float DrainRate;
		public int Group = 100;
	public 	int	 UserLevel;
	public int	 Exp;
	public string NeckName ;
		public Transform _transform;
		public Synchronization synchronization;
	
		public int SkillUseTime = 3;
	
		public int Delay;
		public bool isFrezzed;

	private float _Dander;
		public bool IsDoubleTime;
		
		/// <summary>
		/// The setter clamps into 0 to 1: 1.3 is stored as 1, -0.2 as 0.
		/// </summary>
		public float Dander {
		get {
			return _Dander;
		}
		set {
			if(value> 1f){
				_Dander = 1f;
			}else if(value<0f){
				_Dander = 0f;
			}else{
				_Dander = value;
			}
		}
	}
}
