using UnityEngine;

/// <summary>
/// The player's rocket. It is spawned turned -90 from the aim, so it flies along its up side, and it
/// turns toward the nearest enemy found in its search zone within the search distance ahead.
/// </summary>
public class BulletRocketControl : BulletPlayerControl
{
    public BulletRocketData dataBulletRocket;
    public LayerMask layerMaskEnemy;

    protected override float SpeedMove
    {
        get { return dataBulletRocket.speedMove; }
    }

    protected override int Damage
    {
        get { return PlayerPrefs.GetInt(StringData.damageRocket, dataBulletRocket.damage); }
    }

    protected override Vector3 Direction
    {
        get { return transform.up; }
    }

    protected override void Update()
    {
        RaycastHit2D hitEnemy = Physics2D.BoxCast(transform.position, dataBulletRocket.zoneSearchEnemy, 0, transform.up, dataBulletRocket.distanceSearchEnemy, layerMaskEnemy);
        if (hitEnemy)
        {
            Vector3 toEnemy = hitEnemy.transform.position - transform.position;
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(toEnemy.y, toEnemy.x) * Mathf.Rad2Deg - 90);
        }
        base.Update();
    }
}
