using Assets._DDNetSharedScripts.IAP;
using Stores;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One product on the store screen: its name, description, price and picture, and the button that
/// buys it. What owning the product starts is the game's own part (ActivateAction).
/// </summary>
public abstract class DLCBase : MonoBehaviour
{
    public Text Title;
    public Text Description;
    public Text Price;
    public RawImage Image;
    public Button BuyButton;
    /// <summary>Shown instead of the buy button once the product is owned.</summary>
    public GameObject OwnedMark;
    /// <summary>Why the last purchase failed.</summary>
    public Text Message;

    public IAPProduct Product { get; private set; }

    /// <summary>
    /// The game's part once the player owns the product (after it has been bought).
    /// </summary>
    protected abstract void ActivateAction();

    /// <summary>
    /// Shows the product; its picture is looked up by IAPDownloadManager and stays empty when it
    /// cannot be found.
    /// </summary>
    public void Show(IAPProduct product)
    {
        Product = product;
        Title.text = product.LocalizedName;
        Description.text = product.LocalizedDescription;
        Price.text = product.LocalizedPriceString;
        Message.text = string.Empty;
        var owned = product.HasReceipt || product.Free;
        BuyButton.gameObject.SetActive(!owned);
        OwnedMark.SetActive(owned);
        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(BuyClicked);
        IAPDownloadManager.Instance.GetPreview(product.Sku).Done(texture =>
        {
            if (this != null)
            {
                Image.texture = texture;
            }
        });
    }

    /// <summary>
    /// Buys the product through the store; once it is paid the game's ActivateAction runs,
    /// otherwise the reason is shown.
    /// </summary>
    public void BuyClicked()
    {
        BuyButton.interactable = false;
        zfMonoBehaviourSingleton<IAPStore>.Instance.Purchase(Product)
            .Done(result =>
            {
                BuyButton.interactable = true;
                ActivateAction();
            })
            .Fail(result =>
            {
                BuyButton.interactable = true;
                Message.text = result.Error;
            });
    }
}
