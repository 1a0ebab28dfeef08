/*
 * Converts circular stick motion into lift. Each frame, the stick's angle change since the last
 * frame is applied upward on the Rigidbody2D as a force, whichever way the stick turns, and the
 * object is held between y -3 and 3.
 */
using UnityEngine;

public class SpinInput : MonoBehaviour
{
    // To know what angle
    private float lastMagnitude;
    private float lastAngle;
    private bool isSpinning;

    private void Update()
    {
        // Verified the magnitude and force angle

        float horizontalInput = Input.GetAxisRaw("Horizontal");
        float verticalInput = Input.GetAxisRaw("Vertical");
        Vector2 joystickVector = new Vector2(horizontalInput, verticalInput);
        float magnitude = joystickVector.magnitude;

        float TAU = 2.0f * Mathf.PI;
        // Atan2 gives -pi to pi, and adding TAU before % TAU maps that to 0 up to 2 pi, so -pi/2
        // becomes 270 degrees.
        float angle = (Mathf.Atan2(joystickVector.y, joystickVector.x) % TAU + TAU) % TAU;
        float degreesAngle = angle * Mathf.Rad2Deg;
        // This is the shortest signed step between the two angles, in -180 up to 180. Going from
        // 350 to 10 degrees gives 20, not -340.
        float angularVelocity = ((degreesAngle - lastAngle + 180f) % 360f + 360f) % 360f - 180f;


        //Si detecter 
        if (magnitude > 0.5f)
        {
            // Si il tourne 
            if (isSpinning)
            {
                if (angularVelocity < 0)
                {
                    angularVelocity = angularVelocity * -1;
                }
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, angularVelocity));
            }
            else
            {
                // The first frame past the deadzone only arms spinning, because lastAngle may come
                // from a neutral stick, which reads 0 degrees.
                isSpinning = true;
            }
        }
        else
        {
            isSpinning = false;
        }

        // si tombe en haut
        if (transform.position.y < -3)
        {
            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            // Applies an impulse of minus the velocity, rotated by the body. With no rotation and
            // a mass of 1, this stops the body before its position is clamped.
            Vector2 relativeVelocity = rb.GetRelativeVector(rb.velocity);
            Vector2 force = -relativeVelocity;
            rb.AddForce(force, ForceMode2D.Impulse);
            transform.position = new Vector3(transform.position.x, -3, transform.position.z);
        }
        else if (transform.position.y > 3)
        {
            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            Vector2 relativeVelocity = rb.GetRelativeVector(rb.velocity);
            Vector2 force = -relativeVelocity;
            rb.AddForce(force, ForceMode2D.Impulse);
            transform.position = new Vector3(transform.position.x, 3, transform.position.z);
        }
        lastMagnitude = magnitude;
        lastAngle = degreesAngle;
    }
}
