/*
 * Runs the level-select map. Start stacks the background tiles, derives the camera's vertical
 * limits from them, shows either the daily gift or the rate prompt, and puts the avatar on the
 * last entered level. If a level was just finished, it then walks the avatar to the next level. In
 * Update, editor mouse drags move the camera directly, and a release becomes a flick: ScrollCamera
 * stores a destination and a non-zero scrollSpeed, and Update eases toward that destination until
 * the next press clears it. Dragging is blocked while a UI panel is selected, while the avatar
 * animates or while the daily gift is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SelectLevelManager : MonoBehaviour
{
    public TouchCamera touchCamera;

    public GameObject playerAvatar;
    /// <summary>
    /// Start clears it and the post-level avatar animation sets it while it runs, so map dragging
    /// stays off until that animation ends.
    /// </summary>
    public bool isAvatarAnimating = true;

    public LevelSelectUIManager levelSelectUIManager;

    /// <summary>
    /// ExecuteGainedGift grants this gift; the field is public, so its value comes from outside
    /// this class.
    /// </summary>
    public GiftType currentGiftType;

    public GameObject mainCam, DailyGift;
    /// <summary>
    /// Background tiles that PlaceBgs stacks upward, one screen height apart.
    /// </summary>
    public GameObject[] bg;

    /// <summary>
    /// One tile's height, equal to the camera's visible height: orthographic size 5 gives 10 units.
    /// </summary>
    private float bgHeight;
    private int bgCount;
    /// <summary>
    /// Camera y limits; Start overwrites any serialized values.
    /// </summary>
    public float maxY, minY;
    /// <summary>
    /// This frame's mouse Y delta; it is zeroed on each press so a stale delta cannot move the
    /// camera.
    /// </summary>
    private float mouseYAxis;

    /// <summary>
    /// Read from PlayerPrefs, so it is 0 when nothing was stored.
    /// </summary>
    private int lastlyEnteredLevel;

    private GameObject currentLevelGO, nextLevelGO;

    /// <summary>
    /// Flick state shared between ScrollCamera and Update. A non-zero scrollSpeed makes Update lerp
    /// toward cameraDestPos.
    /// </summary>
    private float camDestinationAfterScroll;
    private Vector3 cameraDestPos;
    private float scrollSpeed;

    /// <summary>
    /// Scratch value for a drag step that would leave the limits.
    /// </summary>
    private float calculatedYForCam;

	/// <summary>
	/// The order matters. Limits come before LocateAvatar, which clamps the camera to them.
	/// isAvatarAnimating is cleared before the coroutine, which sets it again while it runs.
	/// </summary>
	void Start ()
    {
        StaticScripts.Instance.LetterBox();

        SoundManager.Instance.StopSound(BgSoundTypes.INGAMEBGMUSIC);
        if (!SoundManager.Instance.menuBgMusic.isPlaying)
        {
            SoundManager.Instance.PlaySound(BgSoundTypes.MENUBGMUSIC);
        }
        
        // Twice the orthographic half-height is the full visible height, so each tile fills one
        // screen.
        bgHeight = Camera.main.orthographicSize * 2f;
        bgCount = bg.Length;

        minY = 0.1f;
        // The camera ranges from just above the first tile's centre to just below the last one's.
        // With 4 tiles of 10 units, minY is 0.1 and maxY is 29.9.
        maxY = (bgCount - 1) * bgHeight - 0.1f;

        PlaceBgs();

        // A due gift sets selectedPanel to GIFTCIRCLE, which blocks dragging and release handling
        // in Update.
        DayCheckForGift();
        GetLastlyEnteredLevel();
        LocateAvatar(lastlyEnteredLevel);
        isAvatarAnimating = false;
        if (GameManager.Instance.isCurrentLevelFinished == true)
        {
            SoundManager.Instance.PlaySound(SoundTypes.ARMADILLONEXTLEVEL);
            StartCoroutine(GetNeededLevelParamsAndAnimateAvatar());
        }
        else
        {
            // With speed 0, scrollSpeed stays 0, so Update does not lerp. The stored destination
            // is just the current y, pulled inside the limits.
            ScrollCamera(0f);
        }
    }

	void Update ()
    {
        mouseYAxis = Input.GetAxis("Mouse Y");

        // A new press stops any flick. Resetting cameraDestPos to the camera makes the next
        // ScrollCamera keep the camera's x and z.
        if (Input.GetMouseButtonDown(0))
        {
            scrollSpeed = 0f;
            cameraDestPos = mainCam.transform.position;
            touchCamera.touchAxisY = 0f;
            mouseYAxis = 0f;
        }
        
        // All input handling below is skipped while the daily gift object is active.
        if (!DailyGift.activeSelf)
        {
            // Direct dragging happens only in the Windows editor with no touches, the pointer off
            // the UI, no panel selected and no avatar animation. On other platforms only the
            // release flick below moves the camera.
            if (Input.GetMouseButton(0) == true && (CheckIsTouchOverUI() == false && levelSelectUIManager.selectedPanel == LevelSelectorUIPanels.NONE && isAvatarAnimating == false && Input.touches.Length <=0 && Application.platform == RuntimePlatform.WindowsEditor))
            {
                if (mainCam.transform.position.y <= maxY && mainCam.transform.position.y >= minY)
                {
                    // The camera moves opposite to the mouse at half its delta, so a 0.4 upward
                    // move lowers it by 0.2. A step that would cross a limit is clamped, and that
                    // branch also resets x to 0.
                    if(mainCam.transform.position.y + mouseYAxis / -2f <= maxY && mainCam.transform.position.y + mouseYAxis / -2f >= minY)
                    {
                        mainCam.transform.position = mainCam.transform.position + new Vector3(0f, mouseYAxis / -2f, 0f);
                    }
                    else
                    {
                        calculatedYForCam = mainCam.transform.position.y + mouseYAxis / -2f;
                        calculatedYForCam = Mathf.Clamp(calculatedYForCam, minY, maxY);
                        mainCam.transform.position = new Vector3(0f, calculatedYForCam, mainCam.transform.position.z);
                    }
                }
            }

            // On release with no panel selected, a flick starts from the last movement. In the
            // editor, a delta of 0.4 gives -0.1, which ScrollCamera turns into a target 3 units
            // lower.
            if(Input.GetMouseButtonUp(0) == true && levelSelectUIManager.selectedPanel == LevelSelectorUIPanels.NONE)
            {
                if(Application.platform == RuntimePlatform.WindowsEditor)
                {
                    ScrollCamera(mouseYAxis / -4f);
                }
                else
                {
                    ScrollCamera(touchCamera.touchAxisY / 2f);
                }
                
                // Tweens the camera back only if it already sits outside the limits.
                ScrollCameraToProperPosition();
            }

            // A press off the UI while the parkour panel is selected calls ActivatePanel for that
            // same panel again.
            if(Input.GetMouseButtonDown(0) == true && levelSelectUIManager.selectedPanel == LevelSelectorUIPanels.PARKOURLEVEL && CheckIsTouchOverUI() == false)
            {
                levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PARKOURLEVEL);
            }

            // Each frame closes 5 × deltaTime of the remaining gap, so the motion eases out. It
            // keeps running until the next press zeroes scrollSpeed.
            if(scrollSpeed != 0f)
            {
                mainCam.transform.position = Vector3.Lerp(mainCam.transform.position, cameraDestPos, Time.deltaTime * 5f);
            }
        }
    }

    /// <summary>
    /// Adds the reward for currentGiftType to the GameConstants counters and refreshes the UI. Gift
    /// types not listed grant nothing. With isFirstTime true it also plays a sound and opens the
    /// double-your-gift panel. With false it only applies the reward again, so two calls give the
    /// gift twice.
    /// </summary>
    public void ExecuteGainedGift(bool isFirstTime)
    {
        switch (currentGiftType)
        {
            case GiftType.FIREBALL:
                Debug.Log("Gift : FireBall");
                GameConstants.Instance.FireBallInventory += 1;
                break;
            case GiftType.FIREAMMO:
                Debug.Log("Gift : FireAmmo");
                GameConstants.Instance.FireAmmoInventory += 1;
                break;
            case GiftType.SLOWDOWN:
                Debug.Log("Gift : Slowdown");
                GameConstants.Instance.SlowDownInventory += 1;
                break;
            case GiftType.GEM:
                GameConstants.Instance.CurrentGem += 1;
                Debug.Log("Gift : Gem");
                break;
            case GiftType.TRIPLEGEM:
                GameConstants.Instance.CurrentGem += 3;
                Debug.Log("Gift : TripleGem");
                break;
            case GiftType.MULTIPLEGEM:
                GameConstants.Instance.CurrentGem += 5;
                Debug.Log("Gift : TripleGem");
                break;
            case GiftType.PACKAGE:
                GameConstants.Instance.FireBallInventory += 1;
                GameConstants.Instance.FireAmmoInventory += 1;
                GameConstants.Instance.SlowDownInventory += 1;
                GameConstants.Instance.CurrentGem += 1;
                Debug.Log("Gift : Package");
                break;
            case GiftType.LIFE:
                GameConstants.Instance.CurrentLife += 1;
                Debug.Log("Gift : Life");
                break;
        }

        levelSelectUIManager.UpdateUIElements();

        if (isFirstTime == true)
        {
            Debug.Log("FirstGift");
            SoundManager.Instance.PlaySound(SoundTypes.GIFTGAINED);
            levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.DOUBLEYOURGIFT);
        }
        else
        {
            Debug.Log("Gift Doubled");
        }
    }

    /// <summary>
    /// Tweens the camera over 0.5 s to the avatar's y, clamped to the limits.
    /// </summary>
    public void ScrollCameraToAvatar()
    {
        if(playerAvatar.transform.position.y < minY)
        {
            mainCam.transform.DOMove(new Vector3(mainCam.transform.position.x, minY, mainCam.transform.position.z), 0.5f);
        }
        else if(playerAvatar.transform.position.y > maxY)
        {
            mainCam.transform.DOMove(new Vector3(mainCam.transform.position.x, maxY, mainCam.transform.position.z), 0.5f);
        }
        else
        {
            mainCam.transform.DOMove(new Vector3(mainCam.transform.position.x, playerAvatar.transform.position.y, mainCam.transform.position.z), 0.5f);
        }
    }

    /// <summary>
    /// Both speed and travel are mouseSpeed × 30. A target at or past a limit is pulled 0.1 inside
    /// it. For example, y 5 with mouseSpeed -0.2 gives -1, which becomes minY + 0.1 = 0.2.
    /// </summary>
    private void ScrollCamera(float mouseSpeed)
    {
        scrollSpeed = mouseSpeed * 30f;
        camDestinationAfterScroll = mainCam.transform.position.y + mouseSpeed * 30f;

        if(camDestinationAfterScroll <= minY)
        {
            camDestinationAfterScroll = minY + 0.1f;
        }
        else if(camDestinationAfterScroll >= maxY)
        {
            camDestinationAfterScroll = maxY - 0.1f;
        }
        // x and z come from cameraDestPos itself, which a press sets to the camera's position.
        cameraDestPos = new Vector3(cameraDestPos.x, camDestinationAfterScroll, cameraDestPos.z);
    }

    /// <summary>
    /// Positions inside the limits are left alone. Outside ones are tweened to 0.1 inside the
    /// crossed limit over 0.5 s.
    /// </summary>
    private void ScrollCameraToProperPosition()
    {
        if (mainCam.transform.position.y < minY)
        {
            mainCam.transform.DOMoveY(minY + 0.1f, 0.5f);
        }
        else if (mainCam.transform.position.y > maxY)
        {
            mainCam.transform.DOMoveY(maxY - 0.1f, 0.5f);
        }
    }

    /// <summary>
    /// Tile i sits at y = i × bgHeight, with x and z at 0, so tile 0 is centred at the origin.
    /// </summary>
    private void PlaceBgs()
    {
        for(int i = 0; i < bgCount; i++)
        {
            bg[i].transform.position = new Vector3(0f, bgHeight * i, 0f);
        }
    }

    /// <summary>
    /// At most one prompt appears per Start: the gift wins, and the rate prompt is checked only
    /// when no gift is due. The gift path sets selectedPanel directly rather than through
    /// ActivatePanel.
    /// </summary>
    private void DayCheckForGift()
    {
        if(GameConstants.Instance.DayCheckForGift() == true)
        {
            SoundManager.Instance.PlaySound(SoundTypes.ARPEFFECT);
            DailyGift.SetActive(true);
            DailyGift.GetComponent<DailyGiftManager>().RandomizedGift();
            levelSelectUIManager.selectedPanel = LevelSelectorUIPanels.GIFTCIRCLE;
        }
        else
        {
            if(GameConstants.Instance.DayCheckForRateUs() == true)
            {
                levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.RATEUS);
            }
        }
    }
  
    /// <summary>
    /// With touches present, it tests the first finger by its id; otherwise it tests the mouse
    /// pointer.
    /// </summary>
    private bool CheckIsTouchOverUI()
    {
        if (Input.touchCount > 0)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Numbers below 1, including the 0 returned when nothing is stored, become 1. An object named
    /// Level followed by the number must exist, since GameObject.Find returns null otherwise.
    /// </summary>
    private void LocateAvatar(int currentLevel)
    {
        if (currentLevel <= 1)
        {
            currentLevel = 1;
        }
        // The avatar stands 0.75 above the level node and 1 unit nearer the camera on z.
        playerAvatar.transform.position = GameObject.Find("Level" + currentLevel).transform.position + new Vector3(0f, 0.75f, -1f);
        mainCam.transform.position = new Vector3(mainCam.transform.position.x, playerAvatar.transform.position.y, mainCam.transform.position.z);

        AnimateClouds();

        // The camera first follows the avatar's y, then is clamped, so levels near the ends of the
        // map do not push the view off the tiles.
        if (playerAvatar.transform.position.y < minY)
        {
            mainCam.transform.position = new Vector3(mainCam.transform.position.x, minY, mainCam.transform.position.z);
        }

        if (playerAvatar.transform.position.y > maxY)
        {
            mainCam.transform.position = new Vector3(mainCam.transform.position.x, maxY, mainCam.transform.position.z);
        }
    }

    /// <summary>
    /// Walks the avatar from the last entered level to the next one, but only when the player's stars
    /// meet the next level's star requirement.
    /// </summary>
    private IEnumerator GetNeededLevelParamsAndAnimateAvatar()
    {
        // levels is indexed by level number, so this reads the next level's requirement. The guard
        // keeps lastlyEnteredLevel + 1 within totalLevelCount.
        if (lastlyEnteredLevel < GameConstants.Instance.totalLevelCount)
        {
            if (LevelParameters.Instance.levels[lastlyEnteredLevel + 1].RequiredStars <= GameConstants.Instance.CurrentStars)
            {
                isAvatarAnimating = true;
                currentLevelGO = GameObject.Find("Level" + lastlyEnteredLevel);
                if (lastlyEnteredLevel == GameConstants.Instance.totalLevelCount)
                {
                    nextLevelGO = GameObject.Find("Level" + lastlyEnteredLevel);
                }
                else
                {
                    nextLevelGO = GameObject.Find("Level" + (lastlyEnteredLevel + 1));
                }

                // The 0.7 s wait covers AnimateLevelUnlocked: a 0.5 s delay plus a 0.2 s scale-up.
                if (GameManager.Instance.isNewLevelUnlocked == true)
                {
                    StartCoroutine(nextLevelGO.GetComponent<SingleLevelManager>().AnimateLevelUnlocked());
                    yield return new WaitForSeconds(0.7f);
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                }

                // The avatar and camera are reset to the finished level before the walk, so both
                // tweens start from a known place.
                playerAvatar.transform.position = currentLevelGO.transform.position + new Vector3(0f, 0.75f, -1f);

                mainCam.transform.position = new Vector3(mainCam.transform.position.x, Mathf.Clamp(playerAvatar.transform.position.y, minY, maxY), mainCam.transform.position.z);

                // The avatar and camera both tween for 1 s. The camera target is the next node's
                // avatar height, clamped to the limits.
                playerAvatar.transform.DOMove(nextLevelGO.transform.position + new Vector3(0f, 0.75f, -1f), 1f);
                if (nextLevelGO.transform.position.y + 0.75f < minY)
                {
                    mainCam.transform.DOMove(new Vector3(mainCam.transform.position.x, minY, mainCam.transform.position.z), 1f);
                }
                else if (nextLevelGO.transform.position.y + 0.75f > maxY)
                {
                    mainCam.transform.DOMove(new Vector3(mainCam.transform.position.x, maxY, mainCam.transform.position.z), 1f);
                }
                else
                {
                    mainCam.transform.DOMove(new Vector3(mainCam.transform.position.x, nextLevelGO.transform.position.y + 0.75f, mainCam.transform.position.z), 1f);
                }

                // After the tweens end, ScrollCamera(0f) leaves scrollSpeed at 0 so no stale flick
                // runs. Only then is dragging allowed again.
                yield return new WaitForSeconds(1f);
                ScrollCamera(0f);
                isAvatarAnimating = false;
            }
        }
    }

    private void GetLastlyEnteredLevel()
    {
        // The key is the enum member's name. A missing key gives 0.
        lastlyEnteredLevel = PlayerPrefs.GetInt(GameConstantPlayerPrefs.LASTLYENTEREDLEVEL.ToString());
    }

    private void AnimateClouds()
    {
        // Clouds are repositioned and animated only when CloudTransaction reports them visible.
        if(CloudTransaction.Instance.isCloudsVisible)
        {
            CloudTransaction.Instance.SetCloudParentPos();
            CloudTransaction.Instance.AnimateClouds(false);
        }
    }
}
