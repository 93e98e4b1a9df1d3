/*
 * Stores the last enemy count it was given, reachable through a static Instance that Awake sets.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
	public static EnemyManager Instance;
	public int totalCreatedEnemies;
	
	private void Awake()
	{
		Instance = this;
	}
	
	public void SetTotalCreatedEnemies(int totalCreatedEnemies)
	{
		this.totalCreatedEnemies = totalCreatedEnemies;
	}
}
