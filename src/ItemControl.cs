using UnityEngine;

/// <summary>
/// A pick-up dropped by GameController.SpawnItem. typeItem says what PlayerGetItem gives: 1 to 3
/// refill a gun, 4 adds a grenade, 5 heals.
/// </summary>
public class ItemControl : MonoBehaviour
{
    [HideInInspector] public int typeItem;
    /// <summary>
    /// One look per type, in the order 1 to 5.
    /// </summary>
    public GameObject[] looks;

    public void SetTypeItem()
    {
        for (int i = 0; i < looks.Length; i++)
        {
            looks[i].SetActive(i == typeItem - 1);
        }
    }
}
