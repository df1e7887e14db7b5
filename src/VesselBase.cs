using UnityEngine;

/// <summary>
/// A pooled view: SetValue clones the template and fills the subclass's fields and properties
/// named by the clone's VesselRefresh keys.
/// </summary>
public class VesselBase
{
    public GameObject gameObject { get; private set; }

    public Transform transform => gameObject.transform;

    public virtual void SetValue(GameObject templ)
    {
        gameObject = Object.Instantiate(templ, templ.transform.parent);
        VesselRefresh.VesselRefresh.Finder(transform, GetType().Name).SetRefres(this);
    }

    public void InitVessel(Transform parent)
    {
        transform.SetParent(parent);
    }

    public void Active()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}

public class NormalVessel : VesselBase
{
    public void SetPositon(Vector3 position)
    {
        transform.position = position;
    }
}
