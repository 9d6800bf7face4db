// Plain stand-in for the Unibill billing asset (Unibiller, PurchasableItem) and TGInAppPurchases (never
// ready): five coin packs are on sale, the "gold" balance is 0, and every purchase is answered unpaid
// (onPurchaseFailed) a second after it starts. Only a test's own call to CompletePendingPurchase pays one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
    public string Id { get; private set; }
    public string name { get; private set; }

    public PurchasableItem(string id, string name)
    {
        Id = id;
        this.name = name;
    }
}

public static class Unibiller
{
    private static readonly Dictionary<string, int> s_purchaseCounts = new Dictionary<string, int>();
    private static PurchasableItem s_pending;

    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseRefunded;
    public static event Action<bool> onTransactionsRestored;

    public static PurchasableItem[] AllPurchasableItems
    {
        get
        {
            PurchasableItem[] items = new PurchasableItem[5];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new PurchasableItem("coinpack" + (i + 1), "Coin Pack " + (i + 1));
            }
            return items;
        }
    }

    /// <summary>
    /// Always 0 here, whatever was bought; Unibill returns the stored balance.
    /// </summary>
    public static decimal GetCurrencyBalance(string currencyId)
    {
        return 0;
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        int count;
        return s_purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
    }

    /// <summary>
    /// No store is asked, unlike Unibill; the purchase fails a second later unless
    /// CompletePendingPurchase comes first.
    /// </summary>
    public static void initiatePurchase(PurchasableItem item, string developerPayload)
    {
        Debug.Log("Unibiller: purchase of " + item.Id + " started");
        s_pending = item;
        Engine.Schedule(1.0f, () =>
        {
            if (s_pending == item)
            {
                s_pending = null;
                Debug.Log("Unibiller: purchase of " + item.Id + " not paid");
                if (onPurchaseFailed != null)
                {
                    onPurchaseFailed(item);
                }
            }
        });
    }

    // For tests only: the purchase waiting for its answer is paid.
    public static void CompletePendingPurchase()
    {
        PurchasableItem item = s_pending;
        s_pending = null;
        int count = GetPurchaseCount(item);
        s_purchaseCounts[item.Id] = count + 1;
        if (onPurchaseComplete != null)
        {
            onPurchaseComplete(item);
        }
    }
}

public class TGInAppPurchases
{
    private static readonly TGInAppPurchases s_instance = new TGInAppPurchases();
    public bool m_systemReady = false;

    public static TGInAppPurchases Instance
    {
        get { return s_instance; }
    }
}
