/*
 * Provides shared enemy behavior: a health counter, a state field with the time spent in the
 * current state, and direction flipping. An enemy starts in HANG. SetAlive moves it to ALIVE and
 * fires the Alive animator trigger, and Jump only leaves ALIVE for ATTACK. Each hit removes one
 * health point, and dropping below one spawns deathPrefab and destroys the object.
 */
using UnityEngine;

public class Enemy : BaseCharacterLogic
{
	public GameObject deathPrefab;
	public float gravity = -25f;
	public float runSpeed = 8f;
	public float groundDamping = 20f; // how fast do we change direction? higher means faster
	public float inAirDamping = 5f;
	public float jumpHeight = 3f;
	public int startingHealth = 1;
    public Vector3 scale = new Vector3(1f, 1f, 1f);

	protected Animator _animator;
	protected float normalizedHorizontalSpeed;
	protected Vector3 _velocity;
	protected EnemyState state;
	protected int health;
	protected float stateTime;
	public enum EnemyState
	{
		HANG,
		ALIVE,
		DEAD,
		ATTACK
	}

	protected virtual void Update()
	{
		stateTime += Time.deltaTime;
		// Writing scale every frame is what makes Flip's mirrored x take effect; any direct change
		// to localScale is overwritten here.
		transform.localScale = scale;
	}

	protected void Awake()
	{
		_controller = GetComponent<Prime31.CharacterController2D>();
		_animator = GetComponent<Animator>();
		normalizedHorizontalSpeed = -1f;
        health = startingHealth;

		state = EnemyState.HANG;
	}

	protected void Flip()
	{
        scale = new Vector3(-scale.x, scale.y, scale.z);
		// Toggles between -1 and 1; any value other than exactly -1 becomes -1.
		if (normalizedHorizontalSpeed == -1f) 
		{
			normalizedHorizontalSpeed = 1;
		}
		else 
		{
			normalizedHorizontalSpeed = -1f;
		}
	}

	public void TakeDamage()
	{
		// With startingHealth 1, one hit kills; with 0 or less, the first hit kills as well.
		health--;
		if (health < 1)
		{
			SetDead();
		}
	}

    public override void TakeDamage(Vector3 damageDir, int damage, bool passOut, bool freezeFrame)
	{
		// Every call costs exactly one health point, whatever direction, damage or flags are
		// passed.
		TakeDamage();
	}

	public void SetDead()
	{
		// A second hit in the frame it died finds it dead already and spawns no second death prefab.
		if (state == EnemyState.DEAD) return;
		state = EnemyState.DEAD;

		Instantiate(deathPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);

		stateTime = 0;
	}

	public void SetAlive()
	{
		state = EnemyState.ALIVE;

		stateTime = 0;

		_animator.SetTrigger("Alive");
	}

	public virtual void Jump(bool jumpDirRight = false)
	{
		// Jumping only starts from ALIVE, so a hanging, attacking or dead enemy ignores it.
		if (state != EnemyState.ALIVE)
		{
			return;
		}

		state = EnemyState.ATTACK;
		stateTime = 0;
	}
}
