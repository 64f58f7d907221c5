/*
 * While timeScale is below 0.01, advances the particle system by real frame time so it keeps
 * animating when the game is effectively paused.
 */
using UnityEngine;

public class UnScaledParticleSystem : MonoBehaviour
{
    public ParticleSystem pS;
    private void OnEnable()
    {
        pS = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (Time.timeScale < 0.01f)
            pS.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
