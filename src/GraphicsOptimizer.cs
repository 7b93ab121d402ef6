using UnityEngine;

public class GraphicsOptimizer : Singleton<GraphicsOptimizer>
{
    public bool hasLowMemory;
}
