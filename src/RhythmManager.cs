using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Manage the rhythm game logic
/// </summary>
public class RhythmManager : MiniGameBehaviour
{
    /// <summary>
    /// SpawnArrow picks lanes 0 to 3, so this list needs at least four lanes.
    /// </summary>
    public List<GameObject> lanes = new List<GameObject>(); //Lanes que possede le minijeu
    public List<RhythmArrow> rhythmArrows = new List<RhythmArrow>();//Ensemble des fleches a spawn, une fleche est spawné à la fois
    public string statMsg = "";

    public AudioClip clip; // Piste audio a utiliser dans ce minijeu
    /// <summary>
    /// Scales the 0–1 music progress into songPosition units. Arrow target times and the 35 end
    /// mark are in these units.
    /// </summary>
    public int clickCount = 64; // Nombre de donnée dans le numpl de numpl de la musique à considéré
    public TextMeshPro debugStat; //Debug text qui sert à indiqué l'etat actuelle du minijeu
    public GameObject rhythmArrowPrefab; //Intialisation des fleches a spawner dans le jeu
    public float lastMusicPosition; //Variable qui contient le position normalisé du dernier analyse du numpl de numpl de la musique
    public float songPosition; // variable qui multiplie le lastMusicPosition selon le clickCount pour calcule le temps de la musique
    public float songRepeats; // Compteur de répetition d'instance du clickCount passé
    public Animation twistAnim; //Animation du brassage du jeu
    public DanceAnim jesterDance; //Dance du bouffon lorsqu'il appuie sur un bouton juste
    public AudioSource audioSrcHit; // Son du bouffon lorsqu'il appuie sur un bouton juste
    public AudioSource audioSrcMiss; // Son du bouffon lorsqu'il appuie sur un bouton faux
    
    bool lane1ButtonPressed;
    bool lane2ButtonPressed;
    bool lane3ButtonPressed;
    bool lane4ButtonPressed;

    bool lane1ButtonUsed;
    bool lane2ButtonUsed;
    bool lane3ButtonUsed;
    bool lane4ButtonUsed;

    void Start()
    {
        // Without a GameManager no music plays. If the mini-game starts paused, the music is
        // paused right after starting.
        if (GameManager.instance != null)
        {
            GameManager.instance.PlayMusic(clip);
            if (GameManager.instance.isMiniGamePaused)
                GameManager.instance.PauseMusic();
        }

        lastMusicPosition = 0; // Setup position de la musique

        //instanciate une fleche aux ronds entre 4 et 32 secondes
        for(int i = Random.Range(4, 7); i <= 32; i += Random.Range(1, 4))
        {
            // Integer Random.Range excludes its max. Lanes are 0–3, the first arrow falls at 4–6,
            // later gaps are 1–3, and none comes after 32.
            SpawnArrow(Random.Range(0, 4), i);
        }
    }

    /// <summary>
    /// Instantiate a rhythm arrow in a game lane
    /// </summary>
    /// <param name="laneIndex">Lane that needs spawning</param>
    /// <param name="targetTime">Time target spawn for the arrow</param>
    public void SpawnArrow(int laneIndex, float targetTime)
    {
        GameObject newArrow = Instantiate(rhythmArrowPrefab);
        RhythmArrow newArrowComp = newArrow.GetComponent<RhythmArrow>();
        newArrowComp.targetSongTime = targetTime;
        newArrowComp.laneIndex = laneIndex;
        newArrowComp.SetDirection(laneIndex);
        // worldPositionStays false keeps the prefab's local layout relative to its lane.
        newArrow.transform.SetParent(lanes[laneIndex].transform, false);
        rhythmArrows.Add(newArrowComp);
    }

    /// <summary>
    /// Update the arrow progression based on the music progression
    /// </summary>
    public void UpdateArrowProg(RhythmArrow arrow)
    {
        // Negative before the target time and 0 on it. timeProg divides this by animRange to drive
        // the arrow's motion.
        float timeDiff = songPosition - arrow.targetSongTime;

        arrow.timeProg = timeDiff / arrow.animRange;


        bool laneButtonPressed = false;
        switch (arrow.laneIndex)
        {
            case 0:
                laneButtonPressed = lane1ButtonPressed; break;
            case 1:
                laneButtonPressed = lane2ButtonPressed; break;
            case 2:
                laneButtonPressed = lane3ButtonPressed; break;
            case 3:
                laneButtonPressed = lane4ButtonPressed; break;
        }

        // Progress is updated before this return, so judged arrows keep moving; only judging
        // stops.
        if (arrow.arrowUsed) return;

        // The hit window is ±0.5 song units. Past +0.5 an unhit arrow fails once, and arrowUsed
        // prevents repeat damage.
        if (timeDiff > 0.5f)
        {
            arrow.arrowUsed = true;
            arrow.SetState(RhythmArrow.ArrowState.FAIL);
            Debug.Log("DECR missed");
            DecreaseLifes();
        }
        else if (timeDiff > -0.5f)
        {
            // Every unused arrow of this lane inside the window is hit by the same press. Marking
            // the lane used keeps the press from counting as a misclick.
            if (laneButtonPressed)
            {
                arrow.arrowUsed = true;
                arrow.SetState(RhythmArrow.ArrowState.HIT);
                jesterDance.CycleAnim();
                audioSrcHit.Play();
                switch (arrow.laneIndex)
                {
                    case 0: lane1ButtonUsed = true; break;
                    case 1: lane2ButtonUsed = true; break;
                    case 2: lane3ButtonUsed = true; break;
                    case 3: lane4ButtonUsed = true; break;
                }

            }
        }
        
        
    }

    public void DecreaseLifes()
    {
        audioSrcMiss.Play();
        // Each miss or misclick costs 1.0 damage.
        GameManager.SignalDamage(1.0f);
    }

    public override void OnGameUpdate()
    {
        //Calcule le temps de la musique
        float normalizedMusicPos = GameManager.instance.GetNormalizedMusicProgress() * clickCount;
        // The progress dropping below last frame's value means the clip looped. Each loop adds
        // clickCount: with 64, a second pass at 0.25 gives 64 + 16 = 80.
        if(normalizedMusicPos < lastMusicPosition)
        {
            songRepeats++;
        }
        songPosition = (songRepeats * clickCount) + normalizedMusicPos;


        //Input lors du jeu
        //Gauche Bas Haut Droite
        lane1ButtonPressed = Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Joystick1Button2);
        // GetKeyDown is true only on the press frame, so holding a button does not hit later
        // arrows.
        lane2ButtonPressed = Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Joystick1Button0);
        lane3ButtonPressed = Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Joystick1Button3);
        lane4ButtonPressed = Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Joystick1Button1);

        //se remet a zero sur le next frame
        lane1ButtonUsed = lane2ButtonUsed = lane3ButtonUsed = lane4ButtonUsed = false;

        //mise a jour de toutes les fleches actives
        foreach(RhythmArrow arrow in rhythmArrows)
        {
            // These checks must run after the used flags are cleared and before the misclick test
            // that reads them.
            UpdateArrowProg(arrow);
        }


        //detecte une press invalide
        if ( (lane1ButtonPressed && !lane1ButtonUsed) || 
             (lane2ButtonPressed && !lane2ButtonUsed) ||
             (lane3ButtonPressed && !lane3ButtonUsed) ||
             (lane4ButtonPressed && !lane4ButtonUsed)
             )  
        {
            // A press on any lane without a hit costs one life, and only one per frame even if
            // several lanes misfire.
            DecreaseLifes();
            Debug.Log("DECR missclick");
        }




        //victoire
        if(songPosition >= 35.0f)
        {
            // 35 lies past the last possible arrow at 32 plus its 0.5 window.
            GameManager.SignalGameSuccess();
        }

        // Stored after use so the next frame can detect a loop.
        lastMusicPosition = normalizedMusicPos;
    }

    public override void OnGamePause()
    {
        // GameManager owns playback, so pause and resume are forwarded to it.
        GameManager.instance.PauseMusic();
    }

    public override void OnGameResume()
    {
        GameManager.instance.ResumeMusic();
    }

    public override void OnGameTwist()
    {
        Debug.Log("RHYTHM TWIST");
        twistAnim.Play();
    }
}
