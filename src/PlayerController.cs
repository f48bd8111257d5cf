/*
 * Rolls the player's rigidbody from the raw input axes and reports stars and the goal to the
 * GameManager. It respawns the player at its start point on touching an enemy or falling below y =
 * -2.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    public GameManager manager;

    public float moveSpeed;
    public GameObject deathParticles;

    float maxSpeed = 20.0f;

    Vector3 move;
    Vector3 spawnPoint;

    public AudioClip[] audioClip;

	// Use this for initialization
	void Start () {
        manager = manager.GetComponent<GameManager>();
        spawnPoint = transform.position;
	}
	
	void FixedUpdate () {
        move = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        // Normalising keeps diagonal input as strong as a single axis. Force is added only while
        // speed is at most 20, so speed can pass 20 by one step's push.
        move.Normalize();
        Vector3 curSpeed = rigidbody.velocity;
        if (curSpeed.magnitude <= maxSpeed)
        {
            rigidbody.AddForce(move * moveSpeed);
        }

        if(transform.position.y < -2)
        {
            Die();
        }
	}

    void OnCollisionEnter(Collision o)
    {
        if (o.transform.tag == "Enemy")
        {
                Die();

            
        }
    }

    void OnTriggerEnter(Collider o)
    {
        if (o.transform.tag == "Star")
        {
            manager.starCount++;
            PlaySound(0);
            Destroy(o.gameObject);
        }

        // The goal counts only once every star is collected; pausing time here stops the countdown
        // and physics before the win panel opens.
        if(o.transform.tag == "Goal" && manager.starCount == manager.totalStarCount)
        {
            PlaySound(1);
            Time.timeScale = 0;
            manager.CompleteLevel();
        }
    }

    /// <summary>
    /// Indexes 0, 1 and 2 are used for star, goal and death, so audioClip needs at least three
    /// clips.
    /// </summary>
    void PlaySound(int index)
    {
        audio.clip = audioClip[index];
        audio.Play();
    }

    void Die()
    {
        PlaySound(2);
        Instantiate(deathParticles, transform.position, Quaternion.identity);
        // The ball starts again at rest, so it does not carry its old speed away from its start.
        transform.position = spawnPoint;
        rigidbody.velocity = Vector3.zero;
    }
}
