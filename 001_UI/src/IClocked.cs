/// <summary>
/// Contract for objects that provide a parameterless UpdateTick for a caller to invoke.
/// </summary>
public interface IClocked
{
    void UpdateTick();
}
