/*
 * Holds hit points, which Damage lowers by the amount given, with no floor.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
	public int currentHP = 3;
	
	public void Damage(int damage)
	{
		currentHP -= damage;
	}
}
