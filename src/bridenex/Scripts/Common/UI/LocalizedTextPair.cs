/*
 * Serializable key-and-category pair for a localized string; IsValid is false when the key is null
 * or empty.
 */
using System;

[Serializable]
public struct LocalizationPair {
    public string Key;
    public LocalizedTextCategory Category;

    public LocalizationPair(string key, LocalizedTextCategory category) {
        this.Key = key;
        this.Category = category;
    }

    public bool IsValid {
        get { 
            return !string.IsNullOrEmpty(Key);
        }
    }
}
