using System;
using UnityEngine;

namespace DALRARA.SwitchBlade.Util
{
    [Serializable]
    public class WeakAssetReference : IWeakAssetReference
    {
        [SerializeField] private string assetPath;
        [SerializeField] private string assetGUID;

        public bool HasAssetPath
        {
            get { return !string.IsNullOrEmpty(assetPath); }
        }

        public string AbsoluteAssetPath
        {
            get { return assetPath; }
        }

        public string AssetGUI
        {
            get { return assetGUID; }
        }
    }
}
