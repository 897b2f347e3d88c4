/*
 * Spawns a rotated, randomly sized bubble just past the right edge that drifts with a random
 * velocity and wraps vertically. A bubble dies when its 4 to 7 second lifetime runs out, when it
 * touches the bird or a flame, or when the game enters GAMESTATE_ChoicePAUSE. Dying sets the
 * animator's "bubbleDie" bool, and the object is destroyed once the "bubbleDie" state is 90%
 * played. A bird hit scores a point during super speed and otherwise slows the bird for one
 * second.
 */
using UnityEngine;

public class BubbleFly : MonoBehaviour {
    float xSpeed;
    float ySpeed;
    public int bubbleID;
    public bool bubbleDie;
    float bubbleSize;
    private Animator bubbleAnim;
    private float bubbleLife;
    
    // Use this for initialization
    void  Start () {
        SetSpeed();
        // The integer overload excludes the maximum, so the lifetime is 4, 5, 6 or 7 seconds.
        bubbleLife = Random.Range(4, 8);
        bubbleAnim = GetComponent<Animator>();
        // The animation variant is 1 to 4, since 5 is excluded.
        bubbleID = Random.Range(1, 5);
        bubbleAnim.SetInteger("bubbleID",bubbleID);
        // The factor (0.2 to 1.5) scales the prefab's x and y and leaves z untouched.
        bubbleSize = Random.Range(0.2f,1.5f);
        transform.localScale = new Vector3(transform.localScale.x*bubbleSize,
        transform.localScale.y * bubbleSize,transform.localScale.z);

    }

    // Update is called once per frame
    void Update () {
        if (bubbleLife >0)
        {
            bubbleLife -=  Time.deltaTime;
        }
        if (bubbleLife <= 0)
        {
            bubbleDie = true;
            bubbleAnim.SetBool("bubbleDie", bubbleDie);
        }

        if (this.transform.position.y > 6)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - 10.8f, this.transform.position.z);
        }
        if (this.transform.position.y < -4.8f)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 10.8f, this.transform.position.z);
        }

        if (GameManager._intance.GameState ==GameManager.GAMESTATE_ChoicePAUSE)
        {
            bubbleDie = true;
            bubbleAnim.SetBool("bubbleDie", bubbleDie);
        }

        // Destruction waits until the animator is actually in the "bubbleDie" state and nearly
        // finished, so setting the bool alone does not remove the bubble.
        AnimatorStateInfo stateInfo = bubbleAnim.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.normalizedTime >= 0.9f && stateInfo.IsName("bubbleDie"))
        {
            Destroy(gameObject);
        }
    }

    void SetSpeed()
    {
        // Whole-degree rotation from 0 to 359.
        transform.Rotate(0, 0, Random.Range(0, 360));
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        // Spawns just right of the view (x 5.2 to 5.5) at a height between -4 and 5.
        transform.position = new Vector3(Random.Range(5.2f, 5.5f), Random.Range(-4f, 5f), transform.position.z);
        // Horizontal speed leans left (-3.5 to 3) and vertical speed is always upward (1 to 2).
        xSpeed = Random.Range(-3.5f, 3f);
        ySpeed = Random.Range(1f, 2f);
        GetComponent<Rigidbody2D>().velocity = new Vector2(xSpeed, ySpeed);

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (GameManager._intance.GameState == GameManager.GAMESTATE_ChoicePAUSE)
        {
            return;
        }
        if (other.tag == "Player" || other.tag == "Flame")
        {
            bubbleDie = true;
            bubbleAnim.SetBool("bubbleDie", bubbleDie);

        }
        if (other.tag == "Player")
        {
            if (BirdFly._instance.superSpeedTime > 0)
            {
                GameManager._intance.score++;
            } else
            {
                // Assigns rather than adds, so repeated hits keep the slow at one second instead
                // of stacking.
                BirdFly._instance.slowTime = 1f;
            }
        }
    }

}
