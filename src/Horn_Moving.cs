/*
 * Keeps the object drifting vertically. Start places it at a random world y between -3.5 and 3.5.
 * A coroutine then moves it to a new random local y over a random 1 to 2 seconds, again and again.
 * horn_move is never cleared here, so the loop lasts while the object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Horn_Moving : MonoBehaviour
{
    private float maxY = 3.5f;
    private float minY = -3.5f;
    private bool horn_move= true;

    

    void Start()
    {
       float random_pos =  Random.Range( minY, maxY);
       gameObject.transform.position = new Vector3(gameObject.transform.position.x, random_pos, gameObject.transform.position.z);

        StartCoroutine(Move_the_horn());
    }

    private IEnumerator Move_the_horn()
    {
        while (horn_move)
        {        
        float finalY = Random.Range(minY, maxY);
        float duration = Random.Range(1f, 2f);        
            Vector3 initialPosition = transform.localPosition;
            float distanceY = finalY - initialPosition.y;
            float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            float newY = initialPosition.y + distanceY * t;
            transform.localPosition = new Vector3(initialPosition.x, newY, initialPosition.z);
            yield return null;
        }
        // Snaps to the target because t can pass 1 on the final frame.
        transform.localPosition = new Vector3(initialPosition.x, finalY, initialPosition.z);
        }
    }
}
