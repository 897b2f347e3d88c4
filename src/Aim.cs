/*
 * Drives a target sprite that the bird can touch for health (BirdFly reacts to the "Aim" tag). The
 * sprite wraps vertically between -4.8 and 6, jumps 3 to 5 units ahead whenever it falls behind
 * the bird's x or is touched, and fades back in from low alpha. Calling getLife turns on gravity
 * and starts AimFly every 0.75 seconds, which gives a random upward kick only while the game is
 * playing, with horizontal drift skewed by the bird's current buff.
 */
using UnityEngine;

public class Aim : MonoBehaviour {
    float xvel;
    float yvel;

    private Animator aimAnim;
    GameObject bird;
    private Transform birdTransform;
	// Use this for initialization
	void Start () {
        aimAnim = GetComponent<Animator>();
        bird = GameObject.FindGameObjectWithTag("Player");
        birdTransform = bird.transform;

	}
	
	// Update is called once per frame
	void Update () {
        aimAnim.SetInteger("clickNum", GameManager._intance.clickNum);

        Vector3 aimPos = this.transform.position;
        // The screen wraps with a 10.8 span: for example, y = 6.3 becomes -4.5, and y = -5.0
        // becomes 5.8.
        if (aimPos.y > 6)
        {
            aimPos.y -= 10.8f;
        }
        if (aimPos.y < -4.8f)
        {
            aimPos.y += 10.8f;
        }
        if (aimPos.x < birdTransform.position.x)
        {
            aimPos.x += Random.Range(3f, 5f);
            // The sprite restarts at alpha 0.2 so it visibly fades back in after jumping ahead.
            this.GetComponent<SpriteRenderer>().color = new Color(256, 256, 256, 0.2f);
        }

        this.transform.position = aimPos;

        // Alpha rises 0.01 per frame, so the fade depends on frame rate: about 80 frames from 0.2
        // and 100 frames from 0.
        if (this.GetComponent<SpriteRenderer>().color .a < 1f)
        {
            this.GetComponent<SpriteRenderer>().color = new Color(256, 256, 256, this.GetComponent<SpriteRenderer>().color.a+0.01f);
        }
	}
    public void RefreshAction()
    {
        aimAnim.SetInteger("clickNum", GameManager._intance.clickNum);
    }

    public void getLife()
    {
        GetComponent<Rigidbody2D>().gravityScale = 1;

        // The method is looked up by its string name, so renaming AimFly silently stops the kicks.
        // Each extra getLife call starts another repetition.
        InvokeRepeating("AimFly",0.1f,0.75f);
    }

    

    public void AimFly()
    {
        if (GameManager._intance.GameState != GameManager.GAMESTATE_PLAYING)
        {
            return;
        }

        // Under super speed the drift range is -2.2 to 1.2 (leaning left). Under slow it is -1.2
        // to 2.2 (leaning right). Otherwise the range is symmetric.
        if (BirdFly._instance.superSpeedTime > 0)
        {
            xvel = Random.Range(-2.2f, 1.2f);
        } else if (BirdFly._instance.slowTime > 0)
        {
            xvel = Random.Range(-1.2f, 2.2f);
        } else
        {
            xvel = Random.Range(-1.2f, 1.2f);
        }
        yvel = Random.Range(1.5f, 5.8f);
        GetComponent<Rigidbody2D>().velocity = new Vector3(xvel, yvel);
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            Vector3 aimPos = this.transform.position;
            aimPos.x += Random.Range(3f, 5f);
            aimPos.y += Random.Range(-2f, 2f);
            this.transform.position = aimPos;
            // Alpha 0 hides the sprite after a hit, and Update then fades it back over about 100
            // frames.
            this.GetComponent<SpriteRenderer>().color = new Color(256, 256, 256, 0);
        }
    }
}
