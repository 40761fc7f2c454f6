/*
 * Extension methods that fill an NGUI UIGrid with prefab instances bound to data items, and clear
 * it again. AddItems calls AddItem once per item, in order. Clicking an instance opens its context
 * menu at the mouse position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public static class GameUIGrid {
    /// <summary>
    /// 添加Grid item
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="grid">物品存储的UIGrid </param>
    /// <param name="instance">该物品的预设</param>
    public static T AddItem<T,U>( this UIGrid grid, GameObject instance, U item ) where T : Component , IGameItem<U> {
        // Flags the grid to lay out its children again, which picks up the new child.
        grid.repositionNow = true;
        GameObject go = UnityEngine.Object.Instantiate( instance ) as GameObject;
        go.transform.parent		= grid.transform;
        go.transform.localScale	= new Vector3(1,1,1);
        go.transform.localPosition = new Vector3( 0, 0, -2 );
        T TClass = go.GetComponent<T>();
        TClass.SetItem( item );
        
        UIEventListener.Get(go).onClick += ( ( o ) => {
            TClass.OnCentextMenu( Input.mousePosition );
        } );
        
        return TClass;
    }

    /// <summary>
    /// 添加一系列物品
    /// </summary>
    /// <returns>The items.</returns>
    /// <param name="grid">物品存储的UIGrid </param>
    /// <param name="instance">该物品的预设</param>
    /// <param name="items">所添加物品的列表</param>
    public static List<T> AddItems<T,U>( this UIGrid grid, GameObject instance,List<U> items) where T : Component , IGameItem<U> {
        List<T> TClass = new List<T>();
        foreach ( U item in items ) {
            TClass.Add( AddItem<T,U>( grid, instance, item ) );
        }
        return TClass;
    }

    /// <summary>
    /// 销毁所有物品
    /// </summary>
    /// <param name="grid">Grid.</param>
    public static void DestoryAllItems( this UIGrid grid ){
        // Destroy is deferred to the end of the frame, so children keep their indices and the
        // forward loop reaches every one.
        for ( int i = 0; i < grid.transform.childCount; i++ )
            UnityEngine.Object.Destroy( grid.transform.GetChild( i ).gameObject );
    }

    public static void DestoryAllItemsImmediate(this UIGrid grid)
    {
        // DestroyImmediate removes each child at once, so the loop runs backwards to keep the
        // remaining indices valid.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
            UnityEngine.Object.DestroyImmediate(grid.transform.GetChild(i).gameObject);
    }
}
