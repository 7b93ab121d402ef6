using UnityEngine;

public class CharacterShadows : MonoBehaviour
{
    public void Init() { }
}
