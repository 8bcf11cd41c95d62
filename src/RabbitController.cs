/*
 * Moves one spawned enemy leftward each physics step, steers it toward a target row tY and tracks
 * its health. Launch activates a copy (isTemplate false) with its speed, health and row.
 * FixedUpdate then moves it only while the game is unpaused and hints are dismissed, and re-sorts
 * the sprite by height. Hit subtracts damage and either tints it and shows the health bar, or at
 * zero marks it dead and plays its death. Passing controller.minX calls KillCitizen with hurtHP
 * and hides it.
 */
using UnityEngine;

public class RabbitController : MonoBehaviour {

	public bool isTemplate = true;
	float speed;
	float speedY;
	float leftX = 3;
	public bool lastPos;
	Vector3 pos;
	/// <summary>
	/// -10 means no hurt tint is active. Hit sets it to 1, and FixedUpdate counts it down and
	/// restores white once it reaches zero.
	/// </summary>
	float clTimer = -10;

	public float tY;
	SpawnerController controller;
	public AudioSource[] snd_die;
	public AudioSource[] snd_scream;
	Color HURT_COLOR = new Color(255/255f, 158/255f, 158/255f);
	public bool checkedHint;
	public int hurtHP = 1;
	float health;
	float startHealth;
	HealthBar healthBar;
	SpriteRenderer sprite;
	public bool isDied;

	void Awake() {
		healthBar = transform.GetChild(0).GetComponent<HealthBar>();
		sprite = GetComponent<SpriteRenderer>();
	}

	public void SetSpeed(float _speed) {
		speed = _speed;
		// Animation rate follows movement speed: 0.007 plays at the normal rate, and 0.014 plays
		// at double.
		GetComponent<Animator>().speed = _speed / 0.007f;
	}

	void FixedUpdate () {

		if (isDied || isTemplate) return;
		
		if (Random.Range(0, 2000) == 0) {
			snd_scream[Random.Range(0, snd_scream.Length)].Play();
		}

		if (clTimer <= 0 && clTimer > -10) {
			sprite.color = Color.white;
			clTimer = -10;
		} else if (clTimer > 0) {
			clTimer -= Time.deltaTime;
		}

		if (controller != null && !controller.gameController.isPaused && controller.gameController.dontShowHint) {
		
			// Vertical movement continues only while farther than one step from tY, so the rabbit
			// never overshoots its row.
			if (Mathf.Abs(tY - transform.position.y) > speedY ) {
				pos = transform.position + new Vector3(-speed, speedY, 0);
				// Lower rabbits draw on top: y = 1 gives 501 - 40 = 461, while y = -1 gives 541.
				var order = -(int)Mathf.Round(pos.y * 40) + 501;
				sprite.sortingOrder = order;
			} else {
				pos = transform.position + new Vector3(-speed, 0, 0);
			}

			if (!checkedHint && pos.x < 5) {
				checkedHint = true;
				controller.gameController.checkNeedHint();
			}
			// Between leftX and -5 the rabbit snaps to its row. Past -5 it picks row -3 or 3 by
			// which half it is in, and drifts there over about four units of x.
			if (pos.x < leftX && pos.x >= -5) {
				pos.y = tY;
			} else if (pos.x < -5) {
				if (transform.position.y <= 0) tY = -3;
				if (transform.position.y > 0) tY = 3;
				speedY = (tY - transform.position.y) / 4 * speed;
				controller.CheckHidden();
				
			}
			transform.position = pos;
	
			if (controller != null) {
				if (pos.x < controller.minX){
					controller.KillCitizen(hurtHP);
					Hide();
				} 
	
				if (pos.x < controller.minX - 3) {
					Destroy(gameObject);
				}
			}
		}
	}

	public void Launch(
		SpawnerController controller, 
		float _speed, float health, float _tY) 
	{
		SetSpeed(_speed);
		this.tY = _tY;
		// Sets vertical speed so tY is reached just as x reaches leftX. For example, from (7, 1)
		// toward row 0 with leftX 3, speedY is -1/4 of speed.
		speedY = (_tY - transform.position.y)  / (transform.position.x - leftX) * speed;
		this.health = health;
		startHealth = health;
		this.controller = controller;
		isTemplate = false;
		isDied = false;
		sprite.color = Color.white;
		if (healthBar == null) healthBar = transform.GetChild(0).GetComponent<HealthBar>();
		healthBar.Hide();
	}

	public void Hit(float damage) {
		health -= damage;

		if (health <= 0 ) {
			// isDied stops Die, and so the score and death sound, from running again when further
			// hits land.
			if (!isDied) {
				if (healthBar == null) healthBar = transform.GetChild(0).GetComponent<HealthBar>();
				healthBar.Hide();
				isDied = true;
				Die();
			}
		} else {

			clTimer = 1;
			sprite.color = HURT_COLOR;

			if (healthBar == null) healthBar = transform.GetChild(0).GetComponent<HealthBar>();
			healthBar.SetValue(health/startHealth);
			healthBar.Show(1f);
		}
	}

	public void Die() {
		snd_die[Random.Range(0, snd_die.Length)].Play();
		controller.AddScore();
		GetComponent<Animator>().Play("RabbitDeath");
	}

	public void Hide() {
		controller.removeFromScreen();
		gameObject.SetActive(false);
	}
}
