/*
 * Shows the level-select panel on the map page that matches saved progress, then slides it toward
 * a shared target. Start groups passed levels in fives to pick one of five pages, each 1280 units
 * left of the one before. It also sets SelectLevel.currentMap and the map arrow buttons, then
 * snaps the panel there. Update moves the panel toward target at speed units per second. Because
 * target is static, any code that sets it makes Update slide the panel.
 */
using UnityEngine;

public class MovePanelSelectLevel : MonoBehaviour
{
    public float speed;
    public RectTransform rectTransform;
    public static Vector3 target;
    public static Vector3 posStart;

    public GameObject butNextMap;
    public GameObject butPreviousMap;

    private Vector3 vectorMove;

    private void Start()
    {
        posStart = rectTransform.localPosition;
        vectorMove = new Vector3(1280, 0, 0);
        // With "levelpassed" at 7, (7 - 1) / 5 = 1, so the second page is used at x offset -1280.
        // Values of 26 or more give 5, match no case, and leave target at whatever it already
        // held.
        switch ((PlayerPrefs.GetInt("levelpassed", 1) - 1) / 5)
        {
            case 0:
                target = rectTransform.localPosition;
                SelectLevel.currentMap = 1;
                break;
            case 1:
                target = posStart - vectorMove * 1;
                SelectLevel.currentMap = 2;
                butPreviousMap.SetActive(true);
                break;
            case 2:
                target = posStart - vectorMove * 2;
                SelectLevel.currentMap = 3;
                butPreviousMap.SetActive(true);
                break;
            case 3:
                target = posStart - vectorMove * 3;
                SelectLevel.currentMap = 4;
                butPreviousMap.SetActive(true);
                break;
            case 4:
                target = posStart - vectorMove * 4;
                SelectLevel.currentMap = 5;
                butPreviousMap.SetActive(true);
                butNextMap.SetActive(false);
                break;
        }
        // Snapping here means the panel opens on the right page with no slide; Update only
        // animates later changes to target.
        rectTransform.localPosition = target;
    }

    private void Update()
    {
        if (rectTransform.localPosition != target)
        {
            rectTransform.localPosition = Vector3.MoveTowards(rectTransform.localPosition, target, speed * Time.deltaTime);
        }
    }
}
