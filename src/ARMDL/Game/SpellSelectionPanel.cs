/*
 * Drives the pre-game spell selection panel, where one stored spell charge can be spent to start
 * the level with that bonus preselected. When the panel is enabled, it schedules a refresh that
 * shows, for each spell type, either the remaining count or a buy prompt. Choosing a spell that
 * has stock records the bonus and its duration on GameManager, takes one charge from GameConstants
 * and switches to play. Choosing one with no stock opens the market panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace ARMDL.Game
{
	public class SpellSelectionPanel : MonoBehaviour
	{
		private void OnEnable()
		{
			// Invoke finds the method by its name string, so renaming SetSpellTextElements
			// silently stops this refresh; it runs 0.2 seconds after enabling rather than at once.
			Invoke("SetSpellTextElements", 0.2f);
		}

		/// <summary>
		/// The count label's parent object is toggled, not the label itself, so the whole count
		/// container hides while the buy prompt shows. A count of zero or less shows the buy
		/// prompt.
		/// </summary>
		public void SetSpellTextElements()
		{
			if (GameConstants.Instance.FireAmmoInventory > 0)
			{
				this.fireAmmoBuy.SetActive(false);
				this.fireAmmoSpellText.transform.parent.gameObject.SetActive(true);
				this.fireAmmoSpellText.text = GameConstants.Instance.FireAmmoInventory.ToString();
			}
			else
			{
				this.fireAmmoBuy.SetActive(true);
				this.fireAmmoSpellText.transform.parent.gameObject.SetActive(false);
			}
			if (GameConstants.Instance.FireBallInventory > 0)
			{
				this.fireBallBuy.SetActive(false);
				this.fireBallSpellText.transform.parent.gameObject.SetActive(true);
				this.fireBallSpellText.text = GameConstants.Instance.FireBallInventory.ToString();
			}
			else
			{
				this.fireBallBuy.SetActive(true);
				this.fireBallSpellText.transform.parent.gameObject.SetActive(false);
			}
			if (GameConstants.Instance.SlowDownInventory > 0)
			{
				this.slowDownBuy.SetActive(false);
				this.slowDownSpellText.transform.parent.gameObject.SetActive(true);
				this.slowDownSpellText.text = GameConstants.Instance.SlowDownInventory.ToString();
			}
			else
			{
				this.slowDownBuy.SetActive(true);
				this.slowDownSpellText.transform.parent.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Matched by the button's object name. With stock, the inventory is decremented and the
		/// panel refreshed before switching to play, so the shown count is already reduced.
		/// bonusTime is copied from the bonus manager's duration for that spell. Without stock, the
		/// preselection is cleared, so no bonus carries into play.
		/// </summary>
		public void SpellSelected(Button button)
		{
			SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
			switch (button.name)
			{
			case "FireAmmo":
				if (GameConstants.Instance.FireAmmoInventory > 0)
				{
					GameManager.Instance.isPreBonusSelected = true;
					GameManager.Instance.preSelectedBonus = BonusTypes.FIREAMMO;
					GameManager.Instance.bonusManager.bonusTime = GameManager.Instance.bonusManager.fireAmmoTime;
					GameConstants.Instance.FireAmmoInventory--;
					this.SetSpellTextElements();
					Debug.Log("Spell Package Progress");
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PLAYING);
				}
				else
				{
					GameManager.Instance.isPreBonusSelected = false;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.MARKETPANEL);
				}
				break;
			case "FireBall":
				if (GameConstants.Instance.FireBallInventory > 0)
				{
					GameManager.Instance.isPreBonusSelected = true;
					GameManager.Instance.preSelectedBonus = BonusTypes.FIREBALL;
					GameManager.Instance.bonusManager.bonusTime = GameManager.Instance.bonusManager.fireBallTime;
					GameConstants.Instance.FireBallInventory--;
					this.SetSpellTextElements();
					Debug.Log("Spell Package Progress");
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PLAYING);
				}
				else
				{
					GameManager.Instance.isPreBonusSelected = false;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.MARKETPANEL);
				}
				break;
			case "SlowDown":
				if (GameConstants.Instance.SlowDownInventory > 0)
				{
					GameManager.Instance.isPreBonusSelected = true;
					GameManager.Instance.preSelectedBonus = BonusTypes.SLOWDOWN;
					GameManager.Instance.bonusManager.bonusTime = GameManager.Instance.bonusManager.slowDownTime;
					GameConstants.Instance.SlowDownInventory--;
					this.SetSpellTextElements();
					Debug.Log("Spell Package Progress");
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PLAYING);
				}
				else
				{
					GameManager.Instance.isPreBonusSelected = false;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.MARKETPANEL);
				}
				break;
			// An unrecognised button clears any preselection and leaves the current panel open.
			default:
				GameManager.Instance.isPreBonusSelected = false;
				break;
			}
		}

		/// <summary>
		/// SpellSelected uses this without a null check, so it has to be assigned for a spell
		/// button to change panels.
		/// </summary>
		public InGameUIManager inGameUIManager;

		public Text fireAmmoSpellText;

		public Text fireBallSpellText;

		public Text slowDownSpellText;

		public GameObject fireBallBuy;

		public GameObject fireAmmoBuy;

		public GameObject slowDownBuy;
	}
}
