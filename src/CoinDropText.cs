using UnityEngine;

/// <summary>
/// Floating coin text that rises faster every frame and destroys itself after one second.
/// </summary>
public class CoinDropText : MonoBehaviour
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

        transform.position += new Vector3(0f, moveAmt*2f, 0f);
        spawnCounter += Time.deltaTime;

        if (spawnCounter >= 1)
        {
            Destroy(this.gameObject);
        }
	}
}
