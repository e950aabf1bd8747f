/*
 * Serializable settings for one pooled prefab: parent, starting count, growth flag and instances.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pool
{
	public GameObject pooledPrefab;
	public Transform parent;
	public int initialPoolSize;
    public bool poolExpandable = true;
    [HideInInspector]
	public List<GameObject> objects;
}
