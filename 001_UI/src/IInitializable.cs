/// <summary>
/// A scene object that is set up by an explicit Initialize call.
/// </summary>
public interface IInitializable
{
}
