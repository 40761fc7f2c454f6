/// <summary>
/// Plain value record for one sociaty entry; SociatyRankController fills it from the rank list
/// reply and hands copies to the rank row and the detail panel.
/// </summary>
public struct SSociatyInfo
{
    public int SociatyID { get; set; }

    public int RankNum { get; set; }

    public string SociatyName { get; set; }

    public int SociatyLevel { get; set; }

    public int Prestige { get; set; }

    public string ChairmanNickname { get; set; }

    public int MemberCount { get; set; }

    public int ChairmainID { get; set; }

    public string SociatyMessage {get; set;}
}
