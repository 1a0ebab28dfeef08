/*
 * Runs a brushing round. While this object touches another collider, OnGameUpdate sweeps
 * toothBrush between -30 and 95 degrees. A coroutine started in OnEnable samples the contact every
 * 0.1 seconds to fill or drain a value from 0 to 100. That value picks one of three horn sprites
 * and sizes the gauge, and reaching 100 ends the loop with success. Separately, an 8 second
 * countdown signals failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollisionChecker : MiniGameBehaviour
{
    private int value;
    private bool isColliding;
    private int amount = 3;
    private bool isgame = true;
    public GameObject gauge;
    private float initialscale;


    // Mettre les horn selon falque luge
    public List<Sprite> horn_states = new List<Sprite>();
    private int horn_state_index;
    public GameObject horn;

    // Les mouvement du brush
    private float minAngle = -30f;
    private float maxAngle = 95f;
    private float currentAngle;
    private float cycleDuration = 0.5f;
    private int direction;
    private float angularSpeed;

    // Countdown 
    private float countDown = 8;

    public GameObject toothBrush;


    void Start()
    {
        // The z tilt in degrees, read from the rotation's z and w components.
        currentAngle = 2f * Mathf.Atan2(toothBrush.transform.localRotation.z, toothBrush.transform.localRotation.w) * Mathf.Rad2Deg;
        direction = 1;
        // The speed is (95 - -30) / 0.5 = 250 degrees per second, so one sweep across the range
        // takes half a second.
        angularSpeed = (maxAngle - minAngle) / cycleDuration;
    }

    private void OnEnable()
    {
        initialscale = gauge.transform.localScale.y;
        StartCoroutine(ChangeValueCoroutine());
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        isColliding = true;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        isColliding = false;
    }

    public override void OnGameUpdate()
    {
        // une fois que l'on touche on bouge de 30 degres dans le sens des angle z negative a 95
        if (isColliding)
        {
            currentAngle += angularSpeed * direction * Time.deltaTime;
            currentAngle = Mathf.Clamp(currentAngle, minAngle, maxAngle);

            toothBrush.transform.rotation = Quaternion.Euler(0f, 0f, currentAngle);

            // Clamp returns the bound itself, so this exact comparison catches the end of a sweep
            // and reverses it.
            if (currentAngle == minAngle || currentAngle == maxAngle)
            {
                direction *= -1;
            }
        }

        // Countdown 

        if ((countDown -= Time.deltaTime) < 0)
        {
            // countDown is decremented inside the test on each update, so once it is below zero
            // this runs on every later update.
            GameManager.SignalGameFailed();
        }
    }

    private IEnumerator ChangeValueCoroutine()
    {
        while (isgame)
        {
            if (isColliding)
            {
                // At one tick per 0.1 seconds, contact adds 30 per second. Starting from 0, 34
                // ticks give 102, which is clamped to 100 below.
                value = value + amount;
            }
            // 1/3 /sec
            else
            {
                if (value != 0)
                {
                    // 3 / 2 is integer division, so the drain is 1 per tick. Because value only
                    // moves in whole steps, the check stops it at 0.
                    value = value - (amount / 2);
                }

            }

            if (value >= 100)
            {
                value = 100;
                isgame = false;
            }

            // Changer la couleur dependemment de la valeur 
            if (value <= 30)
            {
                // The bands are 0 to 30 for state 0, 31 to 59 for state 1, and 60 and up for state
                // 2. The sprite is only reassigned when the band changes.
                if (horn_state_index != 0)
                {
                    horn.GetComponent<SpriteRenderer>().sprite = horn_states[0];
                    horn_state_index = 0;
                }
            }
            else if (value > 30 && value < 60)
            {
                if (horn_state_index != 1)
                {
                    horn.GetComponent<SpriteRenderer>().sprite = horn_states[1];
                    horn_state_index = 1;
                }
            }
            else
            {
                if (horn_state_index != 2)
                {
                    horn.GetComponent<SpriteRenderer>().sprite = horn_states[2];
                    horn_state_index = 2;
                }
            }
            // Changer le gauge up details + 17.54
            gauge.transform.localScale = new Vector3(gauge.transform.localScale.x, initialscale * (value / 100f), 1f);
            // The position moves by half of the height added above, so a one-unit-tall sprite
            // keeps its bottom edge at -initialscale/2. With initialscale 2 and value 50, the
            // scale is 1 and the position is -0.5.
            gauge.transform.localPosition = new Vector3(gauge.transform.localPosition.x, -(initialscale / 2f) + (initialscale / 2f) * (value / 100f), 0f);

            yield return new WaitForSeconds(0.1f);
        }
        Debug.Log("You win lol");
        GameManager.SignalGameSuccess();
    }
}
