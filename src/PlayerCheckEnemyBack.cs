using UnityEngine;

/// <summary>
/// Sits on the player beside the other player scripts, which only switch it on and off with them.
/// </summary>
public class PlayerCheckEnemyBack : MonoBehaviour
{
}
