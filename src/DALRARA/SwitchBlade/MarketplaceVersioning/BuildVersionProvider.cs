using System;
using UnityEngine;

namespace DALRARA.SwitchBlade.MarketplaceVersioning
{
    public static class BuildVersionProvider
    {
        private static Version cachedVersion;

        public static Version CachedVersion
        {
            get
            {
                if (cachedVersion == null)
                {
                    Version parsed;
                    cachedVersion = Version.TryParse(Application.version, out parsed) ? parsed : new Version(0, 0);
                }
                return cachedVersion;
            }
        }
    }
}
