/*
 * Drives a ball that rests still at its start position until the game runs, then falls under 2D
 * physics. Awake subscribes it to level and game events and registers it with the game manager,
 * and OnDestroy undoes both. Each frame it checks for bubbles in a circle around itself: while the
 * mouse button or space is held it pops them and scores a point for each, otherwise it only marks
 * them. Hitting an object whose name contains "Obstacle" either costs the enlarged state or ends
 * this ball. Entering the level-win trigger reports a win and parks the ball back at its start.
 */
using UnityEngine;

public class FallingBall : MonoBehaviour
{
	[HideInInspector]
	public Transform trans;

	public Vector3 startPos;

	private Rigidbody2D rigid;

	private Collider2D collider;

	private TrailRenderer trail;

	public SpriteRenderer sprite;

	[HideInInspector]
	public bool bigger;

	/// <summary>
	/// Base radius for bubble detection; Bigger multiplies it by 1.5, so 2.33 becomes about 3.5.
	/// </summary>
	public float startCircleCastDistance = 2.33f;

	private float circleCastDistance = 2.33f;

	private void Awake()
	{
		trans = transform;
		rigid = GetComponent<Rigidbody2D>();
		collider = GetComponent<Collider2D>();
		trail = GetComponentInChildren<TrailRenderer>();
		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		GameManager.Instance.OnGameRun += HandleGameRun;
		GameManager.Instance.OnGameRestart += HandleGameRestart;
		GameManager.Instance.OnGameWin += HandleGameWin;
		GameManager.Instance.AddBall(this);
	}

	private void HandleGameRun()
	{
		rigid.isKinematic = false;
		rigid.interpolation = RigidbodyInterpolation2D.Interpolate;
		// Shifts the ball by up to one unit on x and y as play begins, so its drop point varies
		// from run to run.
		trans.Translate(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
		trail.enabled = true;
		// Clearing after enabling drops any trail points left over from the reset move.
		trail.Clear();
	}

	private void HandleGameRestart()
	{
		ResetRigidbody();
	}

	private void Start()
	{
		// The enlarged state is read from the scale set in the scene: a scale within 0.01 of 1.5
		// on every axis starts big, and anything else is normalised to scale one.
		if (Vector3.Distance(trans.localScale, Vector3.one * 1.5f) < 0.01f)
		{
			Bigger(true);
		}
		else
		{
			Bigger(false);
		}
	}

	private void OnDestroy()
	{
		if (LevelManager.Instance != null)
		{
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
			LevelManager.Instance.OnLevelLoadStarts -= HandleLevelLoadStarts;
		}
		if (GameManager.Instance != null)
		{
			GameManager.Instance.OnGameRun -= HandleGameRun;
			GameManager.Instance.OnGameRestart -= HandleGameRestart;
			GameManager.Instance.OnGameWin -= HandleGameWin;
			GameManager.Instance.RemoveBall(this);
		}
	}

	/// <summary>
	/// Zeroes all motion and sets both the transform and the rigidbody position. Kinematic mode
	/// holds the ball still until HandleGameRun. Reactivating revives a ball hidden by game over.
	/// </summary>
	private void ResetRigidbody(Vector3 pos)
	{
		trail.Clear();
		trail.enabled = false;
		rigid.velocity = Vector2.zero;
		rigid.angularVelocity = 0f;
		trans.position = pos;
		rigid.position = pos;
		rigid.isKinematic = true;
		gameObject.SetActive(true);
	}

	public bool IsInGame()
	{
		// A reset ball is kinematic, so it does not count as in play until the next game run.
		return !rigid.isKinematic && gameObject.activeSelf;
	}

	private void ResetRigidbody()
	{
		ResetRigidbody(startPos);
	}

	private void HandleLevelLoadStarts()
	{
	}

	private void HandleGameWin()
	{
		trail.Clear();
		trail.enabled = false;
	}

	private void HandleLevelLoadIsDone()
	{
		ResetRigidbody();
		// The collider is turned off on reaching the win trigger and turned back on here.
		collider.enabled = true;
	}

	private void OnCollisionEnter2D(Collision2D c)
	{
		GameObject obstacle = c.gameObject;
		if (obstacle.name.Contains("Obstacle"))
		{
			// An enlarged ball survives one obstacle hit: the obstacle is hidden and the ball
			// shrinks to normal.
			if (bigger)
			{
				obstacle.SetActive(false);
				Bigger(false);
			}
			else
			{
				GameOverParticle gameOverParticle = FallingBallGameOverParticleManager.Instance.GetGameOverParticle();
				gameOverParticle.Reset();
				gameOverParticle.trans.position = trans.position;
				gameOverParticle.gameObject.SetActive(true);
				// For the last ball, game over is raised and the ball is only hidden, so
				// ContinueGame can revive it. The obstacle is destroyed so the revived ball does
				// not meet it again. With other balls left, this one is destroyed, and OnDestroy
				// removes it from the manager.
				if (GameManager.Instance.balls.Count == 1)
				{
					GameManager.Instance.GameOver(trans.position, this);
					gameObject.SetActive(false);
					Destroy(obstacle);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		GameObject other = c.gameObject;
		Coin coin = other.GetComponent<Coin>();
		if (coin != null)
		{
			coin.PickUp(0);
		}
		else if (other.name.Contains("LevelWin"))
		{
			// In bonus levels the win counts only if IsLastBallInGame is true. In either case the
			// ball is then parked, so it stops counting as in game.
			if (LevelManager.IsBonus())
			{
				if (GameManager.Instance.IsLastBallInGame())
				{
					GameManager.Instance.GameWin();
				}
			}
			else
			{
				GameManager.Instance.GameWin();
			}
			collider.enabled = false;
			ResetRigidbody();
		}
	}

	private void Update()
	{
		if (Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space))
		{
			// A cast with zero distance works as an overlap test of a circle with this radius at
			// the ball's position.
			RaycastHit2D[] hits = Physics2D.CircleCastAll(trans.position, circleCastDistance, trans.position, 0f);
			for (int i = 0; i < hits.Length; i++)
			{
				FallingBallBubble bubble = hits[i].collider.GetComponent<FallingBallBubble>();
				if (bubble != null)
				{
					bubble.Disable();
					PointsManager.Instance.AddPoint();
				}
			}
		}
		else
		{
			RaycastHit2D[] hits = Physics2D.CircleCastAll(trans.position, circleCastDistance, trans.position, 0f);
			for (int i = 0; i < hits.Length; i++)
			{
				FallingBallBubble bubble = hits[i].collider.GetComponent<FallingBallBubble>();
				if (bubble != null)
				{
					// A marked bubble unmarks itself shortly afterwards unless it is marked again
					// in a later frame.
					bubble.Mark();
				}
			}
		}
	}

	public void Bigger(bool enable = true)
	{
		bigger = enable;
		if (enable)
		{
			trans.localScale = Vector3.one * 1.5f;
			circleCastDistance = startCircleCastDistance * 1.5f;
		}
		else
		{
			trans.localScale = Vector3.one;
			circleCastDistance = startCircleCastDistance;
		}
	}

	public void ContinueGame(Vector3 gameOverPos)
	{
		// Revives the ball where it died; it stays kinematic until the next game run.
		ResetRigidbody(gameOverPos);
	}
}
