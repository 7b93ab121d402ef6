using UnityEngine;

/// <summary>
/// Marks a UI element whose colour follows the screen's colour scheme.
/// </summary>
public class SetUIColor : MonoBehaviour
{
}
