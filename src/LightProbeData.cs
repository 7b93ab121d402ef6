/*
 * Asset storing flat light probe values together with a probe count.
 */
using UnityEngine;

[CreateAssetMenu]
[System.Serializable]
public class LightProbeData : ScriptableObject {
	public float[] ProbesValues;
	public int ProbesCount;
}
