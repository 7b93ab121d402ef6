/// <summary>
/// A marker with no members: implementers are told apart only by their type.
/// </summary>
public interface IDestroyable
{
}
