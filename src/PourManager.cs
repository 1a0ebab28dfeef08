/*
 * Runs a pouring minigame: Start puts a goal marker at a random height and starts a 5.3 second
 * countdown. Once per second, and only while no key is held, OnGameUpdate compares the highest
 * settled Beer object with a band around the goal. An in-band check wins once isWinPreviously is
 * already set, an above-band check loses once isLose is set, and a below-band check clears both
 * flags. When the countdown ends, the outcome is sent to GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
/// <summary>
/// Manager du MiniGame beer
/// Implemente la logique du jeu
/// </summary>
public class PourManager : MiniGameBehaviour
{
    public TextMeshProUGUI timer_tmpo;
    public TextMeshProUGUI win_lose_tmpo;

    float actionInterval = 1f;
    float timer = 0f;

    float goal_position;

    GameObject beer_level;

    float scale_range_beer_level;

    bool isWinPreviously = false;

    bool isLose = false;

    void Start()
    {
        beer_level = GameObject.FindGameObjectWithTag("Beer_Level");
        // The tolerance is half the marker's y scale plus 0.05. A scale of 0.4 gives 0.25, so with
        // a goal of 0 the band runs from -0.25 to 0.25.
        scale_range_beer_level = beer_level.transform.localScale.y/2 + 0.05f; //margin of error

        // The float overload of Random.Range includes both ends, so the goal lies between -2 and
        // 1.
        goal_position = Random.Range(-2f, 1f);
        beer_level.transform.SetLocalPositionAndRotation(new Vector3(0, goal_position, 10), Quaternion.identity);

        StartCoroutine(Countdown());
    }

    public override void OnGameUpdate()
    {
        timer += Time.deltaTime;
        // Checks are put off while any key is held. The timer is not reset meanwhile, so the check
        // runs on the first free frame after release.
        if (timer >= actionInterval && !Input.anyKey)
        {
            GameObject[] beers = GameObject.FindGameObjectsWithTag("Beer");
            float biggest_beer_level = float.NegativeInfinity;
            foreach (GameObject beer in beers)
            {
                float current_beer = beer.transform.position.y;
                // Only objects falling slower than 1 unit per second and below y 2 count, which
                // ignores drops still in the air. If none qualify, the level stays at negative
                // infinity and takes the below-band branch.
                if (current_beer > biggest_beer_level && beer.GetComponent<Rigidbody2D>().velocity.y > -1 && current_beer < 2)
                    biggest_beer_level = current_beer;
            }
            if (biggest_beer_level >= goal_position - scale_range_beer_level && biggest_beer_level <= goal_position + scale_range_beer_level)
            {
                if (isWinPreviously)
                {
                    win_lose_tmpo.text = "Win";
                    GameManager.SignalGameSuccess();
                }
                isWinPreviously = true;
            }
            else if (biggest_beer_level > goal_position + scale_range_beer_level)
            {
                if (isLose)
                {
                    win_lose_tmpo.text = "Lose";
                    GameManager.SignalGameFailed();
                }
                isLose = true;
            }
            else
            {
                isLose = false;
                isWinPreviously = false;
            }
            timer = 0;
        }
    }
        
        IEnumerator Countdown()
        {
            // Shows 5 down to 1 for one second each, then 0 for 0.3 s, which is 5.3 s in total.
            for(int counter = 5; counter >= 0; counter--)
            {
                timer_tmpo.text = counter.ToString();
                if (counter > 0)
                {
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    yield return new WaitForSeconds(.3f);
                }
            }
            
            // The label and the result depend only on whether the latest check was in range.
            if(isWinPreviously)
            {
                win_lose_tmpo.text = "Win";
                GameManager.SignalGameSuccess();
            }
            else
            {
                win_lose_tmpo.text = "Lose";
                GameManager.SignalGameFailed();
            }
        }       
    }
