// Stand-in for the SmartFoxServer 2X client's data classes (Sfs2X.Entities.Data): SFSObject and
// SFSArray hold typed values (an int stays an int, a float a float, arrays keep their element
// type) and travel over the wire as JSON with a type tag on every value (see SFSCodec).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// This enum has fewer members than the real SFSDataType, which also has BYTE_ARRAY,
    /// SHORT_ARRAY and CLASS among others, so the underlying numbers from INT_ARRAY on do not match
    /// the real enum. SFSCodec sends tag strings rather than these numbers.
    /// </summary>
    public enum SFSDataType
    {
        NULL, BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING,
        BOOL_ARRAY, INT_ARRAY, LONG_ARRAY, FLOAT_ARRAY, DOUBLE_ARRAY, UTF_STRING_ARRAY,
        SFS_ARRAY, SFS_OBJECT
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data) { Type = type; Data = data; }
        public SFSDataType Type { get; }
        public object Data { get; }
    }

    /// <summary>
    /// This is only part of the real ISFSObject, which also has byte, short and typed-array
    /// accessors, GetSFSObject, PutSFSObject and ToJson. In this stub, nested objects and values of
    /// those types can only be stored through Put, as SFSCodec does.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        int Size();
        SFSDataWrapper GetData(string key);
        void Put(string key, SFSDataWrapper value);

        void PutBool(string key, bool val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutSFSArray(string key, ISFSArray val);

        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        ISFSArray GetSFSArray(string key);

    }

    /// <summary>
    /// This is likewise a subset of the real ISFSArray, which also has AddLong, AddDouble,
    /// AddSFSObject, GetSFSObject and further typed adders and getters.
    /// </summary>
    public interface ISFSArray
    {
        int Size();
        SFSDataWrapper GetWrappedElementAt(int index);
        void Add(SFSDataWrapper value);

        void AddBool(bool val);
        void AddInt(int val);
        void AddFloat(float val);
        void AddUtfString(string val);

        bool GetBool(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        ISFSArray GetSFSArray(int index);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();
        private readonly List<string> order = new List<string>();

        public bool ContainsKey(string key) { lock (data) return data.ContainsKey(key); }
        public string[] GetKeys() { lock (data) return order.ToArray(); }
        public int Size() { lock (data) return data.Count; }

        public SFSDataWrapper GetData(string key)
        {
            lock (data) return data.TryGetValue(key, out var w) ? w : null;
        }

        public void Put(string key, SFSDataWrapper value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (data)
            {
                if (!data.ContainsKey(key)) order.Add(key);
                data[key] = value ?? new SFSDataWrapper(SFSDataType.NULL, null);
            }
        }

        public void PutBool(string key, bool val) { Put(key, new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void PutInt(string key, int val) { Put(key, new SFSDataWrapper(SFSDataType.INT, val)); }
        public void PutLong(string key, long val) { Put(key, new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void PutFloat(string key, float val) { Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void PutDouble(string key, double val) { Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void PutUtfString(string key, string val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.UTF_STRING, val)); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.SFS_ARRAY, val)); }

        private object Value(string key) { return GetData(key)?.Data; }

        public bool GetBool(string key) { return SFSCodec.ToBool(Value(key)); }
        public int GetInt(string key) { return (int)SFSCodec.ToLong(Value(key)); }
        public long GetLong(string key) { return SFSCodec.ToLong(Value(key)); }
        public float GetFloat(string key) { return (float)SFSCodec.ToDouble(Value(key)); }
        public double GetDouble(string key) { return SFSCodec.ToDouble(Value(key)); }
        public string GetUtfString(string key) { return Value(key) as string; }
        public ISFSArray GetSFSArray(string key) { return Value(key) as ISFSArray; }

    }

    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

        public int Size() { lock (data) return data.Count; }
        public SFSDataWrapper GetWrappedElementAt(int index) { lock (data) return data[index]; }
        public void Add(SFSDataWrapper value) { lock (data) data.Add(value ?? new SFSDataWrapper(SFSDataType.NULL, null)); }

        public void AddBool(bool val) { Add(new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void AddInt(int val) { Add(new SFSDataWrapper(SFSDataType.INT, val)); }
        public void AddFloat(float val) { Add(new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void AddUtfString(string val) { Add(new SFSDataWrapper(val == null ? SFSDataType.NULL : SFSDataType.UTF_STRING, val)); }

        private object Value(int index) { return GetWrappedElementAt(index).Data; }

        public bool GetBool(int index) { return SFSCodec.ToBool(Value(index)); }
        public int GetInt(int index) { return (int)SFSCodec.ToLong(Value(index)); }
        public long GetLong(int index) { return SFSCodec.ToLong(Value(index)); }
        public float GetFloat(int index) { return (float)SFSCodec.ToDouble(Value(index)); }
        public double GetDouble(int index) { return SFSCodec.ToDouble(Value(index)); }
        public string GetUtfString(int index) { return Value(index) as string; }
        public ISFSArray GetSFSArray(int index) { return Value(index) as ISFSArray; }

    }

    /// <summary>
    /// The wire form: every value is {"t": tag, "v": value}; an SFSObject is a JSON object of such
    /// values, an SFSArray a JSON array of them. Floats that JSON cannot hold (NaN, infinities) are
    /// sent as strings.
    /// </summary>
    public static class SFSCodec
    {
        /// <summary>
        /// This tagged JSON is the stub's own wire form. The real SmartFoxServer 2X client
        /// exchanges SFSObject and SFSArray in its binary protocol and has no SFSCodec, so data
        /// encoded here does not match what a real server reads.
        /// </summary>
        private static readonly Dictionary<SFSDataType, string> Tags = new Dictionary<SFSDataType, string>
        {
            { SFSDataType.NULL, "null" }, { SFSDataType.BOOL, "bool" }, { SFSDataType.BYTE, "byte" },
            { SFSDataType.SHORT, "short" }, { SFSDataType.INT, "int" }, { SFSDataType.LONG, "long" },
            { SFSDataType.FLOAT, "float" }, { SFSDataType.DOUBLE, "double" }, { SFSDataType.UTF_STRING, "utf" },
            { SFSDataType.BOOL_ARRAY, "bool[]" }, { SFSDataType.INT_ARRAY, "int[]" }, { SFSDataType.LONG_ARRAY, "long[]" },
            { SFSDataType.FLOAT_ARRAY, "float[]" }, { SFSDataType.DOUBLE_ARRAY, "double[]" },
            { SFSDataType.UTF_STRING_ARRAY, "utf[]" }, { SFSDataType.SFS_ARRAY, "arr" }, { SFSDataType.SFS_OBJECT, "obj" },
        };
        private static readonly Dictionary<string, SFSDataType> Types = new Dictionary<string, SFSDataType>();

        static SFSCodec()
        {
            foreach (var kv in Tags) Types[kv.Value] = kv.Key;
        }

        public static string Tag(SFSDataType type) { return Tags[type]; }
        public static SFSDataType TypeOf(string tag)
        {
            if (tag != null && Types.TryGetValue(tag, out var t)) return t;
            throw new FormatException("Unknown SFS type tag: " + tag);
        }

        public static JsonObject ObjectToJson(ISFSObject obj)
        {
            var json = new JsonObject();
            foreach (string key in obj.GetKeys()) json[key] = WrapperToJson(obj.GetData(key));
            return json;
        }

        public static JsonArray ArrayToJson(ISFSArray arr)
        {
            var json = new JsonArray();
            for (int i = 0; i < arr.Size(); i++) json.Add(WrapperToJson(arr.GetWrappedElementAt(i)));
            return json;
        }

        public static SFSObject ObjectFromJson(JsonObject json)
        {
            var obj = new SFSObject();
            if (json == null) return obj;
            foreach (var kv in json) obj.Put(kv.Key, WrapperFromJson(kv.Value as JsonObject));
            return obj;
        }

        public static SFSArray ArrayFromJson(JsonArray json)
        {
            var arr = new SFSArray();
            if (json == null) return arr;
            foreach (var node in json) arr.Add(WrapperFromJson(node as JsonObject));
            return arr;
        }

        public static JsonObject WrapperToJson(SFSDataWrapper w)
        {
            return new JsonObject { ["t"] = Tag(w.Type), ["v"] = ValueToJson(w.Type, w.Data) };
        }

        public static SFSDataWrapper WrapperFromJson(JsonObject json)
        {
            if (json == null) return new SFSDataWrapper(SFSDataType.NULL, null);
            var type = TypeOf((string)json["t"]);
            return new SFSDataWrapper(type, ValueFromJson(type, json["v"]));
        }

        public static JsonNode ValueToJson(SFSDataType type, object data)
        {
            if (data == null) return null;
            switch (type)
            {
                case SFSDataType.NULL: return null;
                case SFSDataType.BOOL: return JsonValue.Create((bool)data);
                case SFSDataType.BYTE:
                case SFSDataType.SHORT:
                case SFSDataType.INT:
                case SFSDataType.LONG: return JsonValue.Create(Convert.ToInt64(data, CultureInfo.InvariantCulture));
                case SFSDataType.FLOAT: return FloatToJson((float)data);
                case SFSDataType.DOUBLE: return DoubleToJson((double)data);
                case SFSDataType.UTF_STRING: return JsonValue.Create((string)data);
                case SFSDataType.BOOL_ARRAY: { var a = new JsonArray(); foreach (bool b in (bool[])data) a.Add(JsonValue.Create(b)); return a; }
                case SFSDataType.INT_ARRAY: { var a = new JsonArray(); foreach (int i in (int[])data) a.Add(JsonValue.Create(i)); return a; }
                case SFSDataType.LONG_ARRAY: { var a = new JsonArray(); foreach (long l in (long[])data) a.Add(JsonValue.Create(l)); return a; }
                case SFSDataType.FLOAT_ARRAY: { var a = new JsonArray(); foreach (float f in (float[])data) a.Add(FloatToJson(f)); return a; }
                case SFSDataType.DOUBLE_ARRAY: { var a = new JsonArray(); foreach (double d in (double[])data) a.Add(DoubleToJson(d)); return a; }
                case SFSDataType.UTF_STRING_ARRAY: { var a = new JsonArray(); foreach (string s in (string[])data) a.Add(JsonValue.Create(s)); return a; }
                case SFSDataType.SFS_ARRAY: return ArrayToJson((ISFSArray)data);
                case SFSDataType.SFS_OBJECT: return ObjectToJson((ISFSObject)data);
            }
            throw new ArgumentException("Unsupported SFS type " + type);
        }

        public static object ValueFromJson(SFSDataType type, JsonNode v)
        {
            if (v == null) return null;
            switch (type)
            {
                case SFSDataType.NULL: return null;
                case SFSDataType.BOOL: return v.GetValue<bool>();
                case SFSDataType.BYTE: return (byte)LongFromJson(v);
                case SFSDataType.SHORT: return (short)LongFromJson(v);
                case SFSDataType.INT: return (int)LongFromJson(v);
                case SFSDataType.LONG: return LongFromJson(v);
                case SFSDataType.FLOAT: return (float)DoubleFromJson(v);
                case SFSDataType.DOUBLE: return DoubleFromJson(v);
                case SFSDataType.UTF_STRING: return v.GetValue<string>();
                case SFSDataType.BOOL_ARRAY: return Map(v, n => n.GetValue<bool>());
                case SFSDataType.INT_ARRAY: return Map(v, n => (int)LongFromJson(n));
                case SFSDataType.LONG_ARRAY: return Map(v, LongFromJson);
                case SFSDataType.FLOAT_ARRAY: return Map(v, n => (float)DoubleFromJson(n));
                case SFSDataType.DOUBLE_ARRAY: return Map(v, DoubleFromJson);
                case SFSDataType.UTF_STRING_ARRAY: return Map(v, n => n?.GetValue<string>());
                case SFSDataType.SFS_ARRAY: return ArrayFromJson(v as JsonArray);
                case SFSDataType.SFS_OBJECT: return ObjectFromJson(v as JsonObject);
            }
            throw new ArgumentException("Unsupported SFS type " + type);
        }

        private static T[] Map<T>(JsonNode v, Func<JsonNode, T> f)
        {
            var a = (JsonArray)v;
            var result = new T[a.Count];
            for (int i = 0; i < a.Count; i++) result[i] = f(a[i]);
            return result;
        }

        private static JsonNode FloatToJson(float f)
        {
            if (float.IsFinite(f)) return JsonValue.Create(f);
            return JsonValue.Create(f.ToString(CultureInfo.InvariantCulture));
        }

        private static JsonNode DoubleToJson(double d)
        {
            if (double.IsFinite(d)) return JsonValue.Create(d);
            return JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
        }

        private static double DoubleFromJson(JsonNode n)
        {
            var v = n.AsValue();
            if (v.TryGetValue(out double d)) return d;
            if (v.TryGetValue(out float f)) return f;
            if (v.TryGetValue(out long l)) return l;
            if (v.TryGetValue(out int i)) return i;
            return double.Parse(v.GetValue<string>(), CultureInfo.InvariantCulture);
        }

        private static long LongFromJson(JsonNode n)
        {
            var v = n.AsValue();
            if (v.TryGetValue(out long l)) return l;
            if (v.TryGetValue(out int i)) return i;
            return (long)DoubleFromJson(n);
        }

        internal static bool ToBool(object v)
        {
            if (v == null) return false;
            if (v is bool b) return b;
            return Convert.ToBoolean(v, CultureInfo.InvariantCulture);
        }

        internal static long ToLong(object v)
        {
            if (v == null) return 0;
            if (v is float f) return (long)f;
            if (v is double d) return (long)d;
            return Convert.ToInt64(v, CultureInfo.InvariantCulture);
        }

        internal static double ToDouble(object v)
        {
            if (v == null) return 0;
            if (v is float f) return f;
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A position in an MMO room (the entry point of a user or item).</summary>
    public class Vec3D
    {
        /// <summary>
        /// Only float coordinates are supported here. The real Vec3D also has an int constructor
        /// with IntX, IntY, IntZ and IsFloat, which this stub lacks.
        /// </summary>
        public Vec3D(float x, float y, float z) { FloatX = x; FloatY = y; FloatZ = z; }
        public float FloatX { get; }
        public float FloatY { get; }
        public float FloatZ { get; }
    }
}
