/*
 * Asset holding a move speed, a damage amount, and a zone and distance used to search for enemies.
 */
using UnityEngine;

public class BulletRocketData : ScriptableObject
{
    public Vector2 zoneSearchEnemy;
    public float distanceSearchEnemy;

    public float speedMove;
    public int damage;
}
