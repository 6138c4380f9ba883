/*
 * Asset holding the damage that PlayerShoot uses when no "damagelaze" value is saved.
 */
using UnityEngine;

public class BulletLazeData : ScriptableObject
{
    public int damage;
}
