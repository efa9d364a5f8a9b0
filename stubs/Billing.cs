// Stand-in for the store's billing service (the app store's in-app purchase SDK, which cannot run here): the
// game asks it to buy a product or to restore what the player owns, and it answers at once. It answers every
// purchase unpaid and restores nothing; only a test's own call to MarkOwnedForTest makes a product owned, for
// the player account of that test (the account is the player's data folder).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Billing
{
    private static readonly Dictionary<string, HashSet<string>> accounts = new Dictionary<string, HashSet<string>>();

    private static HashSet<string> Owned
    {
        get
        {
            HashSet<string> owned;
            if (!accounts.TryGetValue(Application.persistentDataPath, out owned))
            {
                owned = accounts[Application.persistentDataPath] = new HashSet<string>();
            }
            return owned;
        }
    }

    /// <summary>Asks the store to buy a product; the answer is (product, paid).</summary>
    public static void Purchase(string productId, Action<string, bool> onResult)
    {
        bool paid = Owned.Contains(productId);
        Debug.Log("Billing: purchase of " + productId + (paid ? " paid" : " not paid"));
        onResult(productId, paid);
    }

    /// <summary>Asks the store for the products the player owns.</summary>
    public static void Restore(Action<string[]> onRestored)
    {
        Debug.Log("Billing: restore");
        onRestored(Owned.ToArray());
    }

    /// <summary>For tests only: the player's account owns the product from now on, as after a paid purchase.</summary>
    public static void MarkOwnedForTest(string productId)
    {
        Owned.Add(productId);
    }
}
