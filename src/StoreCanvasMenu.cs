/*
 * Keeps the store menu's popups and "all bought" banner in step with StoreManager's purchase and
 * restore events, subscribing only while enabled. Buttons are collected once in Awake. After each
 * purchase start or finish, the menu rechecks whether everything is owned.
 */
using UnityEngine;

public class StoreCanvasMenu : CanvasMenu
{
	public GameObject allBought;
	public GameObject purchasingPopup;
	public GameObject restoringPopup;
	private BuyIAPButton[] iapButtons;

	// Use this for initialization
	void Awake ()
	{
		iapButtons = GetComponentsInChildren<BuyIAPButton>();
	}

	void Start()
	{
		CheckDisplayText();
	}

	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled menu receives no store events.
	/// </summary>
	void OnEnable()
	{
		StoreManager.OnStartPurchase += OnPurchaseStart;
		StoreManager.OnFinishPurchase += OnPurchaseFinish;
		StoreManager.OnStartRestore += OnStartRestore;
		StoreManager.OnFinishRestore += OnFinishRestore;
	}

	private void OnDisable()
	{
		StoreManager.OnStartPurchase -= OnPurchaseStart;
		StoreManager.OnFinishPurchase -= OnPurchaseFinish;
		StoreManager.OnStartRestore -= OnStartRestore;
		StoreManager.OnFinishRestore -= OnFinishRestore;
	}

	void OnPurchaseFinish()
	{
		purchasingPopup.SetActive(false);
		CheckDisplayText();
	}

	void OnPurchaseStart()
	{
		purchasingPopup.SetActive(true);
		CheckDisplayText();
	}

	void OnFinishRestore()
	{
		restoringPopup.SetActive(false);
	}

	void OnStartRestore()
	{
		restoringPopup.SetActive(true);
	}

	void CheckDisplayText()
	{
		bool allPurchased = true;
		foreach (BuyIAPButton button in iapButtons)
		{
			if (!button.purchased)
			{
				// An unpurchased BuyAll button doesn't count, so owning every individual item is
				// enough; with no buttons at all, allPurchased stays true.
				if (button.iap != StoreManager.IAP.BuyAll)
				{
					allPurchased = false;
					break;
				}
			}
		}

		allBought.gameObject.SetActive(allPurchased);
		if (allPurchased)
		{
			foreach (BuyIAPButton button in iapButtons)
			{
				button.OverrideDisable();
			}
		}
	}
}
