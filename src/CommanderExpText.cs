using UnityEngine;

/// <summary>
/// Experience text that drifts right, speeding up each frame, and is destroyed after 1.75 seconds.
/// </summary>
public class CommanderExpText : MonoBehaviour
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

        transform.position += new Vector3(moveAmt*1.5f, 0f, 0f);
        spawnCounter += Time.deltaTime;

        if (spawnCounter >= 1.75f)
        {
            Destroy(this.gameObject);
        }
	}
}
