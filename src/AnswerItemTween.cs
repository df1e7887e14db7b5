/*
 * On every enable, scales the object up from zero over 0.4 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class AnswerItemTween : MonoBehaviour
{
    private void OnEnable()
    {
        transform.DOScale(new Vector3(0, 0, 0), 0.4f).From().SetAutoKill(true);
    }
}
