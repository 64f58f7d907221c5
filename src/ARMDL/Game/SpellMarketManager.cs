/*
 * Runs the spell shop panel, where gems buy fire ammo, fireball and slow-down charges. Charges
 * come either as one of three fixed packages priced by MarketItems or as a custom mix built one
 * unit at a time. Each time the component is enabled, the custom counts and the labels are reset
 * from MarketItems. Plus and minus buttons change the custom counts and recompute the custom
 * price, which the buy handler later charges. A purchase takes gems and adds to the inventories in
 * GameConstants, then closes the panel through whichever UI manager is assigned; a shortfall opens
 * the gem purchase panel instead.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ARMDL.Game
{
	public class SpellMarketManager : MonoBehaviour
	{
		/// <summary>
		/// Resetting on every enable means a custom selection never survives closing and reopening
		/// the panel.
		/// </summary>
		private void OnEnable()
		{
			this.Initialize();
		}

		private void Update()
		{
		}

		/// <summary>
		/// Closes the market without changing gems or inventory. When both UI managers are assigned
		/// the in-game one wins; if neither is assigned, only the click sound and the log happen.
		/// </summary>
		public void CancelPurchaseSpells()
		{
			SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
			Debug.Log("Spell Package Purchase Canceled");
			if (this.inGameUIManager != null)
			{
				this.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
			}
			else if (this.levelSelectUIManager != null)
			{
				this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
			}
		}

		/// <summary>
		/// Buttons are told apart only by their GameObject name, so a button with any other name
		/// falls through the switch and gets nothing beyond the click sound. Every case follows one
		/// pattern: compare the balance with the price, and only when it covers the price take the
		/// gems and add the quantities, so a failed check leaves all totals untouched.
		/// </summary>
		public void BuyPackageButtonPressed(Button button)
		{
			SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
			switch (button.gameObject.name)
			{
			case "Pack1Button":
				// The comparison is inclusive, so a balance exactly equal to the price is enough
				// and leaves zero gems.
				if (GameConstants.Instance.CurrentGem >= MarketItems.Instance.package1Price)
				{
					GameConstants.Instance.CurrentGem -= MarketItems.Instance.package1Price;
					GameConstants.Instance.FireAmmoInventory += MarketItems.Instance.package1Index.FireAmmoQuantitiy;
					GameConstants.Instance.FireBallInventory += MarketItems.Instance.package1Index.FireBallQuantitiy;
					GameConstants.Instance.SlowDownInventory += MarketItems.Instance.package1Index.SlowDownQuantity;
					if (this.inGameUIManager != null)
					{
						this.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
					}
					else if (this.levelSelectUIManager != null)
					{
						this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
					}
				}
				else if (this.inGameUIManager != null)
				{
					// On a shortfall inside a level, the market is stored as previousPanel before
					// switching to the gem purchase panel; the level-select path sets no such
					// field and just opens its own gem panel.
					this.inGameUIManager.previousPanel = InGamePanels.MARKETPANEL;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PURCHASEGEM);
				}
				else if (this.levelSelectUIManager != null)
				{
					this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASEGEM);
				}
				break;
			case "Pack2Button":
				if (GameConstants.Instance.CurrentGem >= MarketItems.Instance.package2Price)
				{
					GameConstants.Instance.CurrentGem -= MarketItems.Instance.package2Price;
					GameConstants.Instance.FireAmmoInventory += MarketItems.Instance.package2Index.FireAmmoQuantitiy;
					GameConstants.Instance.FireBallInventory += MarketItems.Instance.package2Index.FireBallQuantitiy;
					GameConstants.Instance.SlowDownInventory += MarketItems.Instance.package2Index.SlowDownQuantity;
					if (this.inGameUIManager != null)
					{
						this.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
					}
					else if (this.levelSelectUIManager != null)
					{
						this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
					}
				}
				else if (this.inGameUIManager != null)
				{
					this.inGameUIManager.previousPanel = InGamePanels.MARKETPANEL;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PURCHASEGEM);
				}
				else if (this.levelSelectUIManager != null)
				{
					this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASEGEM);
				}
				break;
			case "Pack3Button":
				if (GameConstants.Instance.CurrentGem >= MarketItems.Instance.package3Price)
				{
					GameConstants.Instance.CurrentGem -= MarketItems.Instance.package3Price;
					GameConstants.Instance.FireAmmoInventory += MarketItems.Instance.package3Index.FireAmmoQuantitiy;
					GameConstants.Instance.FireBallInventory += MarketItems.Instance.package3Index.FireBallQuantitiy;
					GameConstants.Instance.SlowDownInventory += MarketItems.Instance.package3Index.SlowDownQuantity;
					if (this.inGameUIManager != null)
					{
						this.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
					}
					else if (this.levelSelectUIManager != null)
					{
						this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
					}
				}
				else if (this.inGameUIManager != null)
				{
					this.inGameUIManager.previousPanel = InGamePanels.MARKETPANEL;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PURCHASEGEM);
				}
				else if (this.levelSelectUIManager != null)
				{
					this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASEGEM);
				}
				break;
			// Charges calculatedCustomPrice, which matches the shown counts because every count
			// change calls CalculateCustomPrice. Buying zero of everything costs zero and
			// succeeds, which just closes the panel. The counts are not reset here, so they stay
			// selected until the component is next enabled.
			case "BuyCustom":
				if (GameConstants.Instance.CurrentGem >= this.calculatedCustomPrice)
				{
					GameConstants.Instance.CurrentGem -= this.calculatedCustomPrice;
					GameConstants.Instance.FireAmmoInventory += this.currentCustomAmmo;
					GameConstants.Instance.FireBallInventory += this.currentCustomBall;
					GameConstants.Instance.SlowDownInventory += this.currentCustomSlow;
					if (this.inGameUIManager != null)
					{
						this.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
					}
					else if (this.levelSelectUIManager != null)
					{
						this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
						// Refreshes the level-select screen's displayed elements after the gem and
						// inventory totals changed.
						this.levelSelectUIManager.UpdateUIElements();
					}
				}
				else if (this.inGameUIManager != null)
				{
					this.inGameUIManager.previousPanel = InGamePanels.MARKETPANEL;
					this.inGameUIManager.ActivateInGamePanel(InGamePanels.PURCHASEGEM);
				}
				else if (this.levelSelectUIManager != null)
				{
					this.levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASEGEM);
				}
				break;
			}
		}

		/// <summary>
		/// Each press adds one unit and clamps the result to 0..25, so a press at 25 leaves the
		/// count at 25. The label and the price are then refreshed, so the buy button charges what
		/// is shown.
		/// </summary>
		public void IncCustomButtonPressed(Button button)
		{
			SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
			switch (button.gameObject.name)
			{
			case "IncFireAmmo":
				this.currentCustomAmmo++;
				this.currentCustomAmmo = Mathf.Clamp(this.currentCustomAmmo, 0, 25);
				this.fireAmmoCustomQuantity.text = this.currentCustomAmmo.ToString();
				this.CalculateCustomPrice();
				break;
			case "IncFireBall":
				this.currentCustomBall++;
				this.currentCustomBall = Mathf.Clamp(this.currentCustomBall, 0, 25);
				this.fireBallCustomQuantity.text = this.currentCustomBall.ToString();
				this.CalculateCustomPrice();
				break;
			case "IncSlowDown":
				this.currentCustomSlow++;
				this.currentCustomSlow = Mathf.Clamp(this.currentCustomSlow, 0, 25);
				this.slowDownCustomQuantity.text = this.currentCustomSlow.ToString();
				this.CalculateCustomPrice();
				break;
			}
		}

		/// <summary>
		/// Mirrors the increment handler: subtracting at 0 gives -1, which the clamp turns back
		/// into 0, so counts never go negative.
		/// </summary>
		public void DecCustomButtonPressed(Button button)
		{
			SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
			switch (button.gameObject.name)
			{
			case "DecFireAmmo":
				this.currentCustomAmmo--;
				this.currentCustomAmmo = Mathf.Clamp(this.currentCustomAmmo, 0, 25);
				this.fireAmmoCustomQuantity.text = this.currentCustomAmmo.ToString();
				this.CalculateCustomPrice();
				break;
			case "DecFireBall":
				this.currentCustomBall--;
				this.currentCustomBall = Mathf.Clamp(this.currentCustomBall, 0, 25);
				this.fireBallCustomQuantity.text = this.currentCustomBall.ToString();
				this.CalculateCustomPrice();
				break;
			case "DecSlowDown":
				this.currentCustomSlow--;
				this.currentCustomSlow = Mathf.Clamp(this.currentCustomSlow, 0, 25);
				this.slowDownCustomQuantity.text = this.currentCustomSlow.ToString();
				this.CalculateCustomPrice();
				break;
			}
		}

		/// <summary>
		/// The price is each count times its unit price from MarketItems, summed. For example, 3
		/// fire ammo and 2 fireballs with unit prices 5 and 8 give 3*5 + 2*8 = 31. The result is
		/// stored for the buy handler and also shown in the price label.
		/// </summary>
		private void CalculateCustomPrice()
		{
			this.calculatedCustomPrice = this.currentCustomAmmo * MarketItems.Instance.singleFireAmmoPrice + this.currentCustomBall * MarketItems.Instance.singleFireBallPrice + this.currentCustomSlow * MarketItems.Instance.singleSlowDownPrice;
			this.customPrice.text = this.calculatedCustomPrice.ToString();
		}

		/// <summary>
		/// Zeroes the three custom counts and their labels, then fills each package's labels with
		/// its fire ammo quantity and its price. The final CalculateCustomPrice recomputes the
		/// stored price from the zeroed counts, which clears a price left from an earlier visit.
		/// </summary>
		private void Initialize()
		{
			this.currentCustomAmmo = 0;
			this.fireAmmoCustomQuantity.text = 0.ToString();
			this.currentCustomBall = 0;
			this.fireBallCustomQuantity.text = 0.ToString();
			this.currentCustomSlow = 0;
			this.slowDownCustomQuantity.text = 0.ToString();
			this.customPrice.text = 0.ToString();
			this.pack1Quantitiy.text = MarketItems.Instance.package1Index.FireAmmoQuantitiy.ToString();
			this.pack1Price.text = MarketItems.Instance.package1Price.ToString();
			this.pack2Quantitiy.text = MarketItems.Instance.package2Index.FireAmmoQuantitiy.ToString();
			this.pack2Price.text = MarketItems.Instance.package2Price.ToString();
			this.pack3Quantitiy.text = MarketItems.Instance.package3Index.FireAmmoQuantitiy.ToString();
			this.pack3Price.text = MarketItems.Instance.package3Price.ToString();
			this.CalculateCustomPrice();
		}

		/// <summary>
		/// The in-game and level-select managers are alternatives: every navigation step checks the
		/// in-game one first and falls back to the level-select one.
		/// </summary>
		public InGameUIManager inGameUIManager;

		public LevelSelectUIManager levelSelectUIManager;

		public Text pack1Quantitiy;

		public Text pack1Price;

		public Text pack2Quantitiy;

		public Text pack2Price;

		public Text pack3Quantitiy;

		public Text pack3Price;

		public Text fireAmmoCustomQuantity;

		public Text fireBallCustomQuantity;

		public Text slowDownCustomQuantity;

		public Text customPrice;

		/// <summary>
		/// Kept in step with the three counts by CalculateCustomPrice and read only by the
		/// BuyCustom case.
		/// </summary>
		private int calculatedCustomPrice;

		/// <summary>
		/// Stays within 0..25 through the clamps in the increment and decrement handlers.
		/// </summary>
		private int currentCustomAmmo;

		private int currentCustomBall;

		private int currentCustomSlow;
	}
}
