/*
 * Advances the SpriteRenderer to the next sprite on each CycleAnim call and wraps after the last;
 * the list must not be empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class DanceAnim : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();
    public int index;

    public void CycleAnim()
    {
        index++;
        index %= sprites.Count;
        GetComponent<SpriteRenderer>().sprite = sprites[index];
    }
}
