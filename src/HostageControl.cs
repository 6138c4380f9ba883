using UnityEngine;

/// <summary>
/// The hostage of a rescue level. The player frees it by touching it, which meets the level's
/// hostage goal.
/// </summary>
public class HostageControl : MonoBehaviour
{
    public GameController gameController;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            gameController.hostageFree = true;
        }
    }
}
