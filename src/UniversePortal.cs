using UnityEngine;

/// <summary>
/// Triggers the universe change when a ball enters.
/// </summary>
public class UniversePortal : MonoBehaviour
{
	public ParallelUniverse parallelUniverseManager;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.tag.Equals("Ball")) {
			// Each ball entry calls the change again and starts a fresh capture.
			parallelUniverseManager.ChangeUniverse(gameObject);
		}
	}
}
