/*
 * Turns the view about z to an angle over time. Starting a new turn stops the one in progress,
 * whose callback then never fires.
 */
using System.Collections;
using UnityEngine;
using LuaInterface;

/// <summary>
/// Turns the round view to an angle over the given seconds.
/// </summary>
public class UIRoundView : MonoBehaviour {
    public void MoveRound(float to, float duration, LuaFunction func) {
        StopAllCoroutines();
        StartCoroutine(Turn(to, duration, func));
    }

    IEnumerator Turn(float to, float duration, LuaFunction func) {
        Vector3 from = transform.localEulerAngles;
        Vector3 target = new Vector3(from.x, from.y, to);
        for (float t = 0; t < duration; t += Time.deltaTime) {
            // The Euler angles are lerped as plain numbers, not by the shortest way. From z 350
            // (angles read 0–360) to 10, the view turns back 340 degrees rather than forward 20.
            transform.localEulerAngles = Vector3.Lerp(from, target, t / duration);
            yield return null;
        }
        // The final angle is set exactly, and for a duration of zero or less this is reached
        // without any stepping.
        transform.localEulerAngles = target;
        if (func != null) func.CallOnce();
    }
}
