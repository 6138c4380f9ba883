/*
 * Asset holding a damage amount and a Vector2 damage zone size.
 */
using UnityEngine;

public class BoomData : ScriptableObject
{
    public Vector2 zoneDamage;
    public int damage;
}
