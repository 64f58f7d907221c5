/*
 * Plays the win zoom. The object this component sits on glides to the armadillo position on the
 * win panel while growing, then the win animation is shown and the ball's renderer is hidden.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace ARMDL.Game
{
	public class ZoomArmadilloToCamera : MonoBehaviour
	{
		private void Start()
		{
		}

		public void StartZoom()
		{
			StartCoroutine(this.ZoomArmadillo());
		}

		/// <summary>
		/// The tweens and the wait share animTime, so the wait ends when the tweens do. Position
		/// and scale are then set directly: scale tweens toward six times the start but settles at
		/// four times it.
		/// </summary>
		public IEnumerator ZoomArmadillo()
		{
			this.armadilloZoomPos = GameManager.Instance.inGameUIManager.youWinPanel.GetComponent<GameWonExecutions>().gameWonArmadilloPos.transform.position;
			this.ballController = GameManager.Instance.ballController;
			this.startingPos = transform.position;
			this.startBallScale = transform.localScale;
			transform.DOMove(this.armadilloZoomPos, this.animTime);
			transform.DOScale(this.startBallScale * 6f, this.animTime);
			yield return new WaitForSeconds(this.animTime);
			GameManager.Instance.inGameAnims.armGameWonAnim.gameObject.SetActive(true);
			this.ballController.ballRenderer.enabled = false;
			transform.position = this.armadilloZoomPos;
			transform.localScale = this.startBallScale * 4f;
		}

		private BallController ballController;

		private Vector3 startingPos;

		private Vector3 startBallScale;

		private Vector3 armadilloZoomPos;

		private float animTime = 0.5f;
	}
}
