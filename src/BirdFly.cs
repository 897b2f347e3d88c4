/*
 * Controls the player bird. Holding the mouse button sets an upward velocity, and health drains
 * each second (twice as fast under super speed) until it drops below zero, which switches
 * GameManager to GAMESTATE_ChoicePAUSE. The bird tracks two timed buffs: superSpeedTime refills on
 * contact with a "Flame" object, and slowTime is set by BubbleFly. Each frame it writes the game
 * scroll speed and the buff icon from those buffs. _instance is assigned in Awake, so Aim and
 * BubbleFly can read the buff timers through it in their own Update and trigger calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BirdFly : MonoBehaviour {
    public int wingCurrentNum;
    private Animator birdAnim;
    public GameObject wingText;
    public int i;
    /// <summary>
    /// The inspector value is the buff's full duration. Awake moves it into resetsuperSpeedTime and
    /// zeroes this field, so play starts unbuffed.
    /// </summary>
    public float superSpeedTime = 10;
    public float resetsuperSpeedTime;
    public static BirdFly _instance;
    public float hpTotal;   //血量总数
    public float hpCurrent = 50;    //血量计数
    public Scrollbar hpScrollbar;
    public float slowTime;
    public Sprite[] buffSprite; //buff图片
    public GameObject buffImage;    //buff图片
    public GameObject buffText;
    public GameObject loving;
    private float lovingTime;
    public GameObject burning;
    // Use this for initialization
    void Awake () {
        _instance = this;
        birdAnim = GetComponent<Animator>();
        wingText.GetComponent<Text>().text = "X " + wingCurrentNum;
        resetsuperSpeedTime = superSpeedTime;
        superSpeedTime = 0f;

        // The starting health (50 by default) becomes the maximum, so the scrollbar begins full
        // and healing is capped at that value.
        hpTotal = hpCurrent;
        hpScrollbar.size = hpCurrent / hpTotal;
        loving.SetActive(false);
        lovingTime = 0;

	}

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        birdAnim.SetInteger("clickNum", GameManager._intance.clickNum);
        if (GameManager._intance.GameState == GameManager.GAMESTATE_PLAYING) {
            birdAnim.SetFloat("superSpeedTime", superSpeedTime);

            Vector3 screenPos = Input.mousePosition;
            // Presses within 150 pixels of the top of the screen do not lift the bird.
            if (Input.GetMouseButton(0) && screenPos.y < Screen.height - 150)
            {
                GetComponent<Rigidbody2D>().velocity = new Vector3(0, 4f);
            }
            wingText.GetComponent<Text>().text = "X " + wingCurrentNum;
            // Only the sign of the timer matters, so it is allowed to run below zero. It only
            // counts down while playing.
            superSpeedTime -= Time.deltaTime;
            //debuff
            if (superSpeedTime >0)
            {
                // With 50 health and no healing, the bird lasts 50 seconds normally or 25 seconds
                // under super speed.
                hpCurrent -= Time.deltaTime*2;
            } else
            {
                hpCurrent -= Time.deltaTime;
            }
            hpScrollbar.size = hpCurrent / hpTotal;

            // Only decremented while positive, so it stops just below zero.
            if (slowTime > 0)
            {
                slowTime -= Time.deltaTime;
            }
            if (hpCurrent > hpTotal)
            {
                hpCurrent = hpTotal;
            }
            if (hpCurrent < 0)
            {
                // Setting this state also makes bubbles and flames play their death animations and
                // makes trigger handlers ignore contacts.
                GameManager._intance.GameState = GameManager.GAMESTATE_ChoicePAUSE;
            }

            
        }
        // Uses the same 10.8-unit vertical wrap as the other moving objects.
        if (this.transform.position.y >6)
        {
            this.transform.position = new Vector3 (this.transform.position.x,this.transform.position.y-10.8f,this.transform.position.z);
        }
        if (this.transform.position.y < -4.8f)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 10.8f, this.transform.position.z);
        }
        //buffImage
        if (superSpeedTime >0)
        {
            burning.SetActive(true);
            buffImage.SetActive(true);
            buffImage.GetComponent<Image>().sprite = buffSprite[0];
            buffText.GetComponent<Text>().text = string.Format("{0:f2}", superSpeedTime);
            GameManager._intance.speed = 4;
        } else if(slowTime >0)
        {
            burning.SetActive(false);
            buffImage.SetActive(true);
            buffImage.GetComponent<Image>().sprite = buffSprite[1];
            buffText.GetComponent<Text>().text = string.Format("{0:f2}", slowTime);
            GameManager._intance.speed = 1;
        } else
        {
            burning.SetActive(false);
            buffImage.SetActive(false);
            GameManager._intance.speed = 2;
        }

        //自然下落最高速度
        Vector2 birdVelocity = GetComponent<Rigidbody2D>().velocity;
        // Caps falling speed at 10 units per second without limiting upward speed.
        birdVelocity.y = Mathf.Max(-10f, birdVelocity.y);
        GetComponent<Rigidbody2D>().velocity = birdVelocity;

        // The 2-second heart display counts down every frame, in any game state.
        if (lovingTime> 0)
        {
            lovingTime -= Time.deltaTime;
            loving.SetActive(true);
        } else
        {
            loving.SetActive(false);
        }
	}
    public void RefreshAction()
    {
        birdAnim.SetInteger("clickNum", GameManager._intance.clickNum);
    }

    public void getLife()
    {
        GetComponent<Rigidbody2D>().gravityScale = 1;
    }

    public void ReduceSunShine()
    {
        // Floors the count at zero: with 3 wings and a reduction of 5, the result is 0. The
        // counter i is also reset.
        wingCurrentNum -= GameManager._intance.reduceWingNum;
        wingCurrentNum = Mathf.Max(wingCurrentNum, 0);

        i = 0;
        wingText.GetComponent<Text>().text = "X " + wingCurrentNum;
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (GameManager._intance.GameState == GameManager.GAMESTATE_ChoicePAUSE)
        {
            return;
        }
        if (collider.tag == "Flame")
        {
            superSpeedTime = resetsuperSpeedTime;
        }
        if (collider.tag == "Aim")
        {
            // Healing can briefly exceed hpTotal, and Update clamps it on the next playing frame.
            hpCurrent += 15;
            lovingTime = 2;
            wingCurrentNum++;
        }
    }

}
