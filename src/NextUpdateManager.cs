/*
 * Plays a sound once each time the main camera comes within 5 units vertically of this object;
 * canPlaySound rearms only after the camera moves away again.
 */
using UnityEngine;

public class NextUpdateManager : MonoBehaviour
{
    public AudioSource nextLevelEffect;
    public SelectLevelManager selectLevelManager;
    public bool canPlaySound = true;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        CheckDistance();
    }
    private void CheckDistance()
    {
        if (Mathf.Abs(transform.position.y - Camera.main.transform.position.y) < 5)
        {
            if (canPlaySound)
            {
                if (SoundManager.Instance.CheckSoundMuteCondition() == 0)
                {
                    nextLevelEffect.Play();
                }
                // Cleared even when sound is muted, so no sound plays for this approach.
                canPlaySound = false;
            }
        }
        else
        {
            canPlaySound = true;
        }
    }
}
