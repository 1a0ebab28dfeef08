/*
 * While joystick 1 button 0 is held, spawns a copy of objectPrefab at (0, 3, 0) every
 * spawnInterval seconds. Pressing or releasing the button resets the timer.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public GameObject objectPrefab;
    public float spawnInterval = 0.5f;

    private float timer;
    private bool isButtonHeld;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !isButtonHeld)
        {
            isButtonHeld = true;
            timer = 0f;
        }

        if (Input.GetKeyUp(KeyCode.Joystick1Button0))
        {
            isButtonHeld = false;
            timer = 0f; // Reset la timer lorsque la touche est relâchée
        }

        if (isButtonHeld)
        {
            // The timer grows only while it is below the interval, so a spawn comes one frame
            // after the interval is crossed. With 0.5 s and 0.2 s frames the timer reads 0.2, 0.4
            // and 0.6, and the fourth held frame spawns.
            if (timer < spawnInterval)
            {
                timer += Time.deltaTime;
            }
            else
            {
                // Spawn l'objet
                Vector3 spawnPosition = new Vector3(0f, 3f, 0f); // Position de spawn spécifiée

                Instantiate(objectPrefab, spawnPosition, Quaternion.identity);

                timer = 0f; // Reset timer
            }
        }
    }
}
