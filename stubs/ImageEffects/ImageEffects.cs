// Stand-in for the Standard Assets image effects (UnityStandardAssets.ImageEffects): renderer
// effects, not rebuilt. Vortex and Twirl only keep the fields the game sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Vortex : MonoBehaviour
    {
        public Shader shader;
        public Vector2 center;
        public Vector2 radius;
        public float angle;
    }

    public class Twirl : MonoBehaviour
    {
        public Shader shader;
        public Vector2 center;
        public Vector2 radius;
        public float angle;
    }
}
