/*
 * Reads the game's binary data assets (the level script): MessagePack with the object's type
 * written inside, so the caller gets back the object as it was saved. Compressed assets are LZ4
 * packed.
 */
using MessagePack;
using MessagePack.Resolvers;
using UnityEngine;

public static class BinarySerializer
{
    /// <summary>
    /// Null when no asset of that name is in Resources.
    /// </summary>
    public static object DeserializeResources(string name, bool compressed)
    {
        return DeserializeAsset(Resources.Load<TextAsset>(name), compressed);
    }

    public static object DeserializeAsset(TextAsset asset, bool compressed)
    {
        if (asset == null)
            return null;
        MessagePackSerializerOptions options = TypelessContractlessStandardResolver.Options;
        return MessagePackSerializer.Typeless.Deserialize(asset.bytes,
            compressed ? options.WithCompression(MessagePackCompression.Lz4BlockArray) : options);
    }
}
