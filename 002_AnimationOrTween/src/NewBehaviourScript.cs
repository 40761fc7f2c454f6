using UnityEngine;

/// <summary>
/// Holds empty placeholder methods only.
/// </summary>
public class NewBehaviourScript : MonoBehaviour {

    //战力提升
    void PowerUpEquipment()
    {

    }
    //合成
    void Login()
    {

    }
    //获取背包
    void GetBaggage()
    {

    }
}
