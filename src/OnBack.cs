/// <summary>A handler of the back key, registered with BackButton.</summary>
public interface OnBack
{
    void OnBack();
}
