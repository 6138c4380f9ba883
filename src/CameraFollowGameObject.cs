using UnityEngine;

/// <summary>
/// Keeps the main camera over the player along x. Once hasBoss is set the camera stays where it is
/// for the boss fight.
/// </summary>
public class CameraFollowGameObject : MonoBehaviour
{
    [HideInInspector] public bool hasBoss;
    private Transform player;

    void Start()
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        if (playerObject)
        {
            player = playerObject.transform;
        }
    }

    /// <summary>
    /// Runs after the player has moved this frame. The player object is destroyed after death, so
    /// the camera then stays put.
    /// </summary>
    void LateUpdate()
    {
        if (!hasBoss && player)
        {
            transform.position = new Vector3(player.position.x, transform.position.y, transform.position.z);
        }
    }
}
