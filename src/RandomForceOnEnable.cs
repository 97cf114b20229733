/*
 * Gives the Rigidbody2D a random impulse and spin each time the object is enabled, drawn between
 * the From and To values.
 */
using UnityEngine;

public class RandomForceOnEnable : MonoBehaviour
{
    public Vector2 movementFrom;
    public Vector2 movementTo;
    public float torqueFrom;
    public float torqueTo;


    private Rigidbody2D rBody;

    private void Awake()
    {
        // Cached in Awake, which runs before the first OnEnable; without a Rigidbody2D, enabling
        // does nothing.
        rBody = gameObject.GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        if (rBody != null)
        {
            var force = new Vector2(Random.Range(movementFrom.x, movementTo.x), Random.Range(movementFrom.y, movementTo.y));
            var torque = Random.Range(torqueFrom, torqueTo);
            rBody.AddForce(force, ForceMode2D.Impulse);

            // A zero torque skips the call.
            if (torque != 0)
                rBody.AddTorque(torque, ForceMode2D.Impulse);
        }
    }
}
