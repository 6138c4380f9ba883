/*
 * Supplies the shared player-bullet flight and hit code with the rifle's speed and damage.
 */
using UnityEngine;

/// <summary>
/// The rifle's bullet.
/// </summary>
public class BulletAkControl : BulletPlayerControl
{
    public BulletAkData dataBulletAk;

    protected override float SpeedMove
    {
        get { return dataBulletAk.speedMove; }
    }

    protected override int Damage
    {
        // A saved damage upgrade overrides the data asset's damage.
        get { return PlayerPrefs.GetInt(StringData.damageAk, dataBulletAk.damage); }
    }
}
