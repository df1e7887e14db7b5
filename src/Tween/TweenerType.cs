namespace Tween
{
    /// <summary>
    /// Forward plays once and finishes; Once goes and comes back; Yoyo keeps going and coming back;
    /// Loop repeats forward.
    /// </summary>
    public enum TweenerType
    {
        Forward,
        Once,
        Yoyo,
        Loop
    }

    public enum TweenerStartWay
    {
        Awake,
        Start,
        OnEnable
    }
}
