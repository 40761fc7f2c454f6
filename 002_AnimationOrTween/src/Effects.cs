/*
 * Plain data record of string paths for a weapon's effects and sounds: general effects, then
 * charge, charge release, cast and hit, each in a normal and an Urber form, plus a crater texture
 * path.
 */
using UnityEngine;

public class Effects
{
    public string WeaponEffectsUrl;

    public string WeaponChargeEffectUrl;

    public string WeaponChargeSoundUrl;

    public string WeaponChargerReleaseEffectUrl;

    public string WeaponChargerReleaseSoundUrl;

    public string WeaponCastEffectUrl;

    public string WeaponCastSoundUrl;

    public string WeaponHitEffectUrl;

    public string WeaponHitSoundUrl;
	
	
	public string WeaponUrberChargeEffectUrl;

    public string WeaponUrberChargeSoundUrl;

    public string WeaponUrberChargeReleaseEffectUrl;

    public string WeaponUrberChargeReleaseSoundUrl;

    public string WeaponUrberCastEffectUrl;

    public string WeaponUrberCastSoundUrl;

    public string WeaponUrberHitEffectUrl;

    public string WeaponUrberHitSoundUrl;

    public string CraterTexUrl;
	
}
