/*
 * Gem pickup that expires after 15 seconds unless a ball touches it; a touch hides it, counts the
 * gem and plays its effect before it is removed half a second later.
 */
using UnityEngine;
using DG.Tweening;

public class RandomGemController : MonoBehaviour
{
    public ParticleSystem completeBonus;
    public GameObject gemBg;
    public BoxCollider2D gemCollider;
    public SpriteRenderer gemRenderer;

    // Start is called before the first frame update
    void Start()
    {
		Destroy(gameObject,15f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.tag.Equals("Ball")) {
			gemBg.SetActive(false);
			// The key is the enum name followed by the level number, so each level stores its own
			// collected flag.
			PlayerPrefs.SetInt(GameConstantPlayerPrefs.ISGEMCOLLECTEDATLEVEL.ToString() + GameManager.Instance.currentLevel.ToString(), 1);
			gemCollider.enabled = false;
			gemRenderer.enabled = false;
			completeBonus.Play();
			GameConstants.Instance.CurrentGem++;
			Destroy(gameObject,.5f);
		}
	}
}
