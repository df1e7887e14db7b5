using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows Value as the fill of the Image on its GameObject; Value keeps what was set, even above 1.
/// </summary>
public class ProgressUI : MonoBehaviour
{
    private float value;

    public float Value
    {
        get => value;
        set
        {
            this.value = value;
            GetComponent<Image>().fillAmount = value;
        }
    }
}
