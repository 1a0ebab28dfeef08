/*
 * Moves the object in a straight line from its starting local y down to -2 over half a second,
 * once, starting from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DescendCoroutine : MonoBehaviour
{
    private float duration = 0.5f;
    private float finalY = -2f;

    void Start()
    {
        StartCoroutine(Descend());
    }

    private IEnumerator Descend()
    {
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
        // t can exceed 1 on the last frame, so the position is snapped exactly to -2.
        transform.localPosition = new Vector3(initialPosition.x, finalY, initialPosition.z);
    }
}
