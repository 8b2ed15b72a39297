/*
 * Plain container for a tween's duration, delay, target position and ease value.
 */
using UnityEngine;

public class TweenArgs
{
    public float duration;
    public float delay;
    public Vector3 target = Vector3.zero;
    public int ease = 1;
}
