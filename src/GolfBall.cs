using UnityEngine;

/// <summary>
/// The player's ball: frozen while it waits on a tee or at rest, a Rigidbody2D in play after
/// launch. It reports bounces, coming to rest, the hole and leaving play to its game delegate,
/// and plays the flight or rolling loop (the streak versions once the drums are on). On the
/// ground it takes rollDrag as its friction.
/// </summary>
public class GolfBall : MonoBehaviour
{
	/// <summary>
	/// Highest colour index; GolfBallSpawner treats a saved index above it as invalid.
	/// </summary>
	public const int GolfBallColorMax = 7;

	public IGolfGameDelegate gameDelegate;
	public GolfAudioModel audioModel;

	[HideInInspector]
	public Transform mTransform;
	private Rigidbody2D mRB;
	private CircleCollider2D mCol;

	public SpriteRenderer ballSprite;
	public Sprite[] ballSprites;			// one per colour index

	public float launchSpeed = 48f;			// speed at full power (force 1)
	public float launchSpin = 720f;			// degrees per second at full power
	public float flightDrag = 0f;
	public float rollDrag = 0.5f;				// while on the ground: the ground's friction
	public float groundSkin = 0.25f;		// on the ground: within this fraction of its radius
	public float stopSpeed = 0.25f;			// at rest on the ground below this speed...
	public float stopTime = 0.5f;			// ...for this long
	public float bounceSpeedMin = 1f;		// speed changes on a hit that count as a small,
	public float bounceSpeedMD = 4f;		// medium or large bounce
	public float bounceSpeedLG = 10f;

	private bool inPlay = false;
	private bool sunk = false;
	private bool drums = false;
	private float restTime = 0f;
	private Vector2 lastVelocity = Vector2.zero;
	private Vector2 killMin, killMax;
	private GolfHoleTee cupTee;

	void Awake()
	{
		mTransform = transform;
		mRB = GetComponent<Rigidbody2D>();
		mCol = GetComponent<CircleCollider2D>();
	}

	/// <summary>
	/// Readies a pooled ball (which may be the one just deactivated): size, colour, no drums,
	/// frozen where it is. Returns null when the object has no GolfBall.
	/// </summary>
	public static GolfBall prepareBall(GameObject go, Vector2 size, int colorIndex)
	{
		GolfBall ball = go.GetComponent<GolfBall>();
		if (ball == null)
		{
			return null;
		}

		ball.mTransform.localScale = new Vector3(size.x, size.y, 1f);
		if (ball.ballSprite != null && ball.ballSprites.isValidIndex(colorIndex))
		{
			ball.ballSprite.sprite = ball.ballSprites[colorIndex];
		}
		ball.drums = false;
		ball.teleport(ball.mTransform.position);

		return ball;
	}

	public void setKillLimits(float minX, float minY, float maxX, float maxY)
	{
		killMin = new Vector2(minX, minY);
		killMax = new Vector2(maxX, maxY);
	}

	/// <summary>
	/// Puts the ball in play: velocity = dir * force * launchSpeed, with spin toward the shot.
	/// </summary>
	public void launch(Vector3 dir, float force)
	{
		sunk = false;
		cupTee = null;
		restTime = 0f;
		inPlay = true;

		mRB.simulated = true;
		mRB.drag = flightDrag;
		mRB.velocity = dir * (force * launchSpeed);
		// clockwise (negative) for a shot to the right
		mRB.angularVelocity = (dir.x < 0 ? 1f : -1f) * force * launchSpin;
	}

	/// <summary>
	/// Out of play and frozen at pos.
	/// </summary>
	public void teleport(Vector3 pos)
	{
		inPlay = false;
		sunk = false;
		cupTee = null;
		freeze();
		mTransform.position = pos;
	}

	public void deactivate()
	{
		gameObject.Deactivate();
	}

	/// <summary>
	/// Switches the flight and rolling loops to their streak versions from the next shot on.
	/// </summary>
	public void enableDrums(bool enabled)
	{
		drums = enabled;
	}

	/// <summary>
	/// Sinks the ball: it drops into the cup and rides up with that hole's tee (see Update).
	/// </summary>
	public void enteredHole()
	{
		if (!inPlay)
		{
			return;
		}

		inPlay = false;
		sunk = true;
		freeze();
		stopLoops();
		gameDelegate.ballEnteredHole(this);
	}

	public void enteredKillZone()
	{
		if (inPlay)
		{
			kill(true);
		}
	}

	void OnDisable()
	{
		inPlay = false;
		sunk = false;
		stopLoops();
	}

	void FixedUpdate()
	{
		// velocity before this step's contacts, to size the hit in OnCollisionEnter2D
		lastVelocity = mRB.velocity;
	}

	void Update()
	{
		if (sunk && cupTee != null)
		{
			mTransform.position = cupTee.ballSeat();
		}

		if (!inPlay)
		{
			return;
		}

		bool grounded = isGrounded();
		Vector3 pos = mTransform.position;
		if (pos.x < killMin.x || pos.x > killMax.x || pos.y < killMin.y || pos.y > killMax.y)
		{
			kill(grounded);
			return;
		}

		mRB.drag = grounded ? rollDrag : flightDrag;
		updateLoops(grounded);

		// at rest: on the ground and slower than stopSpeed for stopTime
		if (grounded && mRB.velocity.magnitude < stopSpeed)
		{
			restTime += Time.deltaTime;
			if (restTime >= stopTime)
			{
				inPlay = false;
				freeze();
				stopLoops();
				gameDelegate.ballStopped(this);
			}
		}
		else
		{
			restTime = 0f;
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (!inPlay)
		{
			return;
		}

		// the change the hit made to the velocity: along the contact normal, as large as the bounce
		Vector2 delta = mRB.velocity - lastVelocity;
		gameDelegate.ballCollided(this, delta);

		float hit = delta.magnitude;
		if (hit >= bounceSpeedMin)
		{
			int size = hit >= bounceSpeedLG ? 2 : (hit >= bounceSpeedMD ? 1 : 0);
			gameDelegate.ballBounced(this, size);

			if (audioModel != null && gameDelegate.ballAudioActive(this))
			{
				AudioSource[] sounds = size == 2 ? audioModel.ballBouncedLG : (size == 1 ? audioModel.ballBouncedMD : audioModel.ballBouncedSM);
				if (sounds != null)
				{
					audioModel.Play(sounds);
				}
			}
		}
	}

	/// <summary>
	/// Remembers the hole-tee of a cup the ball passes through (its hole trigger sits under the
	/// GolfHoleTee), so a sunk ball knows which tee lifts it.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		GolfHoleTee tee = other.GetComponentInParent<GolfHoleTee>();
		if (tee != null && (inPlay || sunk))
		{
			cupTee = tee;
		}
	}

	/// <summary>
	/// Leaves play; the delegate then usually deactivates this ball, and may hand it out again, so
	/// nothing is touched after the call.
	/// </summary>
	void kill(bool nearGround)
	{
		inPlay = false;
		stopLoops();
		gameDelegate.killBall(this, nearGround);
	}

	/// <summary>
	/// Something (the ground, or a trigger lying in it) just under the ball: a probe circle
	/// centred groundSkin of the radius below the ball's bottom, half that size so it keeps clear
	/// of the ball itself.
	/// </summary>
	bool isGrounded()
	{
		float radius = mCol.radius * Mathf.Abs(mTransform.localScale.y);
		float skin = radius * groundSkin;
		Vector2 probe = mTransform.position + Vector3.down * (radius + skin);
		return Physics2D.OverlapCircle(probe, skin * 0.5f, Layers.All) != null;
	}

	void freeze()
	{
		mRB.velocity = Vector2.zero;
		mRB.angularVelocity = 0f;
		mRB.simulated = false;
	}

	void updateLoops(bool rolling)
	{
		if (audioModel != null)
		{
			AudioSource flight = drums ? audioModel.ballInFlightStreak : audioModel.ballInFlight;
			AudioSource roll = drums ? audioModel.ballRollingStreak : audioModel.ballRolling;
			audioModel.StopLoop(rolling ? flight : roll);
			audioModel.PlayLoop(rolling ? roll : flight);
		}
	}

	void stopLoops()
	{
		if (audioModel != null)
		{
			audioModel.StopLoop(audioModel.ballInFlight);
			audioModel.StopLoop(audioModel.ballInFlightStreak);
			audioModel.StopLoop(audioModel.ballRolling);
			audioModel.StopLoop(audioModel.ballRollingStreak);
		}
	}
}
