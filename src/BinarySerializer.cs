using UnityEngine;

public static class BinarySerializer
{
    public static object DeserializeResources(string name, bool flag) { return null; }
    public static object DeserializeAsset(TextAsset asset, bool flag) { return null; }
}
