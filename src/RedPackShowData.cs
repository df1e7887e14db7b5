/*
 * Serializable struct with a Geted flag hidden in the Inspector, an IsNewer flag and a number.
 */
using System;
using UnityEngine;

[Serializable]
public struct RedPackShowData
{
    [HideInInspector] public bool Geted;
    public bool IsNewer;
    public float number;
}
