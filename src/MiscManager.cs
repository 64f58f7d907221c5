using UnityEngine;
using DG.Tweening;

public class MiscManager : MonoBehaviour
{
	//Boolean type to check if the game be destoyed with animation or not
	public bool isScalingToZero;
	//Type in seconds, after how many seconds game need to destoyed.
	public float destroyTime = 2f;

    // Start is called before the first frame update
    void Start()
    {
		// Plays an attached particle system if one exists, then removes the object after
		// destroyTime.
		if (gameObject.GetComponent<ParticleSystem>()!=null) {
			gameObject.GetComponent<ParticleSystem>().Play();
		}
		Destroy(gameObject, destroyTime);
		if (isScalingToZero) {
			// The shrink runs for the same time as the destroy delay, so it reaches zero as the
			// object goes away.
			transform.DOScale(0, destroyTime);
		}
    }

    // Update is called once per frame
    void Update()
    {
		
    }
	private void OnTriggerEnter2D(Collider2D collision) {
		
	}
}
