/*
 * Moves the object up and down without end. Start sets a target 30 units below the starting local
 * position, and Update moves toward whichever end is current at 30 units per second, swapping the
 * down and up flags on arrival.
 */
using UnityEngine;

public class ArrowMove : MonoBehaviour
{
    private Vector3 posStart;
    private Vector3 target;
    private bool up;
    private bool down;

    private void Start()
    {
        posStart = transform.localPosition; 
        target = posStart - new Vector3(0, 30, 0);
        down = true;
    }

    private void Update()
    {
        //di chuyen tu trong ra goc
        if (down)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, 30 * Time.deltaTime);
            // MoveTowards returns the target exactly once it is within one step, so the == test
            // succeeds. Both ifs run in the same frame, so the climb back starts on the frame the
            // bottom is reached.
            if (transform.localPosition == target)
            {
                up = true;
                down = false;
            }
        }
        //di chuyen tu goc vao trong
        if (up)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, posStart, 30 * Time.deltaTime);
            if (transform.localPosition == posStart)
            {
                down = true;
                up = false;
            }
        }
    }
}
