using UnityEngine;

/// <summary>
/// Marks a sub-tree with its own VesselRefresh keys: a finder searching from above stops here.
/// </summary>
public class VesselNode : MonoBehaviour
{
}
