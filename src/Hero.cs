/*
 * Drives the player character as a small state machine over three mover components, one for each
 * MoveState other than Inactive. Each frame Update reads input first and then lets the mover for
 * the current state run. changeMoveState hands control from one mover to the next, and jump moves
 * from Ground or Swing into Air. Start must run before any state change, because it gives each
 * mover this Hero, which their activate calls use to reach mRB.
 */
using UnityEngine;

public class Hero : MonoBehaviour
{
	public enum MoveState
	{
		Inactive,
		Ground,
		Air,
		Swing,
	};

    public IGunswingerGameDelegate gameDelegate;
    public GunswingerAudioModel audioModel;

    public Transform mTransform;
    public Rigidbody2D mRB;
    public ConstantForce2D mWind;

    public SpriteRenderer image;
    public CapsuleCollider2D capsuleCollider;
    public TrailRenderer trail;

    public MoveState moveState;

    public HeroMoverAir moverAir;
    public HeroMoverGround moverGround;
    public HeroMoverSwing moverSwing;

    private float moveStateTime = 0;

    private Vector3 lastPos;
    private float lastPosTime;

    public bool inputDisabled;
    /// <summary>
    /// True from the frame a touch or left mouse press is first seen while hero input is active,
    /// until the frame neither is present or hero input is turned off.
    /// </summary>
    private bool inputTouchActive;

	void Awake()
	{
		mTransform = transform;
	}

    void Start()
    {
        // Uses mTransform, which Awake has already cached.
        HeroCamera.instance.trackTransform(mTransform);

        moverAir.init(this);
        moverGround.init(this);
        moverSwing.init(this);
    }

    public void prepareHero()
    {

    }

    /// <summary>
    /// Returns null for a null object; otherwise the object must carry a Hero component, which is
    /// reset before it is returned.
    /// </summary>
    public static Hero prepareHero(GameObject heroObject)
    {
        if (heroObject == null)
        {
            return null;
        }

        Hero newHero = heroObject.GetComponent<Hero>();
        newHero.reset();
        return newHero;
    }

    private void reset()
    {

    }

    private void enableTrail()
    {
        trail.gameObject.Activate();
    }

    private void disableTrail()
    {
        trail.Clear();
        trail.gameObject.Deactivate();
    }

    /// <summary>
    /// The old mover is deactivated before the new one activates, so the new mover's drag and
    /// gravity scale are the last values written; Inactive on either side skips that half. The
    /// state timer restarts at zero.
    /// </summary>
    private bool changeMoveState(MoveState toState)
    {
        // deactivate previous state
        switch (moveState)
        {
            case MoveState.Air:
                moverAir.deactivate();
                break;
            case MoveState.Ground:
                moverGround.deactivate();
                break;
            case MoveState.Swing:
                moverSwing.deactivate();
                break;
            default:
                break;
        }

        // activate new state
        switch (toState)
        {
            case MoveState.Air:
                moverAir.activate();
                break;
            case MoveState.Ground:
                moverGround.activate();
                break;
            case MoveState.Swing:
                moverSwing.activate();
                break;
            default:
                break;
        }

        moveStateTime = 0f;
        moveState = toState;

        return true;
    }

    public bool jump(Vector3 dir, float forcePct)
    {
        // Only Ground and Swing can jump: the mover adds its own upward force, then the switch to
        // Air applies Air's drag and gravity scale. Air and Inactive return false with no change.
        switch (moveState)
        {
            case MoveState.Ground:
                moverGround.jump();
                break;
            case MoveState.Swing:
                moverSwing.jump();
                break;
            default:
                return false;
        }

        changeMoveState(MoveState.Air);
        return true;
    }
		
    private void updateState()
    {
        moveStateTime += Time.deltaTime;

        switch (moveState)
        {
            case MoveState.Air:
                moverAir.updateMover();
                break;
            case MoveState.Ground:
                moverGround.updateMover();
                break;
            case MoveState.Swing:
                moverSwing.updateMover();
                break;
            default:
                break;
        }
    }

    private void inputPressed(Vector2 inputPos)
    {
        DeviceMonitor.highFPS();
        inputTouchActive = true;
    }

    private void inputHeld(Vector2 inputPos)
    {

        DeviceMonitor.highFPS();
    }

    private void inputReleased()
    {
        inputTouchActive = false;
    }

    private void updateInput()
    {
        // Touch takes precedence over the mouse. A press is reported once, on the first frame
        // input appears, and inputHeld on each later frame; if the delegate turns hero input off
        // mid-press, the press is released.
        if (gameDelegate.isHeroInputActive())
        {
            if (inputTouchActive)
            {
                if (Input.touchCount > 0)
                {
                    inputHeld(Input.GetTouch(0).position);
                }
                else if (Input.GetMouseButton(0))
                {
                    inputHeld(Input.mousePosition);
                }
                else
                {
                    inputReleased();
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    inputPressed(Input.GetTouch(0).position);
                }
                else if (Input.GetMouseButton(0))
                {
                    inputPressed(Input.mousePosition);
                }
            }
        }
        else if (inputTouchActive)
        {
            inputReleased();
        }
    }

	void Update()
	{
        updateInput();

        updateState();
	}
}
