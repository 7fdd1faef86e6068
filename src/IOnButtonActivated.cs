/// <summary>Started by a DoorButton plate.</summary>
public interface IOnButtonActivated
{
    void Active();
}
