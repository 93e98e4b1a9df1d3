/*
 * Keeps a reusable set of explosion objects. Start creates pooledAmount inactive copies, and
 * getPooledObject hands out the first inactive one for the caller to activate.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolExplosion : MonoBehaviour
{
	public static PoolExplosion Instance;
	public GameObject pooledObject;
	public int pooledAmount = 20;
	public bool willGrow = true;
	private List<GameObject> pooledObjects; 
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		//Instantiate only one time
		pooledObjects = new List<GameObject>();
		
		for (int i = 0; i < pooledAmount; i++)
		{
			GameObject obj = Instantiate(pooledObject);
			obj.SetActive(false);
			pooledObjects.Add(obj);
		}
	}
	
	/// <summary>
	/// pooledObjects only exists after Start has run.
	/// </summary>
	public GameObject getPooledObject()
	{
		for (int i = 0; i < pooledObjects.Count; i++)
		{
			if (!pooledObjects[i].activeInHierarchy)
			{
				return pooledObjects[i];
			}
		}
		
		// When all copies are in use, a new one is added if willGrow is set; otherwise the method
		// returns null.
		if (willGrow)
		{
			GameObject obj = Instantiate(pooledObject);
			pooledObjects.Add(obj);
			return obj;
		}
		
		return null;
	}
}
