// Stand-in for the anti-cheat kit's obscured types (CodeStage.AntiCheat.ObscuredTypes): values
// that the real kit keeps scrambled in memory. Here each holds its plain value and converts to
// and from it; ObscuredPrefs stores through PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
        public static implicit operator int(ObscuredInt v) { return v.value; }
        public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.value + 1); }
        public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.value - 1); }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredLong
    {
        readonly long value;
        ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long v) { return new ObscuredLong(v); }
        public static implicit operator long(ObscuredLong v) { return v.value; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredFloat
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
        public static implicit operator float(ObscuredFloat v) { return v.value; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredBool
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
        public static implicit operator bool(ObscuredBool v) { return v.value; }
        public override string ToString() { return value.ToString(); }
    }

    public sealed class ObscuredString
    {
        readonly string value;
        ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string v) { return v == null ? null : new ObscuredString(v); }
        public static implicit operator string(ObscuredString v) { return ReferenceEquals(v, null) ? null : v.value; }
        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
        public override bool Equals(object o) { return o is ObscuredString && this == (ObscuredString)o; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value; }
    }

    public static class ObscuredPrefs
    {
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
    }
}
