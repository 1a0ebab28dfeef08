using UnityEngine;

/// <summary>
/// This derives from MonoBehaviour, not MiniGameBehaviour, so no pause events reach it.
/// </summary>
public class MiniGameManager : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
