/*
 * Holds prefabs, materials and textures in lists and looks them up by asset name with linear
 * scans, returning the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager : SingletonMonoBehaviour<PrefabManager>
{
	[SerializeField] private List<GameObject> _prefabs = new List<GameObject>();
	public List<Material> _materials = new List<Material>();
	public List<Texture2D> _textures = new List<Texture2D>();


	public GameObject Load(string name)
	{
		foreach (GameObject go in _prefabs)
		{
			if (go.name == name) return go;
		}
		return null;
	}

	public Material LoadMaterial(string name)
	{
		foreach (Material material in _materials)
		{
			if (material.name == name) return material;
		}
		return null;
	}

	public Texture2D LoadTexture(string name)
	{
		foreach(Texture2D t in _textures)
		{
			if(t.name == name) return t;
		}
		return null;
	}
	
	public void SaveMaterial(Material m)
	{
		// Replaces the first entry with the same name, or appends the material when there is none.
		int i=0;
		foreach(Material iter in _materials)
		{
			if(iter.name == m.name)
			{
				_materials[i] = m;
				return;
			}
			i++;
		}
		_materials.Add(m);
	}
	
	public void Save(GameObject go)
	{
		// Same replace-or-append rule as SaveMaterial, applied to the prefab list.
		int i=0;
		foreach(GameObject iter in _prefabs)
		{
			if(iter.name == go.name)
			{
				_prefabs[i] = go;
				return;
			}
			i++;
		}
		_prefabs.Add(go);
	}

	public void Unload(string name)
	{
		foreach (GameObject go in _prefabs)
		{
			if(go.name == name)
			{
				// Returning right after Remove matters, because continuing the foreach over a
				// changed list would throw InvalidOperationException. Only the first match is
				// removed.
				_prefabs.Remove(go);
				return;
			}
		}
	}
}
