/// <summary>
/// The goals of the level being played. SelectLevel.GetCondition copies them from the level's
/// ConditionData, and GameController scores the end of the level against them.
/// </summary>
public class ControlCondition
{
    public static string conditionText;

    public static bool condition_CheckKillEnemy;
    public static float condition_PercentKillEnemy;
    public static int condition_totalEnemy;

    public static bool condition_CheckTime;
    public static int condition_Time;

    public static bool condition_CheckHealth;
    public static float condition_PercentHealth;

    public static bool condition_CheckEnemyDieByKnife;
    public static int condition_EnemyDieByKnife;

    public static bool condition_CheckCompleteMission;

    public static bool condition_CheckUseGrenade;
    public static int condition_UseGrenade;

    public static bool boss;

    public static bool condition_CheckCoinReceive;
    public static int condition_CoinReceive;

    public static bool condition_CheckRescueHostage;
}
