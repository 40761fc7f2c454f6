/*
 * Hands out spawn positions from the scene's single registered instance, either by index from the
 * transforms array or from this object's child transforms. The static entry points forward to the
 * instance set in Awake, so Awake must run before they are called. DDBirthPoint walks the array in
 * order, while the parameterless BirthPoint picks children at random without repeats; both record
 * the chosen index in CutIndex.
 */
using UnityEngine;

public class BirthPointsController : MonoBehaviour
{
    public Transform[] transforms;
    private static BirthPointsController MySelf;
    public static int CutIndex;
    public static int DDIndex;

    private readonly object _queueMethodLock = new object();

    private System.Collections.Generic.List<int> indexs = new System.Collections.Generic.List<int>();

    private static int Count = 0;

    // Use this for initialization

    private void Awake( )
    {
        // Count leaves out one child. With 5 children, Count is 4, so random picks range over
        // children 0 to 3.
        Count = this.gameObject.transform.GetChildCount() - 1;
        MySelf = this;
    }

    private void Start( )
    {
        // The sequential handout restarts at element 0 each time this component starts.
        DDIndex = 0;
    }

    public Vector3 DDBirthPoint( )
    {
        // Returns element DDIndex and then advances it; DDIndex never wraps and keeps growing with
        // each call.
        CutIndex = DDIndex;
        Vector3 vec = this.transforms[DDIndex].position;
        DDIndex++;
        return vec;
    }

    public static Vector3 GetBirthPoint(int id)
    {
        return MySelf.BirthPoint(id);
    }

    public Vector3 BirthPoint(int id)
    {
        return this.transforms[id].position;
    }

    public static Vector3 GetBirthPoint( )
    {
        return MySelf.DDBirthPoint();
    }

    /// <summary>
    /// Draws random indices until one is unused and records it. Once all Count indices are used,
    /// the record is cleared and drawing starts again.
    /// </summary>
    public Vector3 BirthPoint( )
    {
        bool flag = true;
        Vector3 vecResult = Vector3.zero;
        lock (_queueMethodLock)
        {
            // Once every index from 0 to Count-1 has been handed out, the record resets so the
            // next round can reuse them.
            if (this.indexs.Count >= Count)
            {
                this.indexs.Clear();
            }
            // Retries until a draw is not in the used list. For example, with Count 4 and indices
            // 0 and 2 used, a draw of 2 repeats the loop, while a draw of 3 is accepted and
            // recorded.
            while (flag)
            {
                bool flag1 = false;
                System.Random r = new System.Random();
                int index = r.Next(0, Count);
                foreach (int a in this.indexs)
                {
                    if (a == index)
                    {
                        flag1 = true;
                        break;
                    }
                }

                if (flag1 == false)
                {
                    flag = false;
                    this.indexs.Add(index);
                    CutIndex = index;
                    vecResult = this.gameObject.transform.GetChild(index).transform.position;
                }
            }

            return vecResult;
        }
    }
}
