// Stand-in for the SmartFoxServer 2X client's variables (Sfs2X.Entities.Variables): named values
// set on users, rooms and MMO items (bool, int, double, string, SFSObject, SFSArray or null).
using System;
using System.Globalization;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public enum VariableType { NULL, BOOL, INT, DOUBLE, STRING, OBJECT, ARRAY }

    public interface Variable
    {
        string Name { get; }
        VariableType Type { get; }
        object Value { get; }
        bool IsNull();
        bool GetBoolValue();
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
        ISFSArray GetSFSArrayValue();
    }

    public interface UserVariable : Variable { }
    public interface RoomVariable : Variable { }
    public interface IMMOItemVariable : Variable { }

    public class BaseVariable : Variable
    {
        public BaseVariable(string name, object val)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            switch (val)
            {
                case null: Type = VariableType.NULL; break;
                case bool b: Type = VariableType.BOOL; Value = b; break;
                case int i: Type = VariableType.INT; Value = i; break;
                case short s: Type = VariableType.INT; Value = (int)s; break;
                case byte by: Type = VariableType.INT; Value = (int)by; break;
                case float f: Type = VariableType.DOUBLE; Value = (double)f; break;
                case double d: Type = VariableType.DOUBLE; Value = d; break;
                case string str: Type = VariableType.STRING; Value = str; break;
                case ISFSObject o: Type = VariableType.OBJECT; Value = o; break;
                case ISFSArray a: Type = VariableType.ARRAY; Value = a; break;
                default: throw new ArgumentException("Unsupported variable type: " + val.GetType().Name);
            }
        }

        public string Name { get; }
        public VariableType Type { get; }
        public object Value { get; }
        public bool IsNull() { return Type == VariableType.NULL; }
        public bool GetBoolValue() { return Value is bool b && b; }
        public int GetIntValue() { return Value == null ? 0 : Convert.ToInt32(Value, CultureInfo.InvariantCulture); }
        public double GetDoubleValue() { return Value == null ? 0 : Convert.ToDouble(Value, CultureInfo.InvariantCulture); }
        public string GetStringValue() { return Value as string; }
        public ISFSObject GetSFSObjectValue() { return Value as ISFSObject; }
        public ISFSArray GetSFSArrayValue() { return Value as ISFSArray; }
        public override string ToString() { return "[Var: " + Name + ", type: " + Type + ", value: " + Value + "]"; }

        /// <summary>Wire form: {"n": name, "t": SFS type tag, "v": value}.</summary>
        public JsonObject ToJson()
        {
            SFSDataType t = SFSDataType.NULL;
            switch (Type)
            {
                case VariableType.BOOL: t = SFSDataType.BOOL; break;
                case VariableType.INT: t = SFSDataType.INT; break;
                case VariableType.DOUBLE: t = SFSDataType.DOUBLE; break;
                case VariableType.STRING: t = SFSDataType.UTF_STRING; break;
                case VariableType.OBJECT: t = SFSDataType.SFS_OBJECT; break;
                case VariableType.ARRAY: t = SFSDataType.SFS_ARRAY; break;
            }
            return new JsonObject { ["n"] = Name, ["t"] = SFSCodec.Tag(t), ["v"] = SFSCodec.ValueToJson(t, Value) };
        }

        public static object ValueFromJson(JsonObject json)
        {
            return SFSCodec.ValueFromJson(SFSCodec.TypeOf((string)json["t"]), json["v"]);
        }
    }

    public class SFSUserVariable : BaseVariable, UserVariable
    {
        public SFSUserVariable(string name, object val) : base(name, val) { }
        public static SFSUserVariable FromJson(JsonObject json) { return new SFSUserVariable((string)json["n"], ValueFromJson(json)); }
    }

    /// <summary>
    /// This stub's room variable has no IsPrivate or IsPersistent flags, unlike the real
    /// SFSRoomVariable, so those settings can be neither set nor sent.
    /// </summary>
    public class SFSRoomVariable : BaseVariable, RoomVariable
    {
        public SFSRoomVariable(string name, object val) : base(name, val) { }
        public static SFSRoomVariable FromJson(JsonObject json) { return new SFSRoomVariable((string)json["n"], ValueFromJson(json)); }
    }

    public class MMOItemVariable : BaseVariable, IMMOItemVariable
    {
        public MMOItemVariable(string name, object val) : base(name, val) { }
        public static MMOItemVariable FromJson(JsonObject json) { return new MMOItemVariable((string)json["n"], ValueFromJson(json)); }
    }
}
