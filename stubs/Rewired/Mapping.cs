// Stand-in for Rewired.Data.Mapping's hardware map assets (Rewired input package): only their Guid is read.
using System;

namespace Rewired.Data.Mapping
{
    public sealed class HardwareJoystickMap : UnityEngine.Object
    {
        // set: host only (the asset's Guid; matches Controller.hardwareTypeGuid of that hardware).
        public Guid Guid { get; set; }
    }

    public sealed class HardwareControllerTemplateMap : UnityEngine.Object
    {
        // set: host only (the asset's Guid).
        public Guid Guid { get; set; }
    }
}
