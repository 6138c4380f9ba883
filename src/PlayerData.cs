/*
 * ScriptableObject asset of player defaults: fire rates and capacities per named variant, move
 * speed, health and knife period.
 */
using UnityEngine;

public class PlayerData : ScriptableObject
{
	public int fireRateAk = 5;
	public int fireRate3Pow = 5;
	public int fireRateLaze = 5;
	public int fireRateRocket = 5;
	public int capacity3Pow =  100;
	public int capacityLaze = 100;
	public int capacityRocket = 100;

	public float speedMove = 3.0f;
	public int health = 5000;
	public float periodKnife = 0.3f;

	
}
