using UnityEngine;

/// <summary>
/// Keeps a particle on a UI element by turning its screen position into world space.
/// </summary>
public class ParticleFollowUI : MonoBehaviour
{
	public GameObject uiElement;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The five-unit z offset keeps the particle in front of the camera plane.
        gameObject.transform.position = Camera.main.ScreenToWorldPoint(uiElement.transform.position) + new Vector3(0f, 0f, 5f);
    }
}
