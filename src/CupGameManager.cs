/*
 * Runs a three-cup shell game. Start marks one random skull with a sprite cut from the mexico
 * texture. Once cup 0 is down at world y -2 or lower, Update starts Swap, which trades five random
 * pairs of skulls and cups, works out which button matches the slot now holding the marked skull,
 * fades the button UI in and opens the choice. A press logs the result, and on the next frame
 * Update hides the UI and Remonte lifts the cups back to startY. skull_list and cup_list are
 * indexed in parallel, one pair per position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CupGameManager : MonoBehaviour
{

    private float duration = 0.3f;

    public List<GameObject> skull_list = new List<GameObject>();
    public List<GameObject> cup_list = new List<GameObject>();
    private int winSkullIndex;

    private bool coroutine_start = false;
    private bool choose_cup = false;
    private float startY;
    private bool input_done = false;
    private int win_key_choose;

    public Texture2D mexico;

    public List<GameObject> UI = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        // Get The skull where you need to found
        winSkullIndex = Random.Range(0, 3);
        // The sprite uses the same rect as the skull's current sprite, with a centred pivot.
        Sprite winSkullSprite = Sprite.Create(mexico, skull_list[winSkullIndex].GetComponent<SpriteRenderer>().sprite.rect, new Vector2(0.5f, 0.5f));
        // Set le sprite 
        skull_list[winSkullIndex].GetComponent<SpriteRenderer>().sprite = winSkullSprite;

        // This is a world y, and Remonte later uses it as the local y the cups return to.
        startY = cup_list[0].transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // When cup is full down launch SWAP gamle
        if (cup_list[0].transform.position.y <= -2f && !coroutine_start)
        {
            // coroutine_start stops Swap from being started again while the cup stays down, and
            // the return skips the choice handling for this frame.
            StartCoroutine(Swap());
            coroutine_start = true;
            return;
        }
        if (choose_cup)
        {
            Debug.Log("Choose CUP !");
            // Each button wins only if it matches win_key_choose: Button2 for key 0, Button0 for
            // key 1 and Button1 for key 2. Both outcomes only log and close the choice.
            if (Input.GetKeyDown(KeyCode.Joystick1Button2))
            {

                if (win_key_choose == 0)
                {
                    // win
                    Debug.Log("Win");
                }
                else
                {
                    // lose
                    Debug.Log("Lose");
                }
                input_done = true;
                choose_cup = false;
            }
            else if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {

                if (win_key_choose == 1)
                {
                    // win
                    Debug.Log("Win");
                }
                else
                {
                    // lose
                    Debug.Log("Lose");
                }
                input_done = true;
                choose_cup = false;
            }
            else if (Input.GetKeyDown(KeyCode.Joystick1Button1))
            {
                if (win_key_choose == 2)
                {
                    // win
                    Debug.Log("Win");
                }
                else
                {
                    // lose
                    Debug.Log("Lose");
                }
                input_done = true;
                choose_cup = false;
            }
        }
        else if (input_done)
        {
            // This runs on the frame after a press. SlowAppear has already stopped by then, so the
            // zero alpha set here is not overwritten.
            for (int i = 0; i < UI.Count; i++)
            {
                Color colorup = UI[i].GetComponent<SpriteRenderer>().color;
                colorup.a = 0f;
                UI[i].GetComponent<SpriteRenderer>().color = colorup;
            }
            StartCoroutine(Remonte());
            input_done = false;
        }
    }

    // Done for making the UI apear
    public IEnumerator SlowAppear()
    {
        float elapsedTime = 0f;

        // go throu 2 second
        while (elapsedTime < 2)
        {
            elapsedTime += Time.deltaTime;
            // t divides by the 0.3 second swap duration, not the 2 second loop, so alpha reaches 1
            // after 0.3 seconds and keeps rising while the loop runs.
            float t = elapsedTime / duration;

            for (int i = 0; i < UI.Count; i++)
            {
                Color colorup = UI[i].GetComponent<SpriteRenderer>().color;
                colorup.a = t;
                UI[i].GetComponent<SpriteRenderer>().color = colorup;
            }

            // if you pressing button skip time
            if (input_done)
            {
                // Coroutines resume after Update, so on the frame of a press this sees input_done
                // and pushes elapsedTime past 2. The loop ends before Update hides the UI on the
                // next frame.
                elapsedTime += 3f;
            }
            yield return null;
        }
    }

    // done for swaping the 2 skull 
    // 2 cup change for just making player confuse 
    public IEnumerator Swap()
    {
        // loop throu random index and swap skull and cup pos
        for (int i = 0; i < 5; i++)
        {
            int index0 = Random.Range(0, 3);
            int index1 = Random.Range(0, 3);

            // Forces a distinct pair: on a clash, index1 moves to the next index, wrapping 2 to 0.
            // Both 1 gives 1 and 2, and both 2 gives 2 and 0.
            if (index1 == index0)
            {
                if (index0 != 2)
                {
                    index1 = index1 + 1;
                }
                else
                {
                    index1 = 0;
                }
            }

            Vector3 pos1_skull = skull_list[index0].transform.localPosition;
            Vector3 pos2_skull = skull_list[index1].transform.localPosition;
            Vector3 pos1_cup = cup_list[index0].transform.localPosition;
            Vector3 pos2_cup = cup_list[index1].transform.localPosition;

            // Each pair trades x over 0.3 seconds, and the objects keep their list index, so
            // winSkullIndex still points at the marked skull wherever it ends up.
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                elapsedTime += Time.deltaTime;
                float t = elapsedTime / duration;

                float skull_index0Pos = Mathf.Lerp(pos1_skull.x, pos2_skull.x, t);
                float skull_index1Pos = Mathf.Lerp(pos2_skull.x, pos1_skull.x, t);
                float cup_index0Pos = Mathf.Lerp(pos1_cup.x, pos2_cup.x, t);
                float cup_index1Pos = Mathf.Lerp(pos2_cup.x, pos1_cup.x, t);

                skull_list[index0].transform.localPosition = new Vector3(skull_index0Pos, pos1_skull.y, pos1_skull.z);
                skull_list[index1].transform.localPosition = new Vector3(skull_index1Pos, pos2_skull.y, pos2_skull.z);
                cup_list[index0].transform.localPosition = new Vector3(cup_index0Pos, pos1_cup.y, pos1_cup.z);
                cup_list[index1].transform.localPosition = new Vector3(cup_index1Pos, pos2_cup.y, pos2_cup.z);

                yield return null;
            }
            // After swap force the last position
            skull_list[index0].transform.localPosition = new Vector3(pos2_skull.x, pos1_skull.y, pos1_skull.z);
            // These snaps copy the exact starting x values, so the equality tests below can match
            // after five swaps.
            skull_list[index1].transform.localPosition = new Vector3(pos1_skull.x, pos2_skull.y, pos2_skull.z);
            cup_list[index0].transform.localPosition = new Vector3(pos2_cup.x, pos1_cup.y, pos1_cup.z);
            cup_list[index1].transform.localPosition = new Vector3(pos1_cup.x, pos2_cup.y, pos2_cup.z);
        }
        // At the end make winskull a win_key so player know what to do
        if (skull_list[winSkullIndex].transform.position.x == 0f)
        {
            // The exact comparisons against world x 0, -5 and 5 require the slots to sit at those
            // positions. If none match, win_key_choose keeps its earlier value, which is 0 at
            // first. Left maps to key 0, middle to key 1 and right to key 2.
            win_key_choose = 1;
        }
        else if (skull_list[winSkullIndex].transform.position.x == -5f)
        {
            win_key_choose = 0;
        }
        else if (skull_list[winSkullIndex].transform.position.x == 5f)
        {
            win_key_choose = 2;
        }

        StartCoroutine(SlowAppear());
        choose_cup = true;
    }

    // Done to raise the cup again (remonter)
    private IEnumerator Remonte()
    {
        // catch initial position
        Vector3 initialPosition0 = cup_list[0].transform.localPosition;
        Vector3 initialPosition1 = cup_list[1].transform.localPosition;
        Vector3 initialPosition2 = cup_list[2].transform.localPosition;
        // This is the distance from each cup's current local y to startY, covered in a straight
        // line over 0.3 seconds.
        float distanceY0 = startY - initialPosition0.y;
        float distanceY1 = startY - initialPosition1.y;
        float distanceY2 = startY - initialPosition2.y;

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;

            // t can pass 1 on the last frame and overshoot startY slightly, which is why each cup
            // is snapped to startY after the loop.
            float newY0 = initialPosition0.y + distanceY0 * t;
            float newY1 = initialPosition1.y + distanceY1 * t;
            float newY2 = initialPosition2.y + distanceY2 * t;

            cup_list[0].transform.localPosition = new Vector3(initialPosition0.x, newY0, initialPosition0.z);
            cup_list[1].transform.localPosition = new Vector3(initialPosition1.x, newY1, initialPosition1.z);
            cup_list[2].transform.localPosition = new Vector3(initialPosition2.x, newY2, initialPosition2.z);
            yield return null;
        }
        // Force the last position
        cup_list[0].transform.localPosition = new Vector3(initialPosition0.x, startY, initialPosition0.z);
        cup_list[1].transform.localPosition = new Vector3(initialPosition1.x, startY, initialPosition1.z);
        cup_list[2].transform.localPosition = new Vector3(initialPosition2.x, startY, initialPosition2.z);
    }
}
