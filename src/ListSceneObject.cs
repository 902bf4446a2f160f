/*
 * Generic base for list scenes that pair a provider P with data D and item views I. Awake
 * registers the provider with this object's instance id. OnStart points the provider's onSelect at
 * the virtual onSelect, which does nothing unless a subclass overrides it.
 */
using UnityEngine;
using System.Collections;

public class ListSceneObject<P,D,I> : SceneObject where P : ListProvider<D,I> where D : ListData where I : ListItem<D>
{
	public P provider;

	protected IList list;

	protected virtual D ConfigureData (D data)
	{
		return data;
	}

	void Awake ()
	{
		OnAwake ();
	}

	protected virtual void InitList ()
	{
	}

	protected override void OnAwake ()
	{
		provider.SetOwner (gameObject.GetInstanceID ());
		
		base.OnAwake ();
	}

	override protected void OnStart ()
	{
        provider.onSelect = onSelect;
		base.OnStart ();
	}

	protected virtual void onSelect (D data)
	{
	}

	protected virtual bool isValidData (IDictionary data)
	{
		return true;
	}
}
