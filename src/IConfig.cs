/// <summary>
/// Contract for objects configured from a dictionary of string keys to object values.
/// </summary>
public interface IConfig
{
    void SetConfig(System.Collections.Generic.Dictionary<string, object> dic);
}
