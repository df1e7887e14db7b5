using UnityEngine.Events;

/// <summary>
/// Song is the zero value, so it is the default for an unset field.
/// </summary>
public enum PageEnum
{
    Song = 0,
    Task = 1,
    My = 2
}
