/*
 * Spawns a flame at a random height and size just right of the view, then scrolls it left at
 * GameManager's speed while playing, so it moves faster under super speed and slower under slow.
 * The flame is destroyed once past x = -13, or after its "flameDie" animation is 90% played; that
 * animation is triggered by touching the bird or by the game entering GAMESTATE_ChoicePAUSE.
 * BirdFly reacts to the "Flame" tag to refill super speed.
 */
using UnityEngine;

public class Flame : MonoBehaviour {
    public bool flameDie;
    private Animator flameAnim;
    float flameSize;
    // Use this for initialization
    void Start () {
        flameAnim = GetComponent<Animator>();
        SetInitialization();
        flameSize = Random.Range(0.6f, 1f);
        transform.localScale = new Vector3(transform.localScale.x * flameSize,
        transform.localScale.y * flameSize, transform.localScale.z);
    }
	
	// Update is called once per frame
	void Update () {
        if (GameManager._intance.GameState == GameManager.GAMESTATE_PLAYING)
        {
            // Scaling by deltaTime makes speed in units per second: 2 normally, 4 under super
            // speed, 1 under slow.
            transform.Translate(Vector3.left * GameManager._intance.speed * Time.deltaTime);
        }
        // Off-screen flames are removed directly, without the death animation.
        if (transform.position.x < -13)
        {
            Destroy(gameObject);
        }
        if (GameManager._intance.GameState == GameManager.GAMESTATE_ChoicePAUSE)
        {
            flameDie = true;
            flameAnim.SetBool("flameDie", flameDie);
        }

        AnimatorStateInfo stateInfo = flameAnim.GetCurrentAnimatorStateInfo(0);
        // Like bubbles, the flame waits for the "flameDie" state to nearly finish, so the bird's
        // pickup is visible before removal.
        if (stateInfo.normalizedTime >= 0.9f && stateInfo.IsName("flameDie"))
        {
            Destroy(gameObject);
        }
    }

    void SetInitialization()
    {
        transform.position = new Vector3(Random.Range(5.1f, 5.4f), Random.Range(-3.5f, 4.8f), 
        transform.position.z);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (GameManager._intance.GameState == GameManager.GAMESTATE_ChoicePAUSE)
        {
            return;
        }
        if (other.tag == "Player")
        {
            flameDie = true;
            flameAnim.SetBool("flameDie", flameDie);
        }
    }
}
