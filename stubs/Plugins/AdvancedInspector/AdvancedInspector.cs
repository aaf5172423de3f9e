// Stand-in for the AdvancedInspector asset: its editor attributes (no effect outside the editor) and
// UDictionary, a Dictionary that Unity can serialize.
using System;
using System.Collections.Generic;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public class AdvancedInspectorAttribute : Attribute
    {
        public bool InspectDefaultItems { get; set; }
        public AdvancedInspectorAttribute() { }
        public AdvancedInspectorAttribute(bool inspectDefaultItems) { InspectDefaultItems = inspectDefaultItems; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectAttribute : Attribute
    {
    }

    [Serializable]
    public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
