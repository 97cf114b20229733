/*
 * Flips the attached SpriteRenderer, and when randomFlip is True flips it horizontally with even
 * odds each time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSpriteRenderer : MonoBehaviour {

    public enum RandomFlip
    {
        True,
        False

    }

    public RandomFlip randomFlip = RandomFlip.False;


   private SpriteRenderer sprite;

    /// <summary>
    /// Runs before OnEnable, so sprite is set before the first toggle.
    /// </summary>
    internal void Awake()
    {
        sprite =gameObject.GetComponent< SpriteRenderer>();
    }

    private void OnEnable()
    {
        if(randomFlip == RandomFlip.True)
        if( Random.Range(0,2) == 1) ToggleX();
    }
    public void ToggleX()
    {
        // Inverts flipX, so a second call undoes the first.
        if (sprite.flipX)
            sprite.flipX = false;
        else
            sprite.flipX = true;
    }
    public void ToggleY()
    {
        if (sprite.flipY)
            sprite.flipY = false;
        else
            sprite.flipY = true;
    }
}
