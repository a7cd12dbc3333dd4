using System;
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

	public float startCircleCastDistance = 2.33f;

	private float circleCastDistance = 2.33f;

	private void Awake()
	{
		this.trans = base.transform;
		this.rigid = base.GetComponent<Rigidbody2D>();
		this.collider = base.GetComponent<Collider2D>();
		this.trail = base.GetComponentInChildren<TrailRenderer>();
		LevelManager.Instance.OnLevelLoadStarts += new Action(this.HandleLevelLoadStarts);
		LevelManager.Instance.OnLevelLoadIsDone += new Action(this.HandleLevelLoadIsDone);
		GameManager.Instance.OnGameRun += new Action(this.HandleGameRun);
		GameManager.Instance.OnGameRestart += new Action(this.HandleGameRestart);
		GameManager.Instance.OnGameWin += new Action(this.HandleGameWin);
		GameManager.Instance.AddBall(this);
	}

	private void HandleGameRun()
	{
		this.rigid.isKinematic = false;
		this.rigid.interpolation = RigidbodyInterpolation2D.Interpolate;
		this.trans.Translate(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
		this.trail.enabled = true;
		this.trail.Clear();
	}

	private void HandleGameRestart()
	{
		this.ResetRigidbody();
	}

	private void Start()
	{
		if (Vector3.Distance(this.trans.localScale, Vector3.one * 1.5f) < 0.01f)
		{
			this.Bigger(true);
		}
		else
		{
			this.Bigger(false);
		}
	}

	private void OnDestroy()
	{
		if (LevelManager.Instance != null)
		{
			LevelManager.Instance.OnLevelLoadIsDone -= new Action(this.HandleLevelLoadIsDone);
			LevelManager.Instance.OnLevelLoadStarts -= new Action(this.HandleLevelLoadStarts);
		}
		if (GameManager.Instance != null)
		{
			GameManager.Instance.OnGameRun -= new Action(this.HandleGameRun);
			GameManager.Instance.OnGameRestart -= new Action(this.HandleGameRestart);
			GameManager.Instance.OnGameWin -= new Action(this.HandleGameWin);
			GameManager.Instance.RemoveBall(this);
		}
	}

	private void ResetRigidbody(Vector3 pos)
	{
		this.trail.Clear();
		this.trail.enabled = false;
		this.rigid.velocity = Vector2.zero;
		this.rigid.angularVelocity = 0f;
		this.trans.position = pos;
		this.rigid.position = pos;
		this.rigid.isKinematic = true;
		base.gameObject.SetActive(true);
	}

	public bool IsInGame()
	{
		return !this.rigid.isKinematic && base.gameObject.activeSelf;
	}

	private void ResetRigidbody()
	{
		this.ResetRigidbody(this.startPos);
	}

	private void HandleLevelLoadStarts()
	{
	}

	private void HandleGameWin()
	{
		this.trail.Clear();
		this.trail.enabled = false;
	}

	private void HandleLevelLoadIsDone()
	{
		this.ResetRigidbody();
		this.collider.enabled = true;
	}

	private void OnCollisionEnter2D(Collision2D c)
	{
		GameObject gameObject = c.gameObject;
		if (gameObject.name.Contains("Obstacle"))
		{
			if (this.bigger)
			{
				gameObject.SetActive(false);
				this.Bigger(false);
			}
			else
			{
				GameOverParticle gameOverParticle = FallingBallGameOverParticleManager.Instance.GetGameOverParticle();
				gameOverParticle.Reset();
				gameOverParticle.trans.position = this.trans.position;
				gameOverParticle.gameObject.SetActive(true);
				if (GameManager.Instance.balls.Count == 1)
				{
					GameManager.Instance.GameOver(this.trans.position, this);
					base.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		GameObject gameObject = c.gameObject;
		Coin component = gameObject.GetComponent<Coin>();
		if (component != null)
		{
			component.PickUp(0);
		}
		else if (gameObject.name.Contains("LevelWin"))
		{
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
			this.collider.enabled = false;
			this.ResetRigidbody();
		}
	}

	private void Update()
	{
		if (Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space))
		{
			RaycastHit2D[] array = Physics2D.CircleCastAll(this.trans.position, this.circleCastDistance, this.trans.position, 0f);
			for (int i = 0; i < array.Length; i++)
			{
				RaycastHit2D raycastHit2D = array[i];
				FallingBallBubble component = raycastHit2D.collider.GetComponent<FallingBallBubble>();
				if (component != null)
				{
					component.Disable();
					PointsManager.Instance.AddPoint();
				}
			}
		}
		else
		{
			RaycastHit2D[] array2 = Physics2D.CircleCastAll(this.trans.position, this.circleCastDistance, this.trans.position, 0f);
			for (int j = 0; j < array2.Length; j++)
			{
				RaycastHit2D raycastHit2D2 = array2[j];
				FallingBallBubble component2 = raycastHit2D2.collider.GetComponent<FallingBallBubble>();
				if (component2 != null)
				{
					component2.Mark();
				}
			}
		}
	}

	public void Bigger(bool enable = true)
	{
		this.bigger = enable;
		if (enable)
		{
			this.trans.localScale = Vector3.one * 1.5f;
			this.circleCastDistance = this.startCircleCastDistance * 1.5f;
		}
		else
		{
			this.trans.localScale = Vector3.one;
			this.circleCastDistance = this.startCircleCastDistance;
		}
	}

	public void ContinueGame(Vector3 gameOverPos)
	{
		this.ResetRigidbody(gameOverPos);
	}
}
