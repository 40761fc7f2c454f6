/*
 * Scene root holding the sociaty panels. Awake publishes it through the static mIns, which the
 * other components read, and starts the hall sound.
 */
using UnityEngine;

public class SociatyScene : MonoBehaviour {
	public static SociatyScene mIns;

    public CannotClick cannotClick;
	public ContextMenu contextMenu;
	public SociatyCreate sociatyCreate;
	public SkillListController skillList;
	public SociatyDetailController sociatyDetail;
	public SociatyController mySociaty;
	public SociatyRankController sociatyRank;
    public TotalMemberList totalMemberList;
    public SociatyHelp help;

	void Awake()
	{
		mIns = this;

		GetPlayerInfos.mInstance.PlaySound("S_Hall01");
	}
}
