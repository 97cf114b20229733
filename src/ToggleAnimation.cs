/*
 * Flips the object by rotating it 180 degrees about a local axis, and on enable flips it at random
 * when flagged.
 */
using UnityEngine;

public class ToggleAnimation : MonoBehaviour {

    public bool randomFlipX =false;
    public bool randomFlipY = false;

    private void OnEnable()
    {
        if (randomFlipX)
            if (Random.Range(0, 2) == 1) ToggleX();
        if (randomFlipY)
            if (Random.Range(0, 2) == 1) ToggleY();
    }


    public void ToggleY()
    {
        gameObject.transform.Rotate(180f, 0f, 0f, Space.Self);


    }
    public void ToggleX()
    {
        gameObject.transform.Rotate(0f, 180f, 0f, Space.Self);


    }
}
