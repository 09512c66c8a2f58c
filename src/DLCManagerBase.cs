using System.Collections.Generic;
using Stores;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store screen: lists the products the store offers (one entry each, a copy of DLCPrefab
/// under DLCList) and offers to restore earlier purchases.
/// </summary>
public abstract class DLCManagerBase<G, P, S> : zfMonoBehaviourSingleton<DLCManagerBase<G, P, S>>
{
    public Button restoreButton;
    /// <summary>Shown when the store could not be asked; asks again.</summary>
    public Button goOnlineButton;
    public Transform DLCList;
    /// <summary>The entry a product is shown with (the scene's prefab).</summary>
    public DLCBase DLCPrefab;
    /// <summary>The outcome of the last store call that concerns the whole screen.</summary>
    public Text StatusText;

    private readonly List<DLCBase> entries = new List<DLCBase>();

    /// <summary>
    /// Sets the screen up and lists the products.
    /// </summary>
    public void Init()
    {
        restoreButton.onClick.RemoveAllListeners();
        restoreButton.onClick.AddListener(RestoreClicked);
        goOnlineButton.onClick.RemoveAllListeners();
        goOnlineButton.onClick.AddListener(GetOnlineDLC);
        restoreButton.gameObject.SetActive(true);
        GetOnlineDLC();
    }

    /// <summary>
    /// Asks the store for the products with their names and prices and lists them; when the store
    /// cannot be asked, says why and shows goOnlineButton.
    /// </summary>
    public virtual void GetOnlineDLC()
    {
        foreach (var entry in entries)
        {
            Destroy(entry.gameObject);
        }
        entries.Clear();
        StatusText.text = string.Empty;
        zfMonoBehaviourSingleton<IAPStore>.Instance.GetOnlineIAPS()
            .Done(result =>
            {
                goOnlineButton.gameObject.SetActive(false);
                foreach (var product in result.AllProducts)
                {
                    var entry = Instantiate(DLCPrefab, DLCList);
                    entry.gameObject.SetActive(true);
                    entry.Show(product);
                    entries.Add(entry);
                }
            })
            .Fail(result =>
            {
                StatusText.text = result.Error;
                goOnlineButton.gameObject.SetActive(true);
            });
    }

    /// <summary>
    /// Asks the store for the player's earlier purchases; what it finds is listed as owned,
    /// otherwise the screen says that nothing was found.
    /// </summary>
    public void RestoreClicked()
    {
        zfMonoBehaviourSingleton<IAPStore>.Instance.RestorePurchases()
            .Done(result => GetOnlineDLC())
            .Fail(result => StatusText.text = result.Error);
    }
}
