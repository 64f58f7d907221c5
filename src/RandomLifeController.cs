using UnityEngine;

/// <summary>
/// A life pickup that lasts thirty seconds.
/// </summary>
public class RandomLifeController : MonoBehaviour
{
    public ParticleSystem completeBonus;
    public GameObject lifeBg;
    public BoxCollider2D lifeCollider;
    public SpriteRenderer lifeRenderer;

    // Start is called before the first frame update
    void Start()
    {
		Destroy(gameObject, 30f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.tag.Equals("Ball")) {
			lifeBg.SetActive(false);
			lifeCollider.enabled = false;
			lifeRenderer.enabled = false;
			completeBonus.Play();
			GameConstants.Instance.CurrentLife++;
			// Disabling the collider before the delayed destroy keeps the life from being granted
			// twice.
			Destroy(gameObject,.5f);
		}
	}
}
