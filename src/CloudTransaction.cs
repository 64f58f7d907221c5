/*
 * Moves four corner cloud sprites between an off-screen resting layout and a screen-covering
 * layout, either instantly or as DOTween moves. One instance is kept through a static reference.
 * On startup it reads the camera's half-height and a cloud's width, derives the corner positions
 * from them and parks the clouds off-screen. All cloud positions are local, so SetCloudParentPos
 * can snap the parent to the camera and the corners then surround the view.
 */
using UnityEngine;
using DG.Tweening;

public class CloudTransaction : MonoBehaviour
{
    public static CloudTransaction Instance;
    public GameObject leftTopCloud;
    public GameObject leftBottomCloud;
    public GameObject rightTopCloud;
    public GameObject rightBottomCloud;
    /// <summary>
    /// Set as soon as a placement or tween starts, not when a tween finishes.
    /// </summary>
    public bool isCloudsVisible;
    public float animTime = 1.0f;
    private float screenRight;
    private float screenTop;
    private float cloudWidth;
    /// <summary>
    /// Extra distance past the screen corners used by AnimateClouds when bringing clouds in;
    /// SetCloudPos(true) uses the bare corners instead.
    /// </summary>
    private float animationTreshold = 1.0f;
    /// <summary>
    /// Fixed factor: the horizontal half-extent is taken as three quarters of the half-height
    /// rather than read from the camera's aspect.
    /// </summary>
    private float screenMaxRatio = 3.0f / 4;
    private GameObject mainCam;
    void Awake()
    {
        // Only the first instance stays and initialises; any later copy destroys its own
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Init()
    {
        // Orthographic size is the camera's half-height in world units. Example: size 5 gives
        // screenTop 5 and screenRight 3.75.
        screenTop = Camera.main.orthographicSize;
        screenRight = screenTop * screenMaxRatio;
        // Measured from the left-top sprite's world bounds and used as the off-screen margin for
        // all four clouds.
        cloudWidth = leftTopCloud.GetComponent<SpriteRenderer>().bounds.size.x;
        SetCloudPos(false);
    }

   
    void Update()
    {
        
    }

    public void SetCloudParentPos()
    {
        // Caches Camera.main's GameObject on the first call and reuses it after that. z is forced
        // to 0, so only x and y follow the camera.
        if(mainCam)
            transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, 0);
        else
        {
            mainCam = Camera.main.gameObject;
            transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, 0);
        }
    }
    public void SetCloudPos(bool isVisible)
    {
        isCloudsVisible = isVisible;

        // Each cloud keeps its own z; only x and y are replaced.
        if (isVisible)
        {
            // Visible: clouds sit exactly on the corners, e.g. (-3.75, 5) when screenTop is 5.
            leftTopCloud.transform.localPosition = new Vector3(-screenRight , screenTop , leftTopCloud.transform.localPosition.z);
            leftBottomCloud.transform.localPosition = new Vector3(-screenRight , -screenTop , leftBottomCloud.transform.localPosition.z);
            rightTopCloud.transform.localPosition = new Vector3(screenRight , screenTop , rightTopCloud.transform.localPosition.z);
            rightBottomCloud.transform.localPosition = new Vector3(screenRight , -screenTop , rightBottomCloud.transform.localPosition.z);
        }
        else
        {
            // Hidden: each cloud is pushed one cloud width further out on both axes, e.g.
            // cloudWidth 2 gives (-5.75, 7).
            leftTopCloud.transform.localPosition = new Vector3(-screenRight - cloudWidth, screenTop + cloudWidth, leftTopCloud.transform.localPosition.z);
            leftBottomCloud.transform.localPosition = new Vector3(-screenRight - cloudWidth, -screenTop - cloudWidth, leftBottomCloud.transform.localPosition.z);
            rightTopCloud.transform.localPosition = new Vector3(screenRight + cloudWidth, screenTop + cloudWidth, rightTopCloud.transform.localPosition.z);
            rightBottomCloud.transform.localPosition = new Vector3(screenRight + cloudWidth, -screenTop - cloudWidth, rightBottomCloud.transform.localPosition.z);
        }
    }

    public void AnimateClouds(bool isFadeIn)
    {
        isCloudsVisible = isFadeIn;
        if (isFadeIn)
        {
            // The fade-in target is the corner plus animationTreshold on both axes, e.g. (-4.75,
            // 6), reached over animTime seconds without snapping.
            leftTopCloud.transform.DOLocalMove(new Vector3(-screenRight - animationTreshold, screenTop + animationTreshold, leftTopCloud.transform.localPosition.z), animTime, false);
            leftBottomCloud.transform.DOLocalMove(new Vector3(-screenRight - animationTreshold, -screenTop - animationTreshold, leftBottomCloud.transform.localPosition.z), animTime, false);
            rightTopCloud.transform.DOLocalMove(new Vector3(screenRight + animationTreshold, screenTop + animationTreshold, rightTopCloud.transform.localPosition.z), animTime, false);
            rightBottomCloud.transform.DOLocalMove(new Vector3(screenRight + animationTreshold, -screenTop - animationTreshold, rightBottomCloud.transform.localPosition.z), animTime, false);
        }
        else
        {
            // Fade-out tweens back to the same hidden positions that SetCloudPos(false) uses.
            leftTopCloud.transform.DOLocalMove(new Vector3(-screenRight - cloudWidth, screenTop + cloudWidth, leftTopCloud.transform.localPosition.z), animTime, false);

            leftBottomCloud.transform.DOLocalMove(new Vector3(-screenRight - cloudWidth, -screenTop - cloudWidth, leftBottomCloud.transform.localPosition.z), animTime, false);
                
            rightTopCloud.transform.DOLocalMove(new Vector3(screenRight + cloudWidth, screenTop + cloudWidth, rightTopCloud.transform.localPosition.z), animTime, false);
                
            rightBottomCloud.transform.DOLocalMove(new Vector3(screenRight + cloudWidth, -screenTop - cloudWidth, rightBottomCloud.transform.localPosition.z), animTime, false);
        }
    }
}
