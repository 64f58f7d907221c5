/*
 * Keeps lists of the destructible bricks, solid indestructible pieces and interactive objects,
 * plus a monster count, for the obstacles under this object, and decides when a level is cleared.
 * Awake counts monsters and sorts the children into lists by tag. After that, DestoryGameObject
 * handles every boss, monster or brick removal: it updates counts and scores, tells moving or
 * rotating parents, tries the gem once, and starts game completion when nothing is left.
 * SetObstaclesIsTrigger switches all tracked colliders between solid and trigger together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


	//İçinde engellerin bir şekilde yıkılıp bitip bitmediğinin kontrol edildiği sınıf.
	//İçinde canavarlarımızın olup olmadığının kontrol edildiği sınıf.
	//Engellerin indestructible olup olmadığının kontrol edildiği sınıf.
	//Engellerin istenilen keyfiyetlerini kontrol etmek için yazılan çok kullanımlı bir sınıf
	//Engellerin bir nevi içinde tutan bir liste olarak da algılanabilir durumda.

	public class ObstacleManager : MonoBehaviour 
	{
		#region INSPECTVARIABLES

		/// <summary>
		/// When this is set, clearing the obstacles only sets isObstaclesFinished, because
		/// CheckLinkedBgs then returns false and GameCompleted is not started from here.
		/// </summary>
		public ObstacleManager linkedObstacleManager;
		public GameObject bonusText;
		/// <summary>
		/// Filled by SetBricks in Awake. Destroyed bricks are removed from it, and its count drives
		/// both level completion and the gem threshold.
		/// </summary>
		public List<GameObject> bricks;
		public List<GameObject> undestructibleBricks;
		public List<GameObject> interactiveBricks;
		/// <summary>
		/// Starts as the number of Monster-tagged objects at Awake. It drops by one for each
		/// monster destroyed and rises through IncreaseTotalOpponents.
		/// </summary>
		public int totalOpponents;
		public bool isObstaclesTrigger;
		/// <summary>
		/// Only grows in endless levels, by the brickScore of each destroyed brick.
		/// </summary>
		public int endlessLevelScore;
		public bool isObstaclesFinished;

		#endregion

		#region PRIVATEVARIABLES

		private int bricksCount;
		/// <summary>
		/// Set to half the starting brick count, truncated, plus one. With 9 bricks it is 5, so the
		/// gem is tried on the first destruction that leaves 4 bricks.
		/// </summary>
		private int gemCreationBrickCount;
		private bool isGemGenerated;
		/// <summary>
		/// Nonzero blocks the gem attempt. A missing PlayerPrefs key reads as 0, so a level never
		/// saved still allows the gem.
		/// </summary>
		private int isGemCollectedAtCurrentLevel;
		private GameObject createdBonusText;

		#endregion

		#region UNITYMETHODS
		/// <summary>
		/// The lists are created here, replacing any inspector contents, and they must exist before
		/// SetBricks adds to them.
		/// </summary>
		private void Awake ()
		{
			//Sahnede ilk başlangıçta sahnede totalOpponents elimizde olmaktadır.
			CalculateTotalOpponents ();

			//Sahnede ilk başlangıçta sahnede toplam kaç brick olduğumuz bilgisi elimizde olmaktadır.
			bricks = new List<GameObject> ();

			//Sahnede ilk başlangıçta sahnede toplam kaç adet interactive brick olduğumuz bilgisi elimizde olmaktadır.
			interactiveBricks = new List<GameObject> ();

			//Sahnede ilk başlangıçta sahnede toplam kaç adet undestructiblebrick olduğumuz bilgisi elimizde olmaktadır.
			undestructibleBricks = new List<GameObject> ();
			SetBricks ();

			// The key joins the enum name with the current level number, so each level stores its
			// own flag.
			isGemCollectedAtCurrentLevel = PlayerPrefs.GetInt (GameConstantPlayerPrefs.ISGEMCOLLECTEDATLEVEL.ToString () + GameManager.Instance.currentLevel.ToString ());
		}
		#endregion

		#region PUBLICMETHODS

		// Eğer monster, boss ya da brick ise bu methodla destroy edip, boss olduğu zaman oyunu tamamlamış oluyoruz.
		public void DestoryGameObject (GameObject gameObjectToDestroy,bool isMonster,bool isBoss)
		{
			// A boss ends the obstacles at once, whatever bricks or opponents remain. It is not
			// taken off any list and totalOpponents is not changed.
			if (isBoss)
			{
				isObstaclesFinished = true;
				if (CheckLinkedBgs ())
				{
					StartCoroutine (GameManager.Instance.playerController.GameCompleted ());
				}
				if (gameObjectToDestroy.GetComponent <OpponentManager>())
				{
					StartCoroutine (gameObjectToDestroy.GetComponent <OpponentManager>().DeathEffectProcess());
				}
				else
				{
					// Objects without OpponentManager get their death effect by message to
					// whatever component defines DeathEffectProcess.
					gameObjectToDestroy.SendMessage("DeathEffectProcess");
				}
			}
			else
			{
				if (isMonster)
				{
					StartCoroutine (gameObjectToDestroy.GetComponent<OpponentManager> ().DeathEffectProcess ());
					totalOpponents--;
				}
				else
				{
					// The brick branch assumes the object has a parent transform. A rotating
					// parent is told which local slot is now empty.
					if (gameObjectToDestroy.transform.parent.GetComponent<RotatingBricks> () != null)
					{
						gameObjectToDestroy.transform.parent.GetComponent<RotatingBricks> ().AddEmptySpace (
							gameObjectToDestroy.transform.localPosition);
					}
					if (gameObjectToDestroy.transform.parent.GetComponent<MovingBrick> () != null)
					{
						// The moving parent recalculates its limits one second later, from
						// whichever children remain at that time.
						StartCoroutine (CalculateLimitsForMovingObstacle(
							gameObjectToDestroy.transform.parent.GetComponent<MovingBrick>()));
					}

					// Does nothing outside bonus levels.
					ArrengeBonusText(gameObjectToDestroy.transform.position);

					// The brick leaves the list before the completion and gem checks below, so
					// those checks already count it as gone.
					bricks.Remove (gameObjectToDestroy);
					if (GameManager.Instance.isEndlessLevel)
					{
						endlessLevelScore += gameObjectToDestroy.GetComponent<EndlessLevelBrickManager>().brickScore;
					}
					// Ice, fire and lightning bricks run their own explosion instead of the plain
					// Destroy. Only the first matching type is used.
					if (gameObjectToDestroy.GetComponent<IceBrick> () != null)
					{
						StartCoroutine (gameObjectToDestroy.GetComponent<IceBrick> ().ExplodeAndEffectOtherBricks ());
					}
					else if (gameObjectToDestroy.GetComponent<FireBrick> () != null)
					{
						gameObjectToDestroy.GetComponent<FireBrick> ().ExplodeAndEffectOtherBricks ();
					}
					else if (gameObjectToDestroy.GetComponent<LighningBrick> () != null)
					{
						gameObjectToDestroy.GetComponent<LighningBrick> ().ExplodeLighningBrick ();
					}
					else
					{
						Destroy (gameObjectToDestroy);
					}
				}
				// Completion applies only to ordinary levels and needs both lists empty. For
				// example, killing the last monster after every brick is gone drops totalOpponents
				// to 0 and finishes the level.
				if (!GameManager.Instance.isBossLevel &&
				    bricks.Count == 0 &&
				    totalOpponents == 0 &&
				    !GameManager.Instance.isEndlessLevel && !GameManager.Instance.isBonusLevel)
				{
					isObstaclesFinished = true;
					if (CheckLinkedBgs ())
					{
						StartCoroutine (GameManager.Instance.playerController.GameCompleted ());
					}
				}
			}
			// In bonus levels this runs after every destruction, monsters and bosses included.
			if (GameManager.Instance.isBonusLevel)
			{
				GameManager.Instance.bonusLevelManager.ThrowBrick ();
			}
			// The gem is tried at most once per level, as soon as the remaining bricks drop below
			// gemCreationBrickCount.
			if (!GameManager.Instance.isEndlessLevel && isGemCollectedAtCurrentLevel == 0 && bricks.Count < gemCreationBrickCount && !isGemGenerated)
			{
				StartCoroutine (GameManager.Instance.AttemptToCreateGem ());
				// The flag is set as soon as the coroutine starts, whether or not a gem actually
				// appears.
				isGemGenerated = true;
			}
		}

		public void DestroyUndestructible(GameObject undestructibleBrick)
		{
			// The entry is removed before destroying it because the loop over undestructibleBricks
			// in SetObstaclesIsTrigger calls GetComponent without a null check.
			undestructibleBricks.Remove (undestructibleBrick);
			Destroy (undestructibleBrick);
		}

		//isTrigger
		public void SetObstaclesIsTrigger (bool isTrigger)
		{
			if (isTrigger)
			{
				isObstaclesTrigger = true;
			}
			else
			{
				isObstaclesTrigger = false;
			}
			//bricklerin isTrigger değerini setliyoruz.
			foreach (GameObject brick in bricks)
			{
				// Destroyed objects compare equal to null in Unity, so any stale entries are
				// skipped.
				if (brick!=null)
				{
					brick.GetComponent<BoxCollider2D>().isTrigger = isTrigger;
					if (brick.GetComponent<BrickManager>() != null)
					{
						if (brick.GetComponent<BrickManager>().obstacleType == ObstacleType.TOPBREAKABLE)
						{
							// Top-breakable and satellite bricks carry an extra child collider,
							// found by name, that must switch along with the brick's own collider.
							brick.transform.Find("TopBreakableSolidCollider").GetComponent<BoxCollider2D>().isTrigger =
								isTrigger;
						}
						else if (brick.GetComponent<BrickManager>().obstacleType == ObstacleType.SATELLITEBRICK)
						{
							brick.transform.Find("Satellite").GetComponent<CircleCollider2D>().isTrigger = isTrigger;
						}
					}
				}
			}

			//undestructiblelerin isTrigger değerini setliyoruz.
			foreach (GameObject undestructibleBrick in undestructibleBricks)
			{
				if (undestructibleBrick.GetComponent<BoxCollider2D>()!=null)
				{
					undestructibleBrick.GetComponent<BoxCollider2D>().isTrigger = isTrigger;
				}
			}
			
			// Monsters are found by tag on each call rather than kept in a list, and each one
			// needs a BoxCollider2D.
			foreach (GameObject monster in GameObject.FindGameObjectsWithTag("Monster"))
			{
				if (monster!=null)
				{
					monster.GetComponent<BoxCollider2D>().isTrigger = isTrigger;
				}
			}

			//interactive objelerin isTrigger değerini setliyoruz.
			foreach (GameObject interactiveBrick in interactiveBricks)
			{
				if (interactiveBrick != null)
				{
					// Every collider type the object has is switched, so an object with several
					// colliders gets all of them set.
					if (interactiveBrick.GetComponent<CircleCollider2D> () != null)
					{
						interactiveBrick.GetComponent<CircleCollider2D> ().isTrigger = isTrigger;
					}
					if (interactiveBrick.GetComponent<PolygonCollider2D> () != null)
					{
						interactiveBrick.GetComponent<PolygonCollider2D> ().isTrigger = isTrigger;
					}
					if (interactiveBrick.GetComponent<BoxCollider2D> () != null)
					{
						interactiveBrick.GetComponent<BoxCollider2D> ().isTrigger = isTrigger;
					}
					if (interactiveBrick.GetComponent<EdgeCollider2D> () != null)
					{
						interactiveBrick.GetComponent<EdgeCollider2D> ().isTrigger = isTrigger;
					}
				}
			}
		}
		#endregion

		#region PRIVATEMETHODS
		// Child objeleri destroy edilebilenler (bricks) ve destroy edilemeyenler (undestructibleBricks)
		// listelerine ayırıyoruz.
		public void SetBricks ()
		{
			// Transform componenti parent olan bütün child lari alınıyor.
			bricksCount = transform.childCount;
			// Classification by tag. Inside a MovingBrick parent, active non-solid children are
			// destructible and solid children, active or not, are indestructible; inactive
			// non-solid children are ignored. ShiftBrick parents contribute only their active
			// children. Direct children with other tags are skipped.
			for (int i = 0; i < bricksCount; i++)
			{
				//Çocuk objelerim moving brick ise transformu altında child objeleri sayılmakta.
				if (transform.GetChild (i).gameObject.tag.Equals ("MovingBrick"))
				{
					for (int j = 0; j < transform.GetChild (i).childCount; j++)
					{
						if (transform.GetChild (i).GetChild (j).gameObject.activeSelf &&
						    !transform.GetChild (i).GetChild (j).gameObject.tag.Equals ("solid"))
						{
							//eğer aktif ve solid değilse
							// destroy edilebilecek olan listesine ekleniyor.
							bricks.Add (transform.GetChild (i).GetChild (j).gameObject);
						}
						else if (transform.GetChild (i).GetChild (j).gameObject.tag.Equals ("solid"))
						{
							//Eğer solidse undestructible olarak setleniyor.
							undestructibleBricks.Add (transform.GetChild (i).GetChild (j).gameObject);
						}
					}
				}
				else if (transform.GetChild (i).gameObject.tag.Equals ("ShiftBrick"))
				{
					for (int j = 0; j < transform.GetChild (i).childCount; j++)
					{
						if (transform.GetChild (i).GetChild (j).gameObject.activeSelf)
						{
							bricks.Add (transform.GetChild (i).GetChild (j).gameObject);
						}
					}
				}
				else if (transform.GetChild (i).gameObject.tag.Equals ("solid"))
				{
					undestructibleBricks.Add (transform.GetChild (i).gameObject);
				}
				else if (transform.GetChild (i).gameObject.tag.Equals ("Bomb") ||
				         transform.GetChild (i).gameObject.tag.Equals ("BonusBrick") ||
				         transform.GetChild (i).gameObject.tag.Equals ("brick"))
				{
					if (transform.GetChild (i).gameObject.activeSelf)
					{
						bricks.Add (transform.GetChild (i).gameObject);
					}
				}
			}
			//Bütün interactiveleri bulup bir listede tutuyoruz.
			foreach (GameObject interactiveBrick in GameObject.FindGameObjectsWithTag("InteractiveBrick"))
			{
				// FindGameObjectsWithTag returns only active objects and searches the whole scene,
				// not just this object's children.
				interactiveBricks.Add (interactiveBrick);
			}
			//Random objenin oluşturulması için tutulan değişken bricks.Count 0.5 olarak belirlenmiş.
			gemCreationBrickCount = (int)(bricks.Count * 0.5f) + 1;

		}

		//Sahnede Monster tagli objeleri bulup sayıyoruz.
		public void CalculateTotalOpponents ()
		{
			// This counts every active Monster-tagged object in the scene, not only children of
			// this object.
			totalOpponents = GameObject.FindGameObjectsWithTag ("Monster").Length;
		}

		//Oluşturulan opponent sayısı totalOpponents'a eklenir.
		public void IncreaseTotalOpponents (int createdOpponentCount)
		{
			totalOpponents += createdOpponentCount;
		}

		//linkedObstacleManager yoksa true döner.
		private bool CheckLinkedBgs ()
		{
			// Only a manager with no link may start game completion itself.
			if (linkedObstacleManager == null)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Each point value is the multiplier times 2, 5 or 10, depending on the first spin flag
		/// set, checked as normal, destructive, then mega. With no flag set it is the multiplier
		/// alone. For example, a multiplier of 3 with destructive spin shows "+15" and adds 15.
		/// </summary>
		private void ArrengeBonusText(Vector3 position)
		{

			//Bonus levelde ballun spin tipine göre puan texti oluşturulup skora eklenir.
			if (GameManager.Instance.isBonusLevel)
			{
				if (GameManager.Instance.ballController.isNormalSpin)
				{
					createdBonusText = Instantiate (bonusText, position, Quaternion.identity);

					createdBonusText.GetComponent <TextMesh> ().text = "+" + (2 * GameManager.Instance.bonusLevelManager.currentMultiplier).ToString ();

					GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel +=
						2 * GameManager.Instance.bonusLevelManager.currentMultiplier;

					GameManager.Instance.inGameUIManager.bonusLevelScoreText.text =
						GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel.ToString ();
				}
				else if (GameManager.Instance.ballController.isDestructiveSpin)
				{
					createdBonusText = Instantiate (bonusText, position, Quaternion.identity);

					createdBonusText.GetComponent <TextMesh> ().text = "+" + (5 * GameManager.Instance.bonusLevelManager.currentMultiplier).ToString ();

					GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel +=
						5 * GameManager.Instance.bonusLevelManager.currentMultiplier;

					GameManager.Instance.inGameUIManager.bonusLevelScoreText.text =
						GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel.ToString ();
				}
				else if (GameManager.Instance.ballController.isMegaSpin)
				{
					createdBonusText = Instantiate (bonusText, position, Quaternion.identity);

					createdBonusText.GetComponent <TextMesh> ().text = "+" + (10 * GameManager.Instance.bonusLevelManager.currentMultiplier).ToString ();

					GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel +=
						10 * GameManager.Instance.bonusLevelManager.currentMultiplier;

					GameManager.Instance.inGameUIManager.bonusLevelScoreText.text =
						GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel.ToString ();
				}
				else
				{
					createdBonusText = Instantiate (bonusText, position, Quaternion.identity);
					createdBonusText.GetComponent <TextMesh> ().text = "+" + (GameManager.Instance.bonusLevelManager.currentMultiplier).ToString ();

					GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel +=
						GameManager.Instance.bonusLevelManager.currentMultiplier;

					GameManager.Instance.inGameUIManager.bonusLevelScoreText.text =
						GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel.ToString ();
				}

				// The multiplier rises after every bonus-level brick, so each later brick is worth
				// more.
				GameManager.Instance.bonusLevelManager.currentMultiplier++;
			}
		}

		//MovingBrick'in CalculateMoveLimtis methodu brick destroy edildikten 1 sn sonra çağırılır.
		private IEnumerator CalculateLimitsForMovingObstacle (MovingBrick movingBrick)
		{
			// The coroutine runs on this manager and not on the moving brick.
			yield return new WaitForSeconds (1f);
			movingBrick.CalculateMoveLimtis ();
		}
		#endregion

	}
