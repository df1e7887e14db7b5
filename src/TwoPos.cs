/*
 * Resets its RectTransform's anchored position to PosOne whenever the object is enabled, using its
 * own RectTransform when none is assigned.
 */
using UnityEngine;

public class TwoPos : MonoBehaviour
{
    [SerializeField]
    private RectTransform rect;

    [SerializeField]
    private Vector3 PosOne;
    [SerializeField]
    private Vector3 PosTwo;

    void Awake () {
        if (rect==null)
        {
            rect = GetComponent<RectTransform>();
        }
    }

    void OnEnable () {
        rect.anchoredPosition = PosOne;
    }
}
