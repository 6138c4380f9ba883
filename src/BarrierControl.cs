using UnityEngine;

/// <summary>
/// A barrier on layer 27 that stops the player and the walking enemies until it has taken
/// hitToBreak hits from the player's bullets and laser, then breaks.
/// </summary>
public class BarrierControl : MonoBehaviour
{
    [HideInInspector] public int hitBullet;
    public int hitToBreak = 30;

    void Update()
    {
        // Breaking turns the barrier off, and whatever leaned on it gets OnCollisionExit2D.
        if (hitBullet >= hitToBreak)
        {
            gameObject.SetActive(false);
        }
    }
}
