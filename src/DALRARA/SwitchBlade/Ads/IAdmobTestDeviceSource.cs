/*
 * Supplies the device IDs to register as AdMob test devices.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Ads
{
    public interface IAdmobTestDeviceSource
    {
        IEnumerable<string> AllTestDevices { get; }
    }
}
