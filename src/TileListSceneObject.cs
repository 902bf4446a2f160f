/*
 * Generic list scene restricted to tile data; Awake and Start only run the base OnAwake and
 * OnStart hooks.
 */
using UnityEngine;

public class TileListSceneObject<P,D,I> : ListSceneObject<P, D, I> where P : ListProvider<D, I> where D : TileListData where I : ListItem<D>
{
    void Awake()
    {
        OnAwake();
    }
    
    void Start()
    {
		OnStart();
    }
}
