using UnityEngine;

/// <summary>
/// Damage text drifting up four times faster than right, speeding up each frame, destroyed after
/// 0.75 seconds.
/// </summary>
public class DmgText : MonoBehaviour
{
	private float spawnCounter;
    private float moveAmt = 0f;
    private float moveSpeed = 1f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        moveAmt += moveSpeed * Time.deltaTime;

        transform.position += new Vector3(moveAmt, moveAmt*4f, 0f);
        spawnCounter += Time.deltaTime;

        if (spawnCounter >= 0.75f)
        {
            Destroy(this.gameObject);
        }
	}
}
