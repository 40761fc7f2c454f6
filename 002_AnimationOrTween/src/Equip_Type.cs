/// <summary>
/// Equipment slots under their older names. Arms is the weapon slot.
/// </summary>
public static class Equip_Type
{
	public const EquipmentType Arms = EquipmentType.Weapon;
}
