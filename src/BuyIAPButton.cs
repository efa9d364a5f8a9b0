using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A store button for one package: its tap asks StoreManager to buy the package, and it cannot be used once
/// the package is purchased or the store has disabled it.
/// </summary>
public class BuyIAPButton : MonoBehaviour
{
    public StoreManager.IAP iap;

    private bool disabled;

    public bool purchased
    {
        get { return StoreManager.Instance.IsProductPurchased(iap); }
    }

    void OnEnable()
    {
        StoreManager.OnFinishPurchase += UpdateButton;
        StoreManager.OnFinishRestore += UpdateButton;
        UpdateButton();
    }

    void OnDisable()
    {
        StoreManager.OnFinishPurchase -= UpdateButton;
        StoreManager.OnFinishRestore -= UpdateButton;
    }

    /// <summary>
    /// Wired to the button's click.
    /// </summary>
    public void Buy()
    {
        StoreManager.Instance.Purchase(iap);
    }

    /// <summary>
    /// Disables the button whether or not its package is purchased (once everything is bought).
    /// </summary>
    public void OverrideDisable()
    {
        disabled = true;
        UpdateButton();
    }

    void UpdateButton()
    {
        GetComponent<Button>().interactable = !purchased && !disabled;
    }
}
