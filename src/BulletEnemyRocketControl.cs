/// <summary>
/// The rocket of the rocket soldier and of Boss_2: it flies and hurts like the other enemy
/// bullets. Boss_2 sets its damge from the boss data; the soldier's keeps the pooled value.
/// </summary>
public class BulletEnemyRocketControl : BulletEnemyControl
{
}
