using UnityEngine;

/// <summary>
/// One bullet of the spread gun, which fires three at a time.
/// </summary>
public class Bullet3PowControl : BulletPlayerControl
{
    public Bullet3PowData dataBullet3Pow;

    protected override float SpeedMove
    {
        get { return dataBullet3Pow.speedMove; }
    }

    protected override int Damage
    {
        get { return PlayerPrefs.GetInt(StringData.damage3Pow, dataBullet3Pow.damage); }
    }
}
