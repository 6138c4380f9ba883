/*
 * Asset holding a move speed and a damage amount for one projectile type.
 */
using UnityEngine;

public class Bullet3PowData : ScriptableObject
{
    public float speedMove;
    public int damage;
}
