/*
 * Reuses copies of one prefab: Start makes pooledAmount inactive copies and getPooledObject
 * returns the first inactive one, which the caller activates and later deactivates to return it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolShootImpact : MonoBehaviour {
    public static PoolShootImpact Instance;
	public GameObject pooledObject; 
    List<GameObject> pooledObjects;
    public int pooledAmount = 20;
    public bool willGrow = true;
	
    void Awake() {
		Instance = this;
	}
	
    void Start() {
        pooledObjects = new List<GameObject>();
        for(int i = 0; i < pooledAmount; i++) {
            GameObject obj = Object.Instantiate(pooledObject);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }
	
    public GameObject getPooledObject() {
        for(int i = 0; i < pooledObjects.Count; i++) {
            if (!pooledObjects[i].activeInHierarchy) {
                return pooledObjects[i];
            }
        }
        // If every copy is active, willGrow adds a fresh copy; otherwise the caller gets null.
        if (willGrow) {
             GameObject obj = Object.Instantiate(pooledObject);
             pooledObjects.Add(obj);
             return obj;
        }
        return null;
    }
}
