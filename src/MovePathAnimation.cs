/*
 * Moves the object around the Path transforms in a loop, advancing to the next waypoint on arrival
 * and wrapping to index 0 after the last.
 */
using UnityEngine;

public class MovePathAnimation : MonoBehaviour
{



    public Transform[] Path;
    public float speed = 2.5f;

    int waypoint = 0;
    // Update is called once per frame
    void Update()
    {
       
                var dynamicSpeed = speed * Time.deltaTime;

                // Vector3 == compares approximately, and MoveTowards lands exactly on the target
                // when within one step, so arrival is detected.
                if (transform.position == Path[waypoint].position)
                {
                    waypoint++;

                    if (waypoint >= Path.Length ) waypoint = 0;
                }

                transform.position = Vector3.MoveTowards(transform.position, Path[waypoint].position, dynamicSpeed);
            }

        

    }
