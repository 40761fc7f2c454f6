using UnityEngine;

public class MiniMap : MonoBehaviour
{
    public Transform target;
    public Transform realMapLeftBottom;
    public Transform realMapRightTop;
    public float miniMapHeight = 85;
    public float miniMapWidth = 143;
    private GameObject miniTarget;
    private GameObject edgeTarget;
    public Transform miniMapParent;
    public float positionX;
    public float positionY;
    public UISprite sprite;

    void Start()
    {
        // Replaces any Inspector-assigned target with this object's own transform, so the marker
        // always follows this object.
        target = transform;
    }

    void Update()
    {
        // Maps the target's x between the two corner transforms onto 0..miniMapWidth, e.g. x=5
        // with corners 0 and 10 gives 0.5*143 = 71.5.
        positionX = (target.position.x - realMapLeftBottom.position.x) / (realMapRightTop.position.x - realMapLeftBottom.position.x) * miniMapWidth;
        // Subtracting 1 puts y in -miniMapHeight..0 with the top at 0, e.g. a fraction of 0.25
        // gives (0.25-1)*85 = -63.75.
        positionY = ((target.position.y - realMapLeftBottom.position.y) / (realMapRightTop.position.y - realMapLeftBottom.position.y) - 1) * miniMapHeight;

        // Moves markers only after AddMiniMap has created one, and only while inside the right and
        // bottom edges; otherwise the marker keeps its last position.
        if (miniTarget != null && positionX <= miniMapWidth && positionY >= -miniMapHeight)
        {
            if (edgeTarget)
            {
                edgeTarget.transform.localPosition = new Vector3(positionX, positionY, 0);
            }

            miniTarget.transform.localPosition = new Vector3(positionX, positionY, 0);
        }
    }

    public void AddMiniMap(int type, bool isMine)
    {
        // Type 0 loads the ally sprite and any other value loads the enemy sprite.
        if (type == 0)
        {
            miniTarget = Instantiate(Resources.Load("Sprite (GUI_MiniMap_Ally)")) as GameObject;
            CheckTarget check = miniTarget.AddComponent<CheckTarget>();
            check.target = transform;
            miniTarget.transform.parent = miniMapParent;
            sprite = miniTarget.GetComponent<UISprite>();
            if (sprite)
            {
                sprite.MakePixelPerfect();
            }
        }
        else
        {
            miniTarget = Instantiate(Resources.Load("Sprite (GUI_MiniMap_Enemy)")) as GameObject;
            CheckTarget check = miniTarget.AddComponent<CheckTarget>();
            check.target = transform;
            miniTarget.transform.parent = miniMapParent;
            sprite = miniTarget.GetComponent<UISprite>();
            if (sprite)
            {
                sprite.MakePixelPerfect();
            }
        }
    }
    public void Hide()
    {
        // Requires AddMiniMap to have set sprite first.
        sprite.enabled = false;
    }
    public void Show()
    {
        sprite.enabled = true;
    }
}
