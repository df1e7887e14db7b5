using UnityEngine;

/// <summary>
/// 视图容器接口
/// </summary>
public interface IVessel
{
    /// <summary>
    /// The container receives its template object here; Disable and Active switch it off and on.
    /// </summary>
    void SetValue(GameObject templ);
    void Disable();
    void Active();
}
