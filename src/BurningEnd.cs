using UnityEngine;

public class BurningEnd : MonoBehaviour {
    private Animator burningAnim;
	// Use this for initialization
	void Start () {
        burningAnim = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
        AnimatorStateInfo burningStateInfo = burningAnim.GetCurrentAnimatorStateInfo(0);
        // Removes the object once its current animation reaches 95%, whatever state is playing.
        if (burningStateInfo.normalizedTime >= 0.95f)
        {
            Destroy(gameObject);
        }
    }
}
