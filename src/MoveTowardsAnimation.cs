/*
 * Moves the object toward moveTo with a speed that grows every frame, and fires afterReached on
 * first arrival while onlyOnce is set.
 */
using UnityEngine.Events;
using UnityEngine;

public class MoveTowardsAnimation : MonoBehaviour {

    public Transform moveTo ;
    public bool onlyOnce =true ;
    private float currentSpeed = 0;
    public float speed;
    public float accelaration;
    public UnityEvent afterReached;
   
    public void Update()
    {
        // The growth is per frame, not per second: with speed 2 and accelaration 4, currentSpeed
        // goes 0.5, 1, 1.5.
        currentSpeed = currentSpeed + (speed / accelaration);
        
        if(moveTo !=null)
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, moveTo.position, currentSpeed * Time.deltaTime);

        if (moveTo != null && moveTo.position == gameObject.transform.position)
        {
            if (afterReached != null) {

                if (onlyOnce) {

                    afterReached.Invoke();
                    // Cleared after invoking, so later frames at the target fire nothing.
                    onlyOnce = false;


                }

            }


        }


    }
}
