/*
 * Drives one level node on the map. The object's name must be Level followed by its number. At
 * Start it works out how many more stars the player needs and reads PlayerPrefs to decide whether
 * the node is unlocked. It then shows the boss, bonus or normal sprite with 0–3 stars, or hides
 * the image if the node is locked. A click writes the level and its flags into GameManager and
 * opens the entry confirmation, or the life-purchase panel when a life is needed and none remain.
 * SelectLevelManager calls AnimateLevelUnlocked on the next node after a finished level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;

public class SingleLevelManager : MonoBehaviour
{
    public SpriteRenderer levelImage;
    public Sprite normalLevelImage;
    public Sprite bonusLevelImage;
    public Sprite bossLevelImage;

    public GameObject star1, star2, star3;
    public GameObject starsImage;

    public TextMesh levelText;

    /// <summary>
    /// Stars still missing: the requirement minus the current stars, so 30 required with 25 held
    /// gives 5. A value of 0 or less means enough. Levels without a requirement keep the serialized
    /// value.
    /// </summary>
    public int requiredStars = 0;
    private int thisLevel;
    /// <summary>
    /// True only when the level's stored completion value is exactly 3.
    /// </summary>
    private bool isLevelFreeToPlay;
    /// <summary>
    /// Holds the last result of CheckIfLevelUnlocked.
    /// </summary>
    private bool isLevelUnlocked;

    private bool isLocked = true;
    
    /// <summary>
    /// Both references are looked up by object name in Initialize.
    /// </summary>
    private LevelSelectUIManager levelSelectUIManager;
    private SelectLevelManager selectLevelManager;

void Start ()
    {
        Initialize();
    }

    void Update ()
    {

    }

    public void Initialize()
    {
        // The sprite is cleared first so nothing shows until SetLevelImage picks one.
        levelImage.sprite = null;
        levelSelectUIManager = GameObject.Find("LevelSelectUIPanel").GetComponent<LevelSelectUIManager>();
        selectLevelManager = GameObject.Find("SelectLevelManager").GetComponent<SelectLevelManager>();
        
        // The number is the name from the sixth character on: Level12 gives 12. A non-numeric
        // suffix makes int.Parse throw FormatException.
        thisLevel = int.Parse(gameObject.transform.name.Substring(5));
        levelText.text = thisLevel.ToString();

        // CheckRequiredStars must run first. Through SetLevelImage and CheckIfLevelUnlocked it
        // sets isLevelFreeToPlay, which the coroutine reads.
        CheckRequiredStars();
        StartCoroutine(FreeToPlayLevel());
    }

    /// <summary>
    /// Hides the node by scaling it to zero, waits 0.5 s, then scales it back to 1 over 0.2 s.
    /// </summary>
    public IEnumerator AnimateLevelUnlocked()
    {
        levelImage.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(0.5f);
        levelImage.transform.DOScale(1f, 0.2f);
    }

    /// <summary>
    /// Unity calls this when a mouse press and release both land on this object's collider. The
    /// raycast then requires that the first hit is tagged SelectableLevel.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if(CheckIsTouchOverUI() == false && levelSelectUIManager.selectedPanel == LevelSelectorUIPanels.NONE)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider != null && hit.collider.tag.Equals("SelectableLevel"))
                {
                    // Clamping overwrites thisLevel itself, so the clamp also holds for later
                    // clicks.
                    if (thisLevel > GameConstants.Instance.totalLevelCount)
                    {
                        thisLevel = GameConstants.Instance.totalLevelCount;
                    }
                    // CheckIfLevelUnlocked also refreshes isLevelFreeToPlay, which the next test
                    // reads.
                    if (CheckIfLevelUnlocked(thisLevel) == true)
                    {
                        // Fully completed levels open the confirmation without checking lives.
                        if (isLevelFreeToPlay == true)
                        {
                            GameManager.Instance.isFreeToPlayLevel = isLevelFreeToPlay;
                            GameManager.Instance.currentLevel = thisLevel;
                            if (LevelParameters.Instance.levels[thisLevel].IsBonusLevel == true)
                            {
                                GameManager.Instance.isBonusLevel = true;
                            }
                            else
                            {
                                GameManager.Instance.isBonusLevel = false;
                            }
                    if (LevelParameters.Instance.levels[thisLevel].IsBossLevel == true)
                    {
                        GameManager.Instance.isBossLevel = true;
                    }
                    else
                    {
                        GameManager.Instance.isBossLevel = false;
                    }
                            SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
                            levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.CONFIRMLEVELENTRANCE);
                        }
                        else if (CheckIfLevelEnteredBefore(thisLevel) == false)
                        {
                            if (GameConstants.Instance.CurrentLife <= 0)
                            {
                                SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
                                levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASELIFE);
                            }
                            else
                            {
                                GameManager.Instance.isFreeToPlayLevel = isLevelFreeToPlay;
                                GameManager.Instance.currentLevel = thisLevel;
                        if (LevelParameters.Instance.levels[thisLevel].IsBonusLevel == true)
                        {
                                    GameManager.Instance.isBonusLevel = true;
                        }
                        else
                        {
                                    GameManager.Instance.isBonusLevel = false;
                        }
                                SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
                                levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.CONFIRMLEVELENTRANCE);
                        }
                    }
                    else
                    {
                        if (GameConstants.Instance.CurrentLife <= 0)
                        {
                            SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
                            levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASELIFE);
                        }
                        else
                        {
                            GameManager.Instance.isFreeToPlayLevel = isLevelFreeToPlay;
                            GameManager.Instance.currentLevel = thisLevel;
                            if (LevelParameters.Instance.levels[thisLevel].IsBonusLevel == true)
                            {
                                GameManager.Instance.isBonusLevel = true;
                            }
                            else
                            {
                                GameManager.Instance.isBonusLevel = false;
                            }
                            SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
                            levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.CONFIRMLEVELENTRANCE);
                        }
                    }
                    }
                }
            }
        }
    }

    private void CheckRequiredStars()
    {
        // Only a positive requirement updates requiredStars.
        if(LevelParameters.Instance.levels[thisLevel].RequiredStars > 0)
        {
            requiredStars = LevelParameters.Instance.levels[thisLevel].RequiredStars - GameConstants.Instance.CurrentStars;
        }
        SetLevelImage();
    }

    public bool CheckIfLevelEnteredBefore(int currentLevel)
    {
        // True only when the stored flag equals 1; a missing key reads as 0.
        if (PlayerPrefs.GetInt("IsLevel" + currentLevel + "Entered") == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The Completed value is the level's star count. Level 1 is always unlocked. A higher level
    /// needs at least one star on the previous level and no missing stars: level 5 reads
    /// IsLevel4Completed. The method sets both isLevelFreeToPlay and isLevelUnlocked as side
    /// effects.
    /// </summary>
    private bool CheckIfLevelUnlocked(int currentLevel)
    {
        if(PlayerPrefs.GetInt("IsLevel" + currentLevel + "Completed") == 3)
        {
            isLevelFreeToPlay = true;
        }
        else
        {
            isLevelFreeToPlay = false;
        }

        if (currentLevel > 1)
        {
            if(PlayerPrefs.GetInt("IsLevel" + (currentLevel - 1) + "Completed") > 0 && requiredStars <= 0)
            {
                isLevelUnlocked = true;
                return true;
            }
            else
            {
                isLevelUnlocked = false;
                return false;
            }
        }
        else
        {
            isLevelUnlocked = true;
            return true;
        }
    }

    /// <summary>
    /// Maps the stored value to shown stars. Values above 3 still show 3, and 0 or a missing key
    /// shows none.
    /// </summary>
    private void CalculateStars()
    {
        if(PlayerPrefs.GetInt("IsLevel" + thisLevel + "Completed") > 2)
        {
            SetStars(3);
        }
        else if(PlayerPrefs.GetInt("IsLevel" + thisLevel + "Completed") > 1)
        {
            SetStars(2);
        }
        else if(PlayerPrefs.GetInt("IsLevel" + thisLevel + "Completed") > 0)
        {
            SetStars(1);
        }
        else
        {
            SetStars(0);
        }
    }

    /// <summary>
    /// All stars are hidden first, so a lower count clears older ones. Counts outside 0–3 leave
    /// every star hidden.
    /// </summary>
    private void SetStars(int startcount)
    {
        star1.SetActive(false);
        star2.SetActive(false);
        star3.SetActive(false);

        switch (startcount)
        {
            case 0:
                break;
            case 1:
                star1.SetActive(true);
                break;
            case 2:
                star1.SetActive(true);
                star2.SetActive(true);
                break;
            case 3:
                star1.SetActive(true);
                star2.SetActive(true);
                star3.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses the first touch's finger id when touching, otherwise the mouse pointer.
    /// </summary>
    private bool CheckIsTouchOverUI()
    {
        if(Input.touchCount > 0)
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
    /// Boss is checked before bonus, so a level flagged as both shows the boss sprite. A locked
    /// level disables the whole image object.
    /// </summary>
    private void SetLevelImage()
    {
        levelImage.gameObject.SetActive(true);
        if(CheckIfLevelUnlocked(thisLevel) == true)
        {
            if (LevelParameters.Instance.levels[thisLevel].IsBossLevel == true)
            {
                levelImage.sprite = bossLevelImage;
                levelText.text = thisLevel.ToString();
                CalculateStars();
            }
            else if (LevelParameters.Instance.levels[thisLevel].IsBonusLevel == true)
            {
                levelImage.sprite = bonusLevelImage;
                levelText.text = thisLevel.ToString();
                CalculateStars();
            }
            else
            {
                levelImage.sprite = normalLevelImage;
                levelText.text = thisLevel.ToString();
                CalculateStars();
            }
        }
        else
        {
            levelImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The loop starts only if, at Start, lives are 0 and the level is free. It then punches the
    /// node's scale once a second until a life appears, and it does not restart if lives drop again
    /// later.
    /// </summary>
    private IEnumerator FreeToPlayLevel()
    {
        if(GameConstants.Instance.CurrentLife <= 0 && isLevelFreeToPlay == true)
        {
            while(true)
            {
                if (GameConstants.Instance.CurrentLife <= 0)
                {
                    transform.DOPunchScale(new Vector3(0.1f, 0.1f, 1f), 1f, 2, 0.5f);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    break;
                }
            }
        }
    }
}
