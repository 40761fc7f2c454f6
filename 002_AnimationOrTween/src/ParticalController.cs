/*
 * Spawns particle effect prefabs loaded from Resources under FX/Gen, either attached to a target
 * at a fixed local offset or placed at a world position. A static instance is set in Start, so
 * callers running before Start see null.
 */
using UnityEngine;

public class ParticalController : MonoBehaviour {

    public static ParticalController mInstance;

    // Use this for initialization
    void Start () {
        mInstance = this;
    }

    public GameObject AddPartical(Transform _target, string _name) {

        GameObject particle = Instantiate(Resources.Load("FX/Gen/" + _name, typeof(GameObject))) as GameObject;

        particle.transform.parent = _target;
        // The offset is in the target's local space, so it follows the target's rotation and
        // scale.
        particle.transform.localPosition = new Vector3(0, -0.6f, -0.5f);
        return particle;
    }

    /// <param name="isSetParent">如果要跟随 父类 设置true 如果不用跟随的设置false</param>
    public GameObject AddPartical(Transform _target, string _name, bool isSetParent)
    {

        GameObject particle = Instantiate(Resources.Load("FX/Gen/" + _name, typeof(GameObject))) as GameObject;

        particle.transform.parent = _target;
        particle.transform.localPosition = new Vector3(0, -0.6f, -0.5f);
        if (!isSetParent)
        {
            // Detaching after localPosition was set keeps the world position derived from the
            // target's offset.
            particle.transform.parent = null;
        }
        return particle;
    }

    public GameObject AddPartical(Vector3 _target, string _name)
    {
        GameObject particle = Instantiate(Resources.Load("FX/Gen/" + _name, typeof(GameObject))) as GameObject;
        // No parent is set, so the effect stays at this world position.
        particle.transform.position = _target;
        return particle;
    }
}
