/*
 * Pops up a context menu at the mouse, sizes its background to the number of rows, and moves it
 * off screen when hidden. Show toggles the menu: a second call while it is open hides it. A
 * left-button release on a later frame also hides it.
 */
using UnityEngine;

public class ContextMenu : GameComponent
{
    public UIGrid contextMenuUIGrid;
    public UISprite background;
    public GameObject prefab_ContextItem;
    private int shownFrame = -1;
    /// <param name="mousePosition">鼠标的位置</param>
    public void Show(Vector3 mousePosition, int childCount)
    {
        if (!IsShow)
        {
            // Each row is 40 units tall. Three rows give a 150 by 120 background, centred 40 units
            // down.
            background.transform.localScale = new Vector3(150, 40 * childCount, 1);
            background.transform.localPosition = new Vector3(0, -20 * (childCount - 1), 0);
            gameObject.transform.localPosition = new Vector3(mousePosition.x - 300, mousePosition.y - 300, -200);
            IsShow = true;
            shownFrame = Time.frameCount;
        }
        else
        {
            Hide(new Vector3());
        }
    }
    public override void Hide(Vector3 vec3)
    {
        background.transform.localScale = new Vector3(0, 0, 0);
        // Hide ignores its argument and always zeroes the background and moves the menu to world x
        // 1000.
        gameObject.transform.position = new Vector3(1000, 0, 0);
        IsShow = false;
    }
    public void Hide()
    {
        Hide(new Vector3(1000,0,0));
    }
    void Update()
    {
        // The release of the click that opened the menu does not close it.
        if (Input.GetMouseButtonUp(0) && Time.frameCount != shownFrame)
        {
            Hide();
        }
    }
    void FixedUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Hide();
        }
    }
}
