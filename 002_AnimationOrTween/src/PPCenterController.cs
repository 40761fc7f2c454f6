/*
 * Shows a button only in the VersopnPP player version; clicking it opens Bonjour's center view.
 */
using UnityEngine;

public class PPCenterController : MonoBehaviour
{
    void Awake()
    {
        // In any other version the whole object is destroyed, so Start never registers the click.
        if (Manager.Player.Version != PlayerVersion.VersopnPP)
            Destroy(this.gameObject);
    }
    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick += PPCenterClick;
    }

    private void PPCenterClick(GameObject go)
    {
        Bonjour.showCenterView();
    }
}
