/*
 * Graphics settings for the device. hasLowMemory, set for weak devices, makes the enemy pools
 * smaller and drops the characters' blob shadows.
 */
using UnityEngine;

public class GraphicsOptimizer : Singleton<GraphicsOptimizer>
{
    public bool hasLowMemory;
}
