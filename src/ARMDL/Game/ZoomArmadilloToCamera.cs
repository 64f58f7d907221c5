using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace ARMDL.Game
{
	/// <summary>
	/// Win animation: moves and grows this object onto the win panel's hero spot, then replaces the
	/// ball with the hero animation.
	/// </summary>
	public class ZoomArmadilloToCamera : MonoBehaviour
	{
		private void Start()
		{
		}

		public void StartZoom()
		{
			base.StartCoroutine(this.ZoomArmadillo());
		}

		public IEnumerator ZoomArmadillo()
		{
			// The target is read when the animation starts, so the win panel's marker must already
			// be in place by then.
			this.armadilloZoomPos = GameManager.Instance.inGameUIManager.youWinPanel.GetComponent<GameWonExecutions>().gameWonArmadilloPos.transform.position;
			this.ballController = GameManager.Instance.ballController;
			this.startingPos = base.gameObject.transform.position;
			this.startBallScale = base.gameObject.transform.localScale;
			base.gameObject.transform.DOMove(this.armadilloZoomPos, this.animTime, false);
			// Tween to 6x size over animTime; afterwards the size snaps to 4x.
			base.gameObject.transform.DOScale(this.startBallScale * 6f, this.animTime);
			// Waits the same duration as the tweens so the swap happens only once they have
			// finished.
			yield return new WaitForSeconds(this.animTime);
			GameManager.Instance.inGameAnims.armGameWonAnim.gameObject.SetActive(true);
			this.ballController.ballRenderer.enabled = false;
			// Snaps exactly onto the target in case the tween has not fully settled.
			base.gameObject.transform.position = this.armadilloZoomPos;
			base.gameObject.transform.localScale = this.startBallScale * 4f;
		}

		private BallController ballController;

		private Vector3 startingPos;

		private Vector3 startBallScale;

		private Vector3 armadilloZoomPos;

		private float animTime = 0.5f;
	}
}
