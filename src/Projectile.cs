/*
 * Moves straight toward targetPos at 8 units per second and is destroyed once within 0.35 units.
 * It rotates 90° about z if the target lies to the right and -90° otherwise, so targetPos must be
 * set before Start.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    public Vector3 targetPos;
    private float moveAmt;
    private float moveSpeed = 8;
    public bool isKnife;

	// Use this for initialization
	void Start () {
        if (transform.position.x < targetPos.x) {
            transform.rotation = Quaternion.Euler(0, 0, 90f);
        } else {
            transform.rotation = Quaternion.Euler(0, 0, -90f);
        }
	}
	
	// Update is called once per frame
	void Update () {
		if ((targetPos - transform.position).magnitude > .35f) {
            moveAmt = (moveSpeed * Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position, targetPos, moveAmt);
        } else {
            Destroy(this.gameObject);
        }
	}
}
