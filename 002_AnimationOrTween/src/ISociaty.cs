/// <summary>
/// Sociaty membership data; SociatyLevel is get-only, while the other members are settable.
/// </summary>
public interface ISociaty
{
    int SociatyId { get; set; }
    string SociatyMessage { get; set; }
    SociatyAuthority Authority { get; set; }
    int Prestige { get; set; }
    int SociatyLevel { get; }
    DB.Model.SociatySkillPlus SociatySkillPlus { get; set; }
}
