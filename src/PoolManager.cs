/*
 * Keeps inactive instances of prefabs in pools keyed by the prefab's instance ID, with each
 * instance parented under this manager. BorrowObject takes the first idle instance, creating one
 * if the pool is empty, and records it under an owner ID together with its pool key. ReturnObjects
 * gives back everything an owner holds, and ReturnObject gives back one object, using those
 * records.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : SingletonMonoBehaviour<PoolManager>
{
	private int lent_count;
	
	private int _owner = 0;
	
	/// <summary>
	/// borrow_list and borrow_keys are parallel lists per owner: entry i of borrow_keys is the pool
	/// key of entry i of borrow_list, so every removal must touch both.
	/// </summary>
	private Dictionary<int, List<GameObject>> pooled = new Dictionary<int, List<GameObject>>();
	private Dictionary<int, List<GameObject>> borrow_list = new Dictionary<int, List<GameObject>>();
	private Dictionary<int, List<int>> borrow_keys = new Dictionary<int, List<int>>();
	
	private int max = 250;
	
	
	public int GetOwner()
	{
		return _owner;
	}
	
	public void CreateOwner(int key)
	{
		_owner = key;
	}
	
	private void __InitPool(int key)
	{
		if(!pooled.ContainsKey(key)) pooled.Add(key, new List<GameObject>());
	}
	
	private void __AddPool(GameObject prefab, int key)
	{
		// New instances start at the origin, inactive and parented to the manager until they are
		// borrowed.
		GameObject obj = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		pooled[key].Add(obj);
		obj.transform.parent = transform;
		obj.SetActive(false);
	}
	
	//Prepare Pooling
	public void SetList(GameObject prefab, int count)
	{
		// Pre-warms the pool with count instances. A count of zero still creates an empty pool
		// entry.
		int key = prefab.GetInstanceID();
		__InitPool(key);
		for(int i=0;i<count;i++) __AddPool(prefab, key);
	}
	
	public void Add(GameObject prefab)
	{
		int key = prefab.GetInstanceID();
		__InitPool(key);
		__AddPool(prefab, key);
	}
	
	public bool IsPooled(GameObject prefab)
	{
		int key = prefab.GetInstanceID();
		if(!pooled.ContainsKey(key)) return false;
		return (pooled[key].Count > 0);
	}
	
	//Get a object in run time
	public GameObject BorrowObject(int owner, GameObject prefab)
	{
		//Initialize parent list
		if(!borrow_list.ContainsKey(owner))
		{
			borrow_list[owner] = new List<GameObject>();
			borrow_keys[owner] = new List<int>();
		}
	
		//Add new pool if it is not exist 
		if(!IsPooled(prefab)) Add(prefab);
		
		int key = prefab.GetInstanceID();
		GameObject obj = pooled[key][0];
		obj.GetComponent<PoolObject>().Borrow();
		
		pooled[key].Remove(obj);
		borrow_list[owner].Add(obj);
		borrow_keys[owner].Add(key);
		
		obj.SetActive(true);
		
		lent_count++;
		
		//Retun borrowed objects
		return obj;
	}
	
	public void ReturnObjects(int owner)
	{
		//Nothing to return
		if(!borrow_list.ContainsKey(owner))return;
		
		// The index i walks borrow_keys in step with the foreach, giving each object's pool. The
		// lists are replaced after the loop because changing them inside the foreach would throw.
		int i = 0;
		foreach(GameObject obj in borrow_list[owner])
		{
			obj.transform.SetParent(transform);
			obj.SetActive(false);
			obj.GetComponent<PoolObject>().Return();
			pooled[borrow_keys[owner][i]].Add(obj);
			i++;
		}
		
		borrow_list[owner] = new List<GameObject>();
		borrow_keys[owner] = new List<int>();
	}
	
	public void ReturnObject(GameObject prefab, GameObject obj)
	{
		// The prefab must be the one the object was borrowed from, since its ID picks the pool the
		// object goes back to. An object not found under any owner is still added to that pool.
		int key = prefab.GetInstanceID();
		// The object is taken off the list of the owner that borrowed it, with its key kept in
		// step, and put back into the prefab's pool.
		foreach(int owner in borrow_list.Keys)
		{
			int i = borrow_list[owner].IndexOf(obj);
			if(i < 0) continue;
			borrow_list[owner].RemoveAt(i);
			borrow_keys[owner].RemoveAt(i);
			break;
		}
		lent_count--;
		obj.transform.SetParent(transform);
		obj.GetComponent<PoolObject>().Return();
		obj.SetActive(false);
		pooled[key].Add(obj);
	}
}
