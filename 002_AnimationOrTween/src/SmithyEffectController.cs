/*
 * Places and removes smithing effect prefabs under a container object. ShowEffect instantiates the
 * prefab for the type once per child name, parents it to the container at that child's local
 * position, and for success, failure and equipment waiting plays a sound. Success and failure also
 * raise SmithyTipsController's tip, which the second overload makes optional. HideEffect destroys
 * container children whose names contain the type's marker. Showing turns noColorCollider on and
 * hiding turns it off. The delayed overloads are coroutines.
 */
using UnityEngine;
using System.Collections;

public class SmithyEffectController : MonoBehaviour {

    #region 各种特效
    /// <summary>
    /// 失败
    /// </summary>
    public GameObject effect_Fail;
    /// <summary>
    /// 成功
    /// </summary>
    public GameObject effect_Success;
    /// <summary>
    /// 等待石头
    /// </summary>
    public GameObject effect_Wait_Stone;
    /// <summary>
    /// 等待装备
    /// </summary>
    public GameObject effect_Wait_Equip;
    #endregion

    #region 颜色加深Collider覆盖
    /// <summary>
    /// Switched on by each ShowEffect call and off by each HideEffect call.
    /// </summary>
    public GameObject noColorCollider;
    #endregion

    #region 相关方法
    /// <summary>
    /// 显示效果
    /// </summary>
    /// <param name="effectType">效果类型</param>
    /// <param name="storage">特效父容器</param>
    /// <param name="storageChildNames">父容器下的子容器名称</param>
    public void ShowEffect(SmithyEffectType effectType, GameObject storage, params string[] storageChildNames)
    {
        noColorCollider.SetActiveRecursively(true);

        GameObject effect = null;
        // Sound and tip run inside the loop. ShowEffect(Success, storage, "A", "B") makes two
        // success effects at A and B, plays the sound twice and calls Show(true) twice.
        for (int i = 0; i < storageChildNames.Length; i++)
        {
            switch (effectType)
            {
                case SmithyEffectType.Success:
                    effect = Instantiate(effect_Success) as GameObject;
                    AudioController.Play("S_CP_S");
                    SmithyTipsController.mInstance.Show(true);
                    break;
                case SmithyEffectType.Fail:
                    effect = Instantiate(effect_Fail) as GameObject;
                    AudioController.Play("S_CP_F");
                    SmithyTipsController.mInstance.Show(false);
                    break;
                case SmithyEffectType.Wait_Equip:
                    effect = Instantiate(effect_Wait_Equip) as GameObject;
                    AudioController.Play("S_CP_L");
                    break;
                case SmithyEffectType.Wait_Stone:
                    effect = Instantiate(effect_Wait_Stone) as GameObject;
                    break;
                default:
                    break;
            }

            effect.transform.parent = storage.transform;
            // Each name must resolve to a child of storage. Otherwise FindChild returns null and
            // this line throws after the effect is already parented.
            effect.transform.localPosition = storage.transform.FindChild(storageChildNames[i]).localPosition;
            // A z scale of 0 flattens the effect, while x and y are enlarged 50 times relative to
            // the container.
            effect.transform.localScale = new Vector3(50, 50, 0);
        }
    }

    /// <summary>
    /// 显示效果
    /// </summary>
    /// <param name="effectType">效果类型</param>
    /// <param name="storage">特效父容器</param>
    /// <param name="storageChildNames">父容器下的子容器名称</param>
    public void ShowEffect(SmithyEffectType effectType, GameObject storage,bool isShowTips, params string[] storageChildNames)
    {
        noColorCollider.SetActiveRecursively(true);

        GameObject effect = null;
        for (int i = 0; i < storageChildNames.Length; i++)
        {
            switch (effectType)
            {
                case SmithyEffectType.Success:
                    effect = Instantiate(effect_Success) as GameObject;
                    AudioController.Play("S_CP_S");
                    // This overload differs from the first only in that isShowTips false
                    // suppresses the success or failure tip; the sound still plays.
                    if (isShowTips)
                    {
                        SmithyTipsController.mInstance.Show(true);
                    }
                    break;
                case SmithyEffectType.Fail:
                    effect = Instantiate(effect_Fail) as GameObject;
                    AudioController.Play("S_CP_F");
                    if (isShowTips)
                    {
                        SmithyTipsController.mInstance.Show(false);
                    }
                    break;
                case SmithyEffectType.Wait_Equip:
                    effect = Instantiate(effect_Wait_Equip) as GameObject;
                    AudioController.Play("S_CP_L");
                    break;
                case SmithyEffectType.Wait_Stone:
                    effect = Instantiate(effect_Wait_Stone) as GameObject;
                    break;
                default:
                    break;
            }

            effect.transform.parent = storage.transform;
            effect.transform.localPosition = storage.transform.FindChild(storageChildNames[i]).localPosition;
            effect.transform.localScale = new Vector3(50, 50, 0);
        }
    }

    /// <summary>
    /// 隐藏效果
    /// </summary>
    /// <param name="effectType">效果类型</param>
    /// <param name="storage">特效父容器</param>
    public void HideEffect(SmithyEffectType effectType, GameObject storage)
    {
        noColorCollider.SetActiveRecursively(false);

        // Destroy is deferred until the frame ends, so the forward loop still visits every child
        // while matches are scheduled for removal.
        for (int i = 0; i < storage.transform.childCount; i++)
        {
            switch (effectType)
            {
                case SmithyEffectType.Success:
                    // Matching is by substring, so any child whose name contains the type's marker
                    // is removed, whatever else its name holds.
                    if (storage.transform.GetChild(i).name.Contains("Smith_Success"))
                    {
                        Destroy(storage.transform.GetChild(i).gameObject);
                    }
                    break;
                case SmithyEffectType.Fail:
                    if (storage.transform.GetChild(i).name.Contains("Smith_Fail"))
                    {
                        Destroy(storage.transform.GetChild(i).gameObject);
                    }
                    break;
                case SmithyEffectType.Wait_Equip:
                    if (storage.transform.GetChild(i).name.Contains("Smith_wait_02"))
                    {
                        Destroy(storage.transform.GetChild(i).gameObject);
                    }
                    break;
                case SmithyEffectType.Wait_Stone:
                    if (storage.transform.GetChild(i).name.Contains("Smith_wait_01"))
                    {
                        Destroy(storage.transform.GetChild(i).gameObject);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 延迟隐藏
    /// </summary>
    public IEnumerator HideEffect(SmithyEffectType effectType, GameObject storage, float delay)
    {
        // These overloads are iterators. Calling one without StartCoroutine only creates the
        // enumerator; it neither waits nor shows or hides anything.
        yield return new WaitForSeconds(delay);
        HideEffect(effectType, storage);
    }

    /// <summary>
    /// 延迟显示
    /// </summary>
    public IEnumerator ShowEffect(SmithyEffectType effectType, GameObject storage, float delay, params string[] storageChildNames)
    {
        // A float third argument selects this overload over the immediate one, whose third
        // parameter is the first child name.
        yield return new WaitForSeconds(delay);
        ShowEffect(effectType, storage, storageChildNames);
    }

    /// <summary>
    /// 延迟显示
    /// </summary>
    public IEnumerator ShowEffect(SmithyEffectType effectType, GameObject storage, float delay,bool isShowTips, params string[] storageChildNames)
    {
        yield return new WaitForSeconds(delay);
        ShowEffect(effectType, storage, isShowTips,storageChildNames);
    }

    #endregion

    /// <summary>
    /// Each Awake overwrites this, so it refers to the most recently awakened instance.
    /// </summary>
    public static SmithyEffectController mInstance;
    void Awake()
    {
        mInstance = this;
    }

	// Use this for initialization
	void Start () {
        print(gameObject + "ShowEffectShowEffectShowEffectShowEffect");
	}


}
