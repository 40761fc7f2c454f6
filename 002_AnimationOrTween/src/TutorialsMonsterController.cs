/*
 * Runs one tutorial practice monster. It attaches an animated model, takes a single hit during its
 * own step, plays the hurt clip and then the idle clip, advances TutorialsGameController's Index
 * and starts that step's Finish method, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
public class TutorialsMonsterController : MonoBehaviour
{
    GameObject go;
    public BoneAnimation animation;
    string animationName;

    MiniMap miniMap;
    public int Index;
    void Start()
    {
        go = Instantiate(Resources.Load("Monster/Ani_Mst_01_Prefab")) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = new Vector3(0, -0.4f, 0);
        if (gameObject.transform.position.x > 0)
        {
            go.transform.localRotation = new Quaternion(0, 180, 0, 0);
        }
        // Only the spawn at exactly x 13 (Power's) gets the small model and a 2×2×3 collider;
        // Angle's 13.1 does not match.
        if (gameObject.transform.localPosition.x == 13)
        {
            go.transform.localScale = new Vector3(0.01f, 0.01f, 2);
            gameObject.GetComponent<BoxCollider>().size = new Vector3(2, 2, 3);
        }
        animation = go.GetComponent<BoneAnimation>();
        // Strips the prefix and suffix: Ani_Mst_01_Prefab(Clone) becomes Mst_01, the base for clip
        // names such as Mst_01_H.
        animationName = go.name.Replace("Ani_", string.Empty).Replace("_Prefab(Clone)", string.Empty);
        // Holds TBDragOrbit on this monster until the game controller's MovePlayer hands it back.
        TBDragOrbit.Player = gameObject;
        miniMap = MiniMapManager.mInstance.AddMiniMap(transform, 1, false);
        miniMap.Show();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 2)
        {
            // Hits count only from layer 2, and only while the controller's Index equals this
            // monster's Index or is 5. ishit limits each monster to one hit.
            if (TutorialsGameController.mySelf.Index == Index || TutorialsGameController.mySelf.Index == 5)
            {
                if (!ishit)
                {
                    ishit = true;
                    StartCoroutine(Hit());
                    other.gameObject.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);

                }

            }
        }

    }
    bool ishit = false;
    IEnumerator Hit()
    {
       System.Random rand = new System.Random();
       // Shows a damage number from -50 to -99, because the upper bound of Next is exclusive.
       BloodLabelController.mInstance.Show(0-rand.Next(50, 100), false, gameObject.transform);  
       string name = animationName + "_H";
        if (null != animation && !animation.IsPlaying(name))
        {                       
            animation.CrossFade(name, 0.1f);
        }
        yield return new WaitForSeconds(animation[name].length);
         name = animationName + "_I";
        if (null != animation && !animation.IsPlaying(name))
        {
            animation.CrossFade(name, 0.1f);
        }
        // At 5 Index is not advanced, which leaves the shot step for FinishShot. Example: Fire's
        // monster raises Index from 1 to 2, which starts FinishFire.
        if (TutorialsGameController.mySelf.Index != 5)
        {
            TutorialsGameController.mySelf.Index++;
        }
        if (TutorialsGameController.mySelf.Index == 2)
        {
            StartCoroutine(TutorialsGameController.mySelf.FinishFire());
        }
        else if (TutorialsGameController.mySelf.Index == 3)
        {
            StartCoroutine(TutorialsGameController.mySelf.FinishAngle());
        }
        else if (TutorialsGameController.mySelf.Index == 4)
        {
            StartCoroutine(TutorialsGameController.mySelf.FinishAddPower());
        }
        else if (TutorialsGameController.mySelf.Index == 7)
        {
            StartCoroutine(TutorialsGameController.mySelf.FinishPower());
        }
        miniMap.Hide();
        Destroy(gameObject, 0.2f);


    }
    void Update()
    {

    }
}
