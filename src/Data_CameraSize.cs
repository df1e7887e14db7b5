/*
 * Component that holds a camera size value and a RawImage scale.
 */
using UnityEngine;

public class Data_CameraSize : MonoBehaviour
{
    //当前相机大小
    public float CemareSize;
    public Vector3 RawImageSize = Vector3.one;
}
