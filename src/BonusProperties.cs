using UnityEngine;

public class BonusProperties : MonoBehaviour
{
    public BonusTypes bonusType;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Destroys a pickup once it falls below the bottom edge of the orthographic camera view.
        if (transform.position.y < -Camera.main.orthographicSize)
        {
            Destroy(gameObject);
        }
    }
}
