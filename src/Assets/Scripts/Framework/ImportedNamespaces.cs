namespace Assets.Scripts.Framework
{
}

namespace DALRARA.SwitchBlade.Cards
{
}

namespace DALRARA.SwitchBlade.CloudService.Analytics
{
}

namespace DALRARA.SwitchBlade.DataLayer
{
}

namespace DALRARA.SwitchBlade.Debugging
{
}

namespace DALRARA.SwitchBlade.EasingTools
{
}

namespace DALRARA.SwitchBlade.Extension
{
}

namespace DALRARA.SwitchBlade.FilesystemService
{
}

namespace DALRARA.SwitchBlade.GameObjectExtensions
{
}

namespace DALRARA.SwitchBlade.GameSystems.GameData.v1
{
}

namespace DALRARA.SwitchBlade.Installers
{
}

namespace DALRARA.SwitchBlade.IntegerWrapper
{
}

namespace DALRARA.SwitchBlade.Modules.Scale
{
}

namespace DALRARA.SwitchBlade.Myna
{
}

namespace DALRARA.SwitchBlade.Pokedex
{
}

namespace DALRARA.SwitchBlade.PopupTools
{
}

namespace DALRARA.SwitchBlade.PrimitiveBindings
{
}

namespace DALRARA.SwitchBlade.Scenes
{
}

namespace DALRARA.SwitchBlade.Serializable.Validation
{
}

namespace DALRARA.SwitchBlade.SessionManagement
{
}

namespace DALRARA.SwitchBlade.SessionManagement.Save
{
}

namespace DALRARA.SwitchBlade.Trackers
{
}

namespace DALRARA.SwitchBlade.UiTools
{
}

namespace DALRARA.SwitchBlade.UiTools.Tween
{
}

namespace DALRARA.SwitchBlade.Util.CoroutineManagement
{
}

namespace DALRARA.SwitchBlade.Util.Enumeration
{
}

namespace DALRARA.SwitchBlade.Util.InputManagement
{
}

namespace DALRARA.SwitchBlade.Util.Members
{
}

namespace DALRARA.SwitchBlade.Util.RandomGenerator
{
}

namespace DALRARA.SwitchBlade.Util.SafeCoroutine
{
}

namespace DALRARA.SwitchBlade.Util.Services
{
}

namespace DALRARA.SwitchBlade.Util.Zenject
{
}

namespace DALRARA.SwitchBlade.WardrobeElements.Save
{
}

namespace DALRARA.SwitchBlade.WorldMap
{
}

namespace DALRARA.SwitchBlade.WorldMap.Cameras
{
}

namespace DALRARA.SwitchBlade.WorldMap.UI
{
}

namespace Logs
{
}

namespace Payload
{
}

namespace RektTransform
{
}

namespace RenroRiaServerConstants
{
}

namespace Stores
{
}
