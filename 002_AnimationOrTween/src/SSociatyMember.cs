/// <summary>
/// Value record for one member; SociatyMemberItem.SetItem copies each field into its display
/// properties.
/// </summary>
public struct SSociatyMember
{
    public string NickName { get; set; }

    public int UserLevel { get; set; }

    public int UserId { get; set; }

    public int CombatPower { get; set; }

    public Gender Gender { get; set; }

    public SociatyAuthority Authority { get; set; }
}
