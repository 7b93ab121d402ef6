/*
 * Holds the level's baked lighting sets (day, night ...) and switches the scene to one of them:
 * its lightmap textures and, when it has them, its light probes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Lightmap_Controller : Singleton<Lightmap_Controller>
{
    public enum _LigtmapType { Day, Night }

    [Serializable]
    public class LightmapEntry
    {
        public string Name;
        public _LigtmapType LightmapType;
        public Texture2D[] Textures = new Texture2D[0];
        public LightProbeData Probes;
    }

    public List<LightmapEntry> Lightmaps = new List<LightmapEntry>();

    public void LoadLM(int index)
    {
        LightmapEntry entry = Lightmaps[index];
        LightmapData[] data = new LightmapData[entry.Textures.Length];
        for (int i = 0; i < data.Length; i++)
            data[i] = new LightmapData { lightmapFar = entry.Textures[i] };
        LightmapSettings.lightmaps = data;
        if (entry.Probes != null)
            LightmapSettings.lightProbes.bakedProbes = Serializer.DeSerializeSH(entry.Probes.ProbesValues);
    }

    public void LoadLM(string name)
    {
        LoadLM(Lightmaps.FindIndex(entry => entry.Name == name));
    }
}
