/*
 * Turns four direction flags into clock-face direction events. Public Down methods set the flags,
 * TouchUp clears them all, and Update clears any flag whose ETCInput axis has moved back past 0.25
 * toward the centre. Each frame, PlayEvent maps the flags still set to one of eight static
 * direction events, or to the move-end event when none is set. Listeners subscribe to these static
 * events, so they hear every instance.
 */
using UnityEngine;

public class EventJoyStick : MonoBehaviour
{
    #region Event
    public delegate void corner6h();

    public static event corner6h eventCorner6h;

    //4h
    public delegate void corner4h();

    public static event corner4h eventCorner4h;

    //8h
    public delegate void corner8h();

    public static event corner8h eventCorner8h;
    //3h
    public delegate void corner3h();

    public static event corner3h eventCorner3h;

    //9h
    public delegate void corner9h();

    public static event corner9h eventCorner9h;

    //2h
    public delegate void corner2h();

    public static event corner2h eventCorner2h;

    //10h
    public delegate void corner10h();

    public static event corner10h eventCorner10h;

    //12h
    public delegate void corner12h();
    public static event corner12h eventCorner12h;

    //MoveEnd
    public delegate void moveend();
    public static event moveend eventMoveEnd;
    #endregion

    #region Bool
    /// <summary>
    /// These flags are set only by the Down methods. Update and TouchUp only clear them.
    /// </summary>
    bool isUp;
    bool isDown;
    bool isRight;
    bool isLeft;

    #endregion
    /// <summary>
    /// Raises move-end once before any input, so subscribers start with the idle notification.
    /// </summary>
    void Start()
    {
        if (eventMoveEnd != null)
        {
            eventMoveEnd();
        }
    }
    void Update()
    {
        // A flag clears when its axis drops back inside the threshold. For example, a horizontal
        // value of 0.1 clears isRight, while 0.3 keeps it set.
        if (ETCInput.GetAxis("Horizontal") < 0.25f && isRight)
        {
            isRight = false;
        }
        if (ETCInput.GetAxis("Horizontal") > -0.25f && isLeft)
        {
            isLeft = false;
        }
        if (ETCInput.GetAxis("Vertical") > -0.25f && isDown)
        {
            isDown = false;
        }
        if (ETCInput.GetAxis("Vertical") < 0.25f && isUp)
        {
            isUp = false;
        }


        // PlayEvent runs every frame, so a held direction raises its event on each frame, not
        // once.
        PlayEvent();
    }
    /// <summary>
    /// Right and left are checked separately. If both flags are set, a right-side event and a
    /// left-side event both fire in the same frame.
    /// </summary>
    void PlayEvent()
    {

        //Right
        if (isRight)
        {
            if (isDown)//Down Right - 4h
            {
                JoyStick4h();
            }
            else if(isUp)//Up Right - 2h
            {
                JoyStick2h();
            }
            else//Right - 3h
            {
                JoyStick3h();
            }
        }
        //Down
        if (isDown && !isLeft && !isRight)//Down - 6h
        {
            JoyStick6h();
        }
        //Left
        if (isLeft)
        {
            if (isDown)//Down Left - 8h
            {
                JoyStick8h();
            }
            else if(isUp)//Up Left - 10h
            {
                JoyStick10h();
            }
            else//Left - 9h
            {
                JoyStick9h();
            }
        }
        //Up
        if (isUp && !isLeft && !isRight)//Up - 12
        {
            JoyStick12h();
        }
        //Move End
        if(isUp == false && isDown == false && isRight == false && isLeft == false)
        {
            JoyStickMoveEnd();
        }
    }
    #region FunctionEvent
    /// <summary>
    /// Each raiser checks for null first, because invoking an event with no subscribers would
    /// throw.
    /// </summary>
    public void  JoyStick6h()
    {
        if (eventCorner6h != null)
        {
            eventCorner6h();
        }
    }
    public void JoyStick4h()
    {
        if (eventCorner4h != null)
        {
            eventCorner4h();
        }
    }
    public void JoyStick8h()
    {
        if(eventCorner8h != null)
        {
            eventCorner8h();
        }
    }
    public void JoyStick3h()
    {
        if(eventCorner3h != null)
        {
            eventCorner3h();
        }
    }
    public void JoyStick9h()
    {
        if(eventCorner9h != null)
        {
            eventCorner9h();
        }
    }
    public void JoyStick2h()
    {
        if(eventCorner2h != null)
        {
            eventCorner2h();
        }
    }
    public void JoyStick10h()
    {
        if(eventCorner10h != null)
        {
            eventCorner10h();
        }
    }
    public void JoyStick12h()
    {
        if(eventCorner12h != null)
        {
            eventCorner12h();
        }
    }
    public void JoyStickMoveEnd()
    {
        if(eventMoveEnd != null)
        {
            eventMoveEnd();
        }
    }
    #endregion
    #region EventJoy
    public void DownUp()
    {
        isUp = true;
        
    }
    public void DownDown()
    {
        isDown = true;
    }
    public void DownRight()
    {
        isRight = true;
    }
    public void DownLeft()
    {
        isLeft = true;
    }
    /// <summary>
    /// Clearing all four flags makes the next PlayEvent raise move-end.
    /// </summary>
    public void TouchUp()
    {
        isUp = false;
        isDown = false;
        isRight = false;
        isLeft = false;
    }
    #endregion
}
