/*
 * Runs an in-scene level editor: it lays a grid of helper squares over the play area, lets a
 * button choose an obstacle type, and places or removes obstacle prefabs on that grid while a
 * mouse button is held. Start measures the first prefab's collider to get the cell size. From the
 * walls on a ScreenBorders object it derives the grid's rows, columns and top-left cell, then
 * spawns one helper square per cell. Each frame, a held left button clears bricks under the cursor
 * and instantiates the chosen prefab on the helper square there, and a held right button deletes
 * tagged objects. Placed obstacles are parented under obstaclesParent so DeleteCurrentBricks can
 * remove them together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelDesigner : MonoBehaviour 
{
    public GameObject helperSquare;
    public GameObject helperSquareParent;
    public GameObject obstaclesParent;
    /// <summary>
    /// Indexed by the ObstacleType value, so the array order must match the enum's order. Element 0
    /// also defines the grid cell size and the helper squares' scale.
    /// </summary>
    public GameObject[] obstacles;

    public GameObject selectedSquare;
    /// <summary>
    /// Holds the enum's default value until BlockButtons assigns one.
    /// </summary>
    private ObstacleType currentObstacleType;
    private GameObject currentMonster;
    private ScreenBorders screenBorders;
    private GameObject createdHelperSquare;
    private GameObject createdObstalce;

    /// <summary>
    /// Filled with each cell's centre in row-major order.
    /// </summary>
    private List<Vector2> slotPositions;

    private RaycastHit2D hit;
    private RaycastHit mousehit;

    private float xTreshold;
    private float startingX;
    private float startingY;
    private Vector2 startingPos;
    private float brickWidth;
    private float brickHeight;
    private float currentRowWidth;
    private float areaHeight;
    private int maxObstaclesInCol;
    private int maxObstaclesInRow;
    private int slotListCount;

    private Vector3 mousePos;
    private Vector2 mousePosition;
    private Collider2D hitCollider;
    private Vector3 newBrickPos;

    /// <summary>
    /// Order matters. The cell size must be known before DecleraAreaHeight divides by it. startingY
    /// is then recomputed with the wall's scale and lowered by half a cell, so first-row centres
    /// sit just under the wall. Only after that are the row parameters and startingPos built and
    /// the squares spawned.
    /// </summary>
    void Start()
    {
        // Sets a flag on the shared GameManager as soon as the editor starts.
        GameManager.Instance.isLevelDesigner = true;

        // Tool işlevselliği için obstacle gameobjects'i bul
        if (!SceneManager.GetActiveScene().name.Equals("LevelGenerator"))
        {
            // The parent is looked up by name only outside both editor scenes; in those two scenes
            // the inspector reference is kept.
            if (!SceneManager.GetActiveScene().name.Equals("LevelDesigner"))
            {
                obstaclesParent = GameObject.Find("ObstacleManager");
            }
        }

        // Yapı ile değişen koordinat parametreleri çekeceğimiz skrip
        screenBorders = GameObject.Find("ScreenBorders").GetComponent<ScreenBorders>();

        // Kareleri oluşturacağımız nesne referansları
        slotPositions = new List<Vector2>();
        // Cell size is the collider size times the prefab's scale, e.g. a size of 1 at scale 0.5
        // gives a 0.5-unit cell.
        brickWidth = obstacles[0].GetComponent<BoxCollider2D>().size.x * obstacles[0].transform.localScale.x;
        brickHeight = obstacles[0].GetComponent<BoxCollider2D>().size.y * obstacles[0].transform.localScale.y;

        // Kareleri eklemek için alan oluştur
        DecleraAreaHeight();

        // Başlangıçtaki y koordinatı
        startingY = screenBorders.topWall.transform.position.y  - screenBorders.topWall.GetComponent<BoxCollider2D>().size.y * screenBorders.topWall.transform.localScale.y / 2 - brickHeight / 2;

        // Satırdaki gerekli oluşturma parametreleri
        DeclareCurrentRowWidthParameters(brickHeight / 2.0f);

        // Yardımcı kareleri oluştur
        DeclareSlotAres();
    }
    /// <summary>
    /// Both buttons are polled with GetMouseButton, so holding and dragging acts once per frame on
    /// every cell the cursor passes over.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            DestroyOldBricksInThisAreaAndInstantiateNewOne();
        }
        if (Input.GetMouseButton(1))
        {
            // The right button removes any object with one of the five tags below, monsters
            // included; helper squares carry the HelperSquare tag and stay.
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D hit2d = Physics2D.OverlapPoint(worldPoint);
            if (hit2d)
            {
                if (hit2d.tag.Equals("brick") || hit2d.tag.Equals("BonusBrick") || hit2d.tag.Equals("Bomb") || hit2d.tag.Equals("solid") || hit2d.tag.Equals("Monster"))
                {
                    Destroy(hit2d.gameObject);
                }

            }
        }
    }

    /// <summary>
    /// Reads the cursor's world point, clears the cells the chosen obstacle will cover, then places
    /// the obstacle on the helper square under the cursor.
    /// </summary>
    private void DestroyOldBricksInThisAreaAndInstantiateNewOne()
    {
        // Stacked empty case labels share the body of the next non-empty label, so every
        // single-cell type, SHIFTCURRENT included, takes this first branch.
        switch (currentObstacleType)
        {
            case ObstacleType.SINGLE:

            case ObstacleType.DOUBLE:

            case ObstacleType.TRIPLE:

            case ObstacleType.INVISIBLE:

            case ObstacleType.BOMB:

            case ObstacleType.BONUS:

            case ObstacleType.UNDESTRUCTIBLE:

            case ObstacleType.TOPBREAKABLE:

            case ObstacleType.WINDBRICK:

            case ObstacleType.ICEBRICK:

            case ObstacleType.FIREBRICK:

            case ObstacleType.SPACEBRICK:

            case ObstacleType.SATELLITEBRICK:

            case ObstacleType.SPACESPAWNERBRICK:

            case ObstacleType.SPACESCALINGBRICK:

            case ObstacleType.LIGHNINGBRICK:

            case ObstacleType.SHIFTCURRENT:
            case ObstacleType.LASERBEAMBRICK:

                mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                hitCollider = Physics2D.OverlapPoint(mousePosition);
                if (hitCollider)
                {
                    // The Monster tag is not in this list, so a monster under the cursor is left
                    // in place.
                    if (hitCollider.tag.Equals("brick") || hitCollider.tag.Equals("BonusBrick") ||  hitCollider.tag.Equals("Bomb") || hitCollider.tag.Equals("solid"))
                    {
                        Destroy(hitCollider.gameObject);
                    } 

                    // The point is queried again after the delete, and a new obstacle is made only
                    // when the collider found there is a helper square.
                    hitCollider = Physics2D.OverlapPoint(mousePosition);
                    if (hitCollider.tag.Equals("HelperSquare"))
                    {
                        InstantateNewObstacle(hitCollider.gameObject);
                    }

                }

                break;

            case ObstacleType.SINGLEMONSTER:

            case ObstacleType.DOUBLEMONSTER:

            case ObstacleType.TRIPLEMONSTER:

                mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Monsters span 2×2 cells, starting at the cursor and extending right and down. If
                // the cell one below has no collider, nothing happens.
                hitCollider = Physics2D.OverlapPoint(mousePosition + new Vector2(0, -brickHeight));
                if (hitCollider)
                {

                    // Clears the offsets (0,0), (w,0), (0,-h) and (w,-h). With 0.5-unit cells
                    // these are the points up to 0.5 right and 0.5 below the cursor.
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            hitCollider = Physics2D.OverlapPoint(mousePosition + new Vector2(brickWidth * j, -brickHeight * i));
                            if (hitCollider)
                            {
                                if (hitCollider.tag.Equals("brick") || hitCollider.tag.Equals("BonusBrick") || hitCollider.tag.Equals("Bomb") || hitCollider.tag.Equals("solid"))
                                {
                                    Destroy(hitCollider.gameObject);
                                }
                            }
                        }
                    }
                    // Placement still anchors on the cursor's own helper square; SetPosition
                    // shifts the monster to the centre of the block.
                    hitCollider = Physics2D.OverlapPoint(mousePosition);
                    if (hitCollider && hitCollider.tag.Equals("HelperSquare"))
                    {
                        InstantateNewObstacle(hitCollider.gameObject);
                    }
                }
                break;

            case ObstacleType.CANNON:
                mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A cannon needs a collider diagonally down-right of the cursor before anything is
                // cleared.
                hitCollider = Physics2D.OverlapPoint(mousePosition + new Vector2(brickWidth, -brickHeight));
                if (hitCollider)
                {

                    // Only the cursor cell and the one below it are cleared, giving a footprint
                    // one column wide and two rows tall.
                    for (int i = 0; i < 2; i++)
                    {
                        mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        hitCollider = Physics2D.OverlapPoint(mousePosition + new Vector2(0, -brickHeight * i));
                        if (hitCollider)
                        {
                            if (hitCollider.tag.Equals("brick") || hitCollider.tag.Equals("BonusBrick") || hitCollider.tag.Equals("Bomb") || hitCollider.tag.Equals("solid"))
                            {
                                Destroy(hitCollider.gameObject);
                            }
                        }
                    }
                    hitCollider = Physics2D.OverlapPoint(mousePosition);
                    if (hitCollider && hitCollider.tag.Equals("HelperSquare"))
                    {
                        InstantateNewObstacle(hitCollider.gameObject);
                    }
                }
                break;
        }
        
    }

    /// <summary>
    /// Creates the selected obstacle from obstacles[] and places it on the chosen helper square.
    /// </summary>
    public void InstantateNewObstacle(GameObject hitColliderGameObject)
    {
        newBrickPos = hitColliderGameObject.transform.position;
        // The enum value is used directly as the prefab index.
        createdObstalce = Instantiate(obstacles[(int)currentObstacleType]);
        SetPosition(newBrickPos);
    }

    private void SetPosition(Vector3 selectedPos)
    {
        // Every single-cell type sits on the square's centre, moved 0.1 toward negative z, and is
        // parented under obstaclesParent.
        switch (currentObstacleType)
        {
            case ObstacleType.SINGLE:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.DOUBLE:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.TRIPLE:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.INVISIBLE:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.BOMB:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.BONUS:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.UNDESTRUCTIBLE:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.CANNON:
                // Moving half a cell down puts the cannon between its two cleared cells, e.g. 0.25
                // below the cursor square with 0.5-unit cells.
                createdObstalce.transform.position = selectedPos + new Vector3(0, -brickHeight / 2, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.TOPBREAKABLE:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.WINDBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.SINGLEMONSTER:
                // Moving half a cell right and half a cell down centres the monster on its 2×2
                // block. With 0.5-unit cells and the square at (1, 2), it lands at (1.25, 1.75).
                createdObstalce.transform.position = selectedPos + new Vector3(brickWidth/2, -brickHeight/2, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.DOUBLEMONSTER:
                createdObstalce.transform.position = selectedPos + new Vector3(brickWidth / 2, -brickHeight / 2, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.TRIPLEMONSTER:
                createdObstalce.transform.position = selectedPos + new Vector3(brickWidth / 2, -brickHeight / 2, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.ICEBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.FIREBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.SPACEBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;
            case ObstacleType.SATELLITEBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;
            case ObstacleType.SPACESPAWNERBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;
            case ObstacleType.SPACESCALINGBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.LIGHNINGBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;
            case ObstacleType.LASERBEAMBRICK:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            case ObstacleType.SHIFTCURRENT:
                createdObstalce.transform.position = selectedPos + new Vector3(0, 0, -0.1f);
                createdObstalce.transform.parent = obstaclesParent.transform;
                break;

            // A type with no case here stays where Instantiate put it and is not parented, so
            // DeleteCurrentBricks does not reach it.
            default:
                break;
        }
    }
    /// <summary>
    /// Yardımcı kareleri oluşturup konumlarını listeye ekleyeceğimiz method
    /// </summary>
    private void DeclareSlotAres()
    {
        // Clearing first stops the list from holding old positions when the grid is rebuilt.
        slotPositions.Clear();

        for (int i = 0; i < maxObstaclesInCol; i++)
            for (int j = 0; j < maxObstaclesInRow; j++)
            {
                // Cell (i, j) is at startingPos + (j·w, -i·h): columns go right and rows go down
                // from the top-left cell.
                slotPositions.Add(startingPos + new Vector2(((j) * brickWidth), -(i) * brickHeight));
                createdHelperSquare = Instantiate(helperSquare, startingPos + new Vector2(((j) * brickWidth), -(i) * brickHeight), Quaternion.identity);
                // Using the first prefab's scale makes each square the same size as a cell.
                createdHelperSquare.transform.localScale = obstacles[0].transform.localScale;
                createdHelperSquare.transform.parent = helperSquareParent.transform;
            }
    }

    /// <summary>
    /// Levendar bu method üzerinden hangi tug'ı sececesklerine karar veriyorlar
    /// </summary>
    /// <param name="button"></param>
    public void BlockButtons(GameObject button)
    {
        // Selection is by the button GameObject's name; any other name leaves the current type
        // unchanged.
        switch (button.name)
        {
            // Bunları ismlerine göre kontrol edip obstacle türünü belirleyeceğiz
            case "Single":
                currentObstacleType = ObstacleType.SINGLE;
                break;
            case "Double":
                currentObstacleType = ObstacleType.DOUBLE;
                break;
            case "Triple":
                currentObstacleType = ObstacleType.TRIPLE;
                break;
            case "Bonus":
                currentObstacleType = ObstacleType.BONUS;

                break;
            case "Bomb":
                currentObstacleType = ObstacleType.BOMB;

                break;
            case "Invisible":
                currentObstacleType = ObstacleType.INVISIBLE;

                break;
            case "Undestructible":
                currentObstacleType = ObstacleType.UNDESTRUCTIBLE;

                break;
            case "Cannon":
                currentObstacleType = ObstacleType.CANNON;

                break;
            case "TopBreak":
                currentObstacleType = ObstacleType.TOPBREAKABLE;

                break;
            case "Wind":
                currentObstacleType = ObstacleType.WINDBRICK;

                break;
            case "SingleMonster":
                currentObstacleType = ObstacleType.SINGLEMONSTER;
                break;
            case "DoubleMonster":
                currentObstacleType = ObstacleType.DOUBLEMONSTER;

                break;
            case "TripleMonster":
                currentObstacleType = ObstacleType.TRIPLEMONSTER;

                break;
            case "IceBrick":
                currentObstacleType = ObstacleType.ICEBRICK;

                break;

            case "FireBrick":
                currentObstacleType = ObstacleType.FIREBRICK;

                break;
            case "Space":
                currentObstacleType = ObstacleType.SPACEBRICK;

                break;
            case "SpaceScale":
                currentObstacleType = ObstacleType.SPACESCALINGBRICK;

                break;
            case "Satallite":
                currentObstacleType = ObstacleType.SATELLITEBRICK;

                break;
            case "SpaceSpawner":
                currentObstacleType = ObstacleType.SPACESPAWNERBRICK;
                break;
            case "Lightning":
                currentObstacleType = ObstacleType.LIGHNINGBRICK;

                break;

            case "LaserBeam":
                currentObstacleType = ObstacleType.LASERBEAMBRICK;

                break;
            case "ShiftingBrick":
                currentObstacleType = ObstacleType.SHIFTCURRENT;
                break;
        }
    }
    
    /// <summary>
    /// Engellerin hepsini tek tek sildiğimiz method
    /// </summary>
    public void DeleteCurrentBricks()
    {
        // Only children of obstaclesParent are destroyed; helper squares live under
        // helperSquareParent and remain.
        foreach (Transform child in obstaclesParent.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void DecleraAreaHeight()
    {
        // Inner edge of the top wall, using the unscaled collider height; Start overwrites this
        // value afterwards.
        startingY = screenBorders.topWall.transform.position.y - screenBorders.topWall.GetComponent<BoxCollider2D>().size.y / 2;
        // The usable band runs from that edge down to y = -1.5. Example: an edge at 4.5 gives a
        // height of 6, which is 12 rows of 0.5-unit cells, with the division truncated toward
        // zero.
        areaHeight = Mathf.Abs(startingY - -1.5f);

        // Bir kare parçacığı kaç tane var alanda var
        maxObstaclesInCol = Mathf.Abs((int)(areaHeight / brickHeight));
    }

    private void DeclareCurrentRowWidthParameters(float currentY)
    {
        // Alan genişliğinde hangi kareler var tespi için
        startingX = screenBorders.leftWall.transform.position.x + screenBorders.leftWall.GetComponent<BoxCollider2D>().size.x / 2;
        // Distance between the left wall's inner edge and the right wall's inner edge, both taken
        // from unscaled collider widths. The column count is this width divided by the cell width
        // and truncated, e.g. 4.3 / 0.5 gives 8.
        currentRowWidth = Mathf.Abs(startingX - (screenBorders.rightWall.transform.position.x - screenBorders.rightWall.GetComponent<BoxCollider2D>().size.x / 2));

        // Bir kare parçacığı kaç tane var alanda genişliğinde var
        maxObstaclesInRow = (int)(currentRowWidth / brickWidth);

        // Bulunduğu alana göre kareleri yerleştiricez -- temel x koordinatı burası bunun üzerinden ilerleyeceğiz
        startingX = -((maxObstaclesInRow / 2f) * brickWidth) + brickWidth / 2 + xTreshold;

        // The grid is centred on x = xTreshold, wherever the walls sit. With 8 columns of 0.5,
        // startingX = -2 + 0.25 + xTreshold, so cell centres run from -1.75 to 1.75 around it.
        startingPos = new Vector2(startingX, startingY);
    }
}
