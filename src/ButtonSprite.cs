/*
 * Pairs a button's clicked sprite with its not-clicked sprite.
 */
using UnityEngine;

public struct ButtonSprite
{
    public Sprite onClick;
    public Sprite notClick;
}
