// Namespaces that `using` lines name (die.cs, DamageSpawn.cs, DamageCollision.cs, Spawner.cs,
// SoundPlayer.cs, AudioTransition.cs, DestroyOnFinish.cs, Door.cs, requestBox.cs, SYSTEM.cs) but
// whose users take nothing from them. C# needs a type to declare a namespace, so each gets one
// internal marker class; nothing uses the markers.

namespace RPGBox.Grid
{
    internal static class GridNamespaceMarker { }
}

namespace RPGBox.Effects
{
    internal static class EffectsNamespaceMarker { }
}

namespace RPGBox.Items.Properties
{
    internal static class ItemPropertiesNamespaceMarker { }
}

namespace RPGBox.Items.Instances
{
    internal static class ItemInstancesNamespaceMarker { }
}

namespace RPGBox.Items.Types
{
    internal static class ItemTypesNamespaceMarker { }
}

namespace RPGBox.Beings.Statuses.Format
{
    internal static class StatusFormatNamespaceMarker { }
}

namespace RPGBox.Files
{
    internal static class FilesNamespaceMarker { }
}

namespace RPGBox.MyMySQl
{
    internal static class MyMySQlNamespaceMarker { }
}

namespace BraneTor
{
    internal static class BraneTorNamespaceMarker { }
}
