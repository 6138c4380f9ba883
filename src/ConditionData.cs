using UnityEngine;

/// <summary>
/// Level goals. Each check flag turns on one goal, and the fields after it hold that goal's target
/// values.
/// </summary>
public class ConditionData : ScriptableObject
{
    [TextArea]
    public string textCondition_Public;

    //danh muc tieu
    public bool checkKillEnemy;
    public float percentKillEnemy;

    //thoi gian
    public bool checkTime;
    public int time_Public;

    //hp con lai
    public bool checkHealth;
    public float percentHealthRest;


    public bool checkEnemyDieByKnife;
    public int enemyDieByKnife;
    public int totalEnemy;

    //hoan thanh nhiem vu
    public bool checkCompleteMission;

    //dung luu dan
    public bool checkUseGrenade;
    public int useGrenade;
    public bool boss;

    //thu thap
    public bool checkCoinReceive;
    public int coinReceive;

    //cuu con tin
    public bool checkRescueHostage;
}
