/*
 * ScriptableObject asset of enemy tuning defaults: start health and speed, attack distance range,
 * box size, attack time and damage.
 */
using UnityEngine;

public class EnemyData : ScriptableObject
{
	public int startHealth = 100;
	public float startSpeed = 2.0f;

	public float minDistanceAttack = 0.2f;
	public float maxDistanceAttack = 2.0f;
	public Vector2 sizeBox = new Vector2 (1.0f, 1.0f);
	public float timeAttack = 0.5f;
	public int damage =20;

	
}
