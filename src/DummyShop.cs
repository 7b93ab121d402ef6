/*
 * Offline shop: the same catalogue and saved goods with no store behind it, so every purchase
 * fails.
 */
using System;
using UnityEngine;

public class DummyShop : UnityShop
{
    public override void Init()
    {
        Loaded = true;
    }

    public override void Purchase(string sku, Action onSuccess, Action onFail)
    {
        Debug.Log("Dummy shop: no purchase of " + sku);
        if (onFail != null) onFail();
    }
}
