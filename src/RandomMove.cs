/*
 * Makes an object wander around a fixed start point. Each leg picks a random target within 2.5
 * units of that point and a random speed, moves there frame by frame, then starts the next leg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomMove : MonoBehaviour
{
    public double Speed;

    // Use this for initialization
    public void BeginRandomMove()
    {
        Init = transform.position;

        StartCoroutine(RandomMoveRoutine(transform.position));
    }

    public Vector3 Init;

    IEnumerator RandomMoveRoutine(Vector3 init)
    {
        var target = Assets.Utils.GetRandomPositionInAnnulus(init, 0, 2.5f);

        double speed = UnityEngine.Random.Range(0.1f, 1f);

        Speed = speed;

        while (true)
        {
            var to = target - transform.position;
            // Compares squared length, so the 0.3 threshold means about 0.55 units.
            if (to.sqrMagnitude < 0.3f)
            {
                break;
            }
            transform.position += to.normalized * (float) (Time.deltaTime*speed);

            yield return null;
        }

        StartCoroutine(RandomMoveRoutine(init));
    }
}
