using UnityEngine;

/// <summary>
/// Resets the world rotation every frame so a child of the spinning juggler stays upright.
/// </summary>
public class NoRotation : MonoBehaviour
{
    public float fixedRotation;

    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.Euler(0f, 0f, fixedRotation);
    }
}
