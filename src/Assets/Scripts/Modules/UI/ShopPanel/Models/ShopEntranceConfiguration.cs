/*
 * Serializable holder for tab and purchase id overrides and a featured-item origin.
 */
using System;
using UnityEngine;


[Serializable]
public class ShopEntranceConfiguration
{
    public string StoreTabOverride;
    public string StorePurchaseIdOverride;
    public FeaturedStoreItemOrigin FeatureStoreItemOrigin;
}
