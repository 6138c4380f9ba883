/*
 * Turns joystick direction events into a horizontal speed and writes it to the rigidbody every
 * frame while keeping the vertical velocity. 9h sets -speedMove and 3h sets +speedMove; the other
 * directions and move end zero the speed only while not jumping, so momentum carries through a
 * jump. PlayerController subscribes and unsubscribes these handlers through StartEvent and
 * StopEvent.
 */
using System.Collections;
using UnityEngine;
public class PlayerMoverment : MonoBehaviour
{
    public PlayerData dataPlayer;
    public PlayerControlAnimation playerControllAnimation;
    public PlayerHealth playerHealth;
    public Rigidbody2D rgb;
    [HideInInspector] public float currentSpeed;
    float velocity;
    float velocityCurrent;
    void Start()
    {
        StartEvent();
        StartCoroutine(Move());
    }

    /// <summary>
    /// Each pass sets the x velocity, waits for the end of the frame and starts a fresh Move
    /// instead of looping, so StopAllCoroutines on this component ends the chain. Once isDead is
    /// set, the chain zeroes movement and stops.
    /// </summary>
    public IEnumerator Move()
    {
        if(!playerHealth.isDead)
        {
            rgb.velocity = new Vector2(currentSpeed, rgb.velocity.y);
            yield return new WaitForEndOfFrame();
            StartCoroutine(Move());
        }
        else
        {
            currentSpeed = 0;
            rgb.velocity = Vector2.zero;
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Each call adds another subscription, so calls have to alternate with StopEvent. The speed
    /// and velocity are reset, leaving the body at rest until the next joystick event.
    /// </summary>
    public void StartEvent()
    {
        EventJoyStick.eventCorner6h += new EventJoyStick.corner6h(SpeedCorner6h);
        EventJoyStick.eventCorner8h += new EventJoyStick.corner8h(SpeedCorner8h);
        EventJoyStick.eventCorner9h += new EventJoyStick.corner9h(SpeedCorner9h);
        EventJoyStick.eventCorner10h += new EventJoyStick.corner10h(SpeedCorner10h);
        EventJoyStick.eventCorner12h += new EventJoyStick.corner12h(SpeedCorner12h);
        EventJoyStick.eventCorner2h += new EventJoyStick.corner2h(SpeedCorner2h);
        EventJoyStick.eventCorner3h += new EventJoyStick.corner3h(SpeedCorner3h);
        EventJoyStick.eventCorner4h += new EventJoyStick.corner4h(SpeedCorner4h);
        EventJoyStick.eventMoveEnd += new EventJoyStick.moveend(SpeedMoveEnd);
        currentSpeed = 0;
        velocity = 0;
        velocityCurrent = 0;
        rgb.velocity = Vector2.zero;
    }

    /// <summary>
    /// The new delegates remove the earlier subscriptions because delegate equality compares the
    /// target and the method.
    /// </summary>
    public void StopEvent()
    {
        EventJoyStick.eventCorner6h -= new EventJoyStick.corner6h(SpeedCorner6h);
        EventJoyStick.eventCorner8h -= new EventJoyStick.corner8h(SpeedCorner8h);
        EventJoyStick.eventCorner9h -= new EventJoyStick.corner9h(SpeedCorner9h);
        EventJoyStick.eventCorner10h -= new EventJoyStick.corner10h(SpeedCorner10h);
        EventJoyStick.eventCorner12h -= new EventJoyStick.corner12h(SpeedCorner12h);
        EventJoyStick.eventCorner2h -= new EventJoyStick.corner2h(SpeedCorner2h);
        EventJoyStick.eventCorner3h -= new EventJoyStick.corner3h(SpeedCorner3h);
        EventJoyStick.eventCorner4h -= new EventJoyStick.corner4h(SpeedCorner4h);
        EventJoyStick.eventMoveEnd -= new EventJoyStick.moveend(SpeedMoveEnd);
    }

    void SpeedCorner6h()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }

    void SpeedCorner8h()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }

    /// <summary>
    /// No jump check here, so pressing left changes direction even in mid-air; a speedMove of 4
    /// gives -4.
    /// </summary>
    void SpeedCorner9h()
    {
        currentSpeed = -dataPlayer.speedMove;
    }

    void SpeedCorner10h()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }

    void SpeedCorner12h()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }
    void SpeedCorner2h()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }

    void SpeedCorner3h()
    {
        currentSpeed = dataPlayer.speedMove;
    }

    void SpeedCorner4h()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }

    void SpeedMoveEnd()
    {
        if (!playerControllAnimation.jumping)
        {
            currentSpeed = 0;
        }
    }
}
