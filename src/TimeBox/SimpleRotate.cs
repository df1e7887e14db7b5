using System;
using UnityEngine;

namespace TimeBox
{
    /// <summary>
    /// The wheel pointer's tick: SetRotateAngle kicks it to an angle, and while enabled it swings
    /// back to rest at Speed degrees a second.
    /// </summary>
    public class SimpleRotate : MonoBehaviour
    {
        private const float Speed = 300f;

        private float angle;

        public void SetRotateAngle(float value)
        {
            angle = value;
            transform.localEulerAngles = new Vector3(0f, 0f, angle);
        }

        private void Update()
        {
            SetRotateAngle(Math.Max(0f, angle - Speed * Time.deltaTime));
        }

        private void OnDisable()
        {
            SetRotateAngle(0f);
        }
    }
}
