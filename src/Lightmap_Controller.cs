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
    }

    public List<LightmapEntry> Lightmaps = new List<LightmapEntry>();

    public void LoadLM(int index) { }
    public void LoadLM(string name) { }
}
