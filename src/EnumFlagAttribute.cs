using UnityEngine;

/// <summary>
/// Shows a flags enum as a mask field in the inspector.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
}
