using UnityEngine;

/// <summary>
/// Walks the Path waypoints in order and loops back to the first one at the end.
/// </summary>
public class MovePathAnimation : MonoBehaviour
{



    public Transform[] Path;
    public float speed = 2.5f;

    int i = 0;
    // Update is called once per frame
    void Update()
    {
       
                var dynamicSpeed = speed * Time.deltaTime;

                // MoveTowards lands exactly on the waypoint, so this check then moves on to the
                // next one.
                if (transform.position == Path[i].position)
                {
                    i++;

                    // Wrap to the first waypoint so the path repeats.
                    if (i >= Path.Length ) i = 0;
                }

                transform.position = Vector3.MoveTowards(transform.position, Path[i].position, dynamicSpeed);
            }

        

    }
