// Stand-in for the anti-cheat package: ObscuredInt keeps its value XOR-ed with a random key in memory; ObscuredPrefs stores ints through PlayerPrefs.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        // A default ObscuredInt (key 0, hidden 0) reads as 0, like a fresh int.
        int key;
        int hidden;

        ObscuredInt(int value)
        {
            key = System.Random.Shared.Next();
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }
        public static ObscuredInt operator ++(ObscuredInt value) { return (int)value + 1; }

        public override string ToString() { return ((int)this).ToString(); }
    }
}

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
