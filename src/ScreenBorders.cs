using UnityEngine;
using DG.Tweening;

public class ScreenBorders : MonoBehaviour {

	public GameObject leftWall;
	public GameObject rightWall;
	public GameObject topWall;
	public GameObject bottomWall;

	public GameObject player;
	public float usableXLeft,usableXRight;
	public float usableYTop;

	void Awake()
	{
	}

	
	// Use this for initialization
	void Start ()
	{
		CalculateUsableAreas();
	}
	
	void CalculateUsableAreas()
	{

		// The collider half-width is scaled by the wall, its parent and grandparent local scales,
		// so the wall must sit exactly two levels below a transform; a missing parent throws here.
		usableXLeft = leftWall.transform.position.x + (leftWall.GetComponent<BoxCollider2D>().size.x / 2) * leftWall.transform.localScale.x * leftWall.transform.parent.localScale.x * leftWall.transform.parent.parent.localScale.x;

		usableXRight = rightWall.transform.position.x - (rightWall.GetComponent<BoxCollider2D>().size.x / 2) * rightWall.transform.localScale.x * rightWall.transform.parent.localScale.x * rightWall.transform.parent.parent.localScale.x;

		usableYTop = topWall.transform.position.y - (topWall.GetComponent<BoxCollider2D>().size.y / 2) * topWall.transform.localScale.y * topWall.transform.parent.localScale.y * topWall.transform.parent.parent.localScale.y ;
	}


	/// <summary>
	/// Moves walls and player to the screen edges from GameManager, which calls it once it has them
	/// (a level's Awake, before this Start); CalculateUsableAreas reads wall positions, so it must run
	/// after this to see the moved walls.
	/// </summary>
	public void LocateObjects()
	{
		leftWall.transform.position = new Vector3(GameManager.Instance.screenLeftPoint, leftWall.transform.position.y, 0);

		rightWall.transform.position = new Vector3(GameManager.Instance.screenRightPoint, rightWall.transform.position.y, 0);

		// The top wall sits 0.7 units below the screen top and the player 1.7 units above the
		// screen bottom.
		topWall.transform.position = new Vector3(topWall.transform.position.x, GameManager.Instance.screenTopPoint - 0.7f, 0);
		
		bottomWall.transform.position = new Vector3(bottomWall.transform.position.x, GameManager.Instance.screenBottomPoint, 0);
		player.transform.position = new Vector3(player.transform.position.x, GameManager.Instance.screenBottomPoint + 1.7f, 0);
	}
}
