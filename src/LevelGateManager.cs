/*
 * Controls one gate on the level-select map. It takes its level number from its object name,
 * compares that level's star requirement with the player's current stars, and shows either a
 * closed gate with a have/need counter or a smaller opened gate. A click on it opens the
 * not-enough-stars panel with the missing count when the gate is still locked, no UI is under the
 * pointer and no select panel is open. Start and Initialize run the same setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelGateManager : MonoBehaviour
{
    public Sprite GateOpened;
    public Sprite GateClosed;
    public TextMesh gateInfo;
    public SpriteRenderer sR;
    LevelSelectUIManager levelSelectUIManager;
    int thisLevel;
    public int requiredStars;
    // Use this for initialization
    void Start()
    {
        levelSelectUIManager = GameObject.Find("LevelSelectUIPanel").GetComponent<LevelSelectUIManager>();
        // Everything after the first four characters of the name must be an integer, so an object
        // named "Abcd7" maps to level 7; int.Parse throws on any other form.
        thisLevel = int.Parse(transform.name.Substring(4));
        CheckRequiredStars();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Initialize()
    {
        levelSelectUIManager = GameObject.Find("LevelSelectUIPanel").GetComponent<LevelSelectUIManager>();
        thisLevel = int.Parse(transform.name.Substring(4));
        CheckRequiredStars();
    }

    /// <summary>
    /// Unity calls this when the mouse button is released over the same collider it was pressed on.
    /// </summary>
    void OnMouseUpAsButton()
    {

        if (!CheckIsTouchOverUI() && levelSelectUIManager.selectedPanel == LevelSelectorUIPanels.NONE)
        {

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Casts a 3D ray from the main camera through the pointer. The hit only has to carry
            // the selectable tag; it is not compared with this gate's own collider.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.tag.Equals("SelectableLevel"))
                    {
                        // Clamps the level number so the panel never receives a level past the
                        // last one.
                        if (thisLevel > GameConstants.Instance.totalLevelCount)
                        {
                            thisLevel = GameConstants.Instance.totalLevelCount;
                        }

                        if (requiredStars > 0)
                        {
                            SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
                            // Both values are set before the panel is activated so the panel
                            // already has them when it opens.
                            levelSelectUIManager.requiredStarsToEnterLevel = requiredStars;
                            levelSelectUIManager.notEnoughStarsLevel = thisLevel;
                            levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NOTENOUGHSTARS);

                        }
                    }
                }
            }
        }
    }

    public void CheckRequiredStars()
    {
        if (LevelParameters.Instance.levels[thisLevel].RequiredStars > 0)
        {
            // Counts the stars still missing. Needing 30 with 18 gives 12, a closed gate and the
            // text "18/30". With 35 stars the result is -5, so the gate opens and is drawn at half
            // width and height.
            requiredStars = LevelParameters.Instance.levels[thisLevel].RequiredStars - GameConstants.Instance.CurrentStars;

            if (requiredStars > 0)
            {
                sR.sprite = GateClosed;
                gameObject.transform.localScale = Vector3.one;
                gateInfo.gameObject.SetActive(true);
                gateInfo.text = GameConstants.Instance.CurrentStars.ToString() + "/" + LevelParameters.Instance.levels[thisLevel].RequiredStars.ToString();
            }
            else
            {
                gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                sR.sprite = GateOpened;
                gateInfo.gameObject.SetActive(false);
            }
        }
        else
        {
            // A level with no requirement leaves requiredStars at its previous or inspector value,
            // which is the value the click handler checks.
            sR.sprite = GateOpened;
            gateInfo.gameObject.SetActive(false);
        }

    }
    private bool CheckIsTouchOverUI()
    {
        // Uses the first touch's finger ID when there are touches and the mouse pointer otherwise.
        // Returns true only when that pointer is over a UI object.
        if (Input.touchCount > 0)
        {
            if (!EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                return false;
            }
        }
        else
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                return false;
            }
        }
        return true;
    }

}
