/// <summary>
/// Declares one parameterless Clean method for implementers to supply.
/// </summary>
public interface ICleanable
{
    void Clean();
}
