/*
 * Announcement assets created from the Live Ops menu, each with an id, banner key, type, store
 * overrides, navigation target and a URL with per-platform overrides.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[CreateAssetMenu(menuName = "Live Ops/Announcement")]
public class MMMLiveOpsAnnouncement : ScriptableObject
{
    public string Id;
    public string LocalizedBanner;
    public LiveOpsAnnouncementType AnnouncementType;
    public string StoreTabOverride;
    public string StorePurchaseIdOverride;
    public NavigablePanelScriptable NavigationPanel;
    /// <summary>
    /// Initialized so that new assets start with a non-null URL object and an empty override list.
    /// </summary>
    public LiveOpsAnnouncementUrl Url = new LiveOpsAnnouncementUrl();
}

[Serializable]
public class LiveOpsAnnouncementUrl
{
    public string Url;
    public List<PlatformUrlOverride> PlatformSpecificOverrides = 
        new List<PlatformUrlOverride>();
}

[Serializable]
public class PlatformUrlOverride
{
    public LiveOpsAnnouncementPlatform Platform;
    public string Url;
}
