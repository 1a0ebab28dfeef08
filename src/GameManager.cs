/*
 * Runs the game session as a single manager. It loads one scene at a time additively, unloading
 * the previous scene first and keeping the newest request in a queue, and holds each loaded scene
 * paused for two seconds. During a session, a timer interrupts regular minigames every 10 to 16
 * seconds with a twist or a micro game. A happiness score rises over time and falls on hits and
 * failures. Minigames reach the manager through the static Signal methods and the pause, resume
 * and twist events, and music crossfades across a pool of AudioSources.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public enum GameManagerLoadState
{
    NONE,
    STARTING,
    UNLOADING,
    LOADING
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The scene that is additively loaded now; it is emptied when its unload completes, and
    /// LoadScene then reads that as nothing to unload.
    /// </summary>
    [HideInInspector] public string currentLoadedScene = "";
    /// <summary>
    /// The latest requested scene; a newer request overwrites it, so only the last one made during
    /// a load or unload is kept.
    /// </summary>
    [HideInInspector] public string queuedScene = "";
    public List<string> miniGameScenes = new List<string>();
    public List<string> microGameScenes = new List<string>();
    /// <summary>
    /// Raised by PauseMiniGame, ResumeMiniGame and AnimFinish after a twist; they are static, so
    /// listeners can subscribe without a reference to the manager.
    /// </summary>
    public static UnityEvent evtPause = new UnityEvent();
    public static UnityEvent evtResume = new UnityEvent();
    public static UnityEvent evtTwist = new UnityEvent();
    private static GameManager _instance;

    /// <summary>
    /// NONE means no load or unload is in flight; LoadScene starts an operation only from NONE, and
    /// the intervention timer also waits for NONE.
    /// </summary>
    [HideInInspector] public GameManagerLoadState loadState;

    [HideInInspector] public MiniGameManager mgameMan;

    [HideInInspector] public bool isMiniGamePaused;

    [HideInInspector] public bool isPaused;

    public TextMeshProUGUI debugText;

    [HideInInspector] public float interventionCountdown;

    [HideInInspector] public bool isGaming;
    /// <summary>
    /// Session score: starts at 10, grows by 26/60 per scaled second (26 per minute), and loses 3
    /// per failed minigame and the damage amount per hit.
    /// </summary>
    [HideInInspector] public float happiness = 10;

    /// <summary>
    /// Set from LoadScene's micro argument; while true, the intervention timer stops.
    /// </summary>
    private bool isMicroGame;

    public Animation twistUi;
    public Animation microUi;
    public AudioSource soundSrcIntervention;
    public AudioSource soundSrcFail;

    /// <summary>
    /// Unscaled seconds left before a freshly loaded scene resumes; it is reset to 2 on each load
    /// completion.
    /// </summary>
    private float minigameStartCountdown = 2;

    /// <summary>
    /// Tells AnimFinish what to do when the current interruption animation ends: "twist" or
    /// "micro".
    /// </summary>
    public string doAfterAnim = "";

    public const int musicPlayersAmount = 3;

    /// <summary>
    /// Allows at most one timer-chosen twist per loaded scene; it is cleared in LoadComplete.
    /// </summary>
    private bool isTwisted;

    public List<AudioClip> randomMusicClips = new List<AudioClip>();

    public TMP_Dropdown debugSceneDropdown;

    public static GameManager instance 
    { 
        get { return _instance; }
    }

    /*UNITY EVENTS*/

    private void OnEnable()
    {
        if(_instance != null)
        {
            // A second manager removes only this component, not its GameObject, and returns before
            // creating any music players.
            Destroy(this);
            return;
        }

        _instance = this;

        // Create Music Players

        for (int i = 0; i < musicPlayersAmount; i++)
        {
            // Each MusicPlayer wraps its own AudioSource, so PlayMusic can fade one out while the
            // next one starts.
            AudioSource src = Instantiate(musicSourcePrefab).GetComponent<AudioSource>();
            musicAudioSources.Add(src);
            musicPlayers.Add(new MusicPlayer(src));
        }
    }

    private void Start()
    {
        LoadScene("Scenes/Title Screen");
        // The debug list shows every minigame and then every micro game; DebugLoadThing loads the
        // selected name.
        debugSceneDropdown.AddOptions(miniGameScenes);
        debugSceneDropdown.AddOptions(microGameScenes);
    }

    public void AnimFinish()
    {
        if (doAfterAnim == "twist")
        {
            // Listeners apply the twist through evtTwist while the game is still paused, and the
            // minigame resumes afterwards.
            evtTwist.Invoke();
            ResumeMiniGame();
        }
        else if (doAfterAnim == "micro")
        {
            // The micro game loads with the micro flag set, which halts the intervention timer
            // until a later regular load clears the flag.
            LoadScene(GetRandomMicroGame(), true);
        }
    }

    public void DebugLoadThing()
	{
        // Loads the selection as a regular scene, so the intervention timer stays active for it.
        LoadScene(debugSceneDropdown.options[debugSceneDropdown.value].text);
    }

    public void DoTwist()
    {
        // Unlike the timer path, this does not set isTwisted, so the timer can still pick a twist
        // in this scene.
        doAfterAnim = "twist";
        twistUi.Play();
        PauseMiniGame();
    }

    public void DoSpeedUp()
    {
            
    }

    private void OnDisable()
    {
        // Clearing the static instance lets the Signal helpers silently do nothing while this
        // manager is disabled; a second manager that destroyed itself leaves the first in place.
        if (_instance == this)
            _instance = null;
        // Unity's null check on src skips sources that were already destroyed.
        foreach (AudioSource src in musicAudioSources)
            if(src)
                Destroy(src.gameObject);

        musicAudioSources.Clear();
        musicPlayers.Clear();
    }

    public string GetRandomMiniGame()
	{
        // Integer Random.Range excludes the upper bound, so any listed scene can be picked; the
        // list must not be empty.
        return miniGameScenes[Random.Range(0, miniGameScenes.Count)];
	}

    public string GetRandomMicroGame()
	{
        return microGameScenes[Random.Range(0, microGameScenes.Count)];
	}

    /*SCENE LOADING*/

    public void LoadScene(string sceneName, bool micro=false)
    {
        // The flag and the queue are recorded before the busy check, so a request made
        // mid-operation is kept for when that operation finishes.
        isMicroGame = micro;
        queuedScene = sceneName;
        if (loadState != GameManagerLoadState.NONE)
            return;
        if(currentLoadedScene != "")
        {
            // When a scene is loaded, it is unloaded first, and UnloadComplete chains the load of
            // the queued scene.
            loadState = GameManagerLoadState.UNLOADING;
            SceneManager.UnloadSceneAsync(currentLoadedScene).completed += UnloadComplete;
        }
        else
        {
            StartQueuedSceneLoad();
        }
    }

    private void StartQueuedSceneLoad()
    {
        isMiniGamePaused = false;
        loadState = GameManagerLoadState.LOADING;
        // The scene name becomes current before its load finishes, so a later request unloads the
        // right scene.
        currentLoadedScene = queuedScene;
        queuedScene = "";
        SceneManager.LoadSceneAsync(currentLoadedScene, LoadSceneMode.Additive).completed += LoadComplete;
    }

    private void UnloadComplete(AsyncOperation operation)
    {
        currentLoadedScene = "";
        // LoadScene set the queue before unloading, so the requested scene normally loads next.
        if (queuedScene != "")
            StartQueuedSceneLoad();
    }

    private void LoadComplete(AsyncOperation operation)
    {
        loadState = GameManagerLoadState.NONE;
        // Each loaded scene waits 2 unscaled seconds paused before Update resumes it, and twist
        // eligibility is reset.
        minigameStartCountdown = 2;
        isTwisted = false;
        PauseMiniGame();
        // A request made while this scene was loading loads now.
        if (queuedScene != "")
            LoadScene(queuedScene, isMicroGame);
    }

    /*MUSIC*/

    public void PlayMusic(AudioClip clip)
    {
        // Example with three players: if index 0 is playing, it fades at rate 2 (full volume to
        // silence in 0.5 s), the index becomes 1 and the new clip starts there at full volume and
        // pitch; from index 2 the index wraps to 0.
        MusicPlayer fadingPlayer = musicPlayers[musicPlayerIndex];

        if (fadingPlayer.IsPlaying())
            fadingPlayer.Stop(2f);


        musicPlayerIndex++;
        musicPlayerIndex %= musicPlayers.Count;
        musicPlayers[musicPlayerIndex].Play(clip, 1, 1);
    }

    public void PauseMusic()
    {
        // Pause, resume, stop and the setters act only on the player that PlayMusic started last,
        // not on one that is still fading out.
        musicPlayers[musicPlayerIndex].Pause();
    }

    public void ResumeMusic()
    {
        musicPlayers[musicPlayerIndex].Resume();
    }

    public void StopMusic(float fadeOutRate=0.5f)
    {
        // The default rate of 0.5 fades full volume out over 2 seconds; a rate of 0 stops at once.
        musicPlayers[musicPlayerIndex].Stop(fadeOutRate);
    }

    public void SetMusicPitch(float pitch, float slideRate = 0)
    {
        musicPlayers[musicPlayerIndex].SetPitch(pitch, slideRate);
    }

    public void SetMusicVolume(float volume, float slideRate = 0)
    {
        musicPlayers[musicPlayerIndex].SetVolume(volume, slideRate);
    }

    public float GetNormalizedMusicProgress()
    {
        return musicPlayers[musicPlayerIndex].GetNormalizedTime();
    }

    public bool isMusicPlaying()
    {
        return musicPlayers[musicPlayerIndex].IsPlaying();
    }

    public void UpdateMusic()
    {
        // Called every frame from Update; fades and pitch slides advance only through this call.
        foreach (MusicPlayer player in musicPlayers)
            player.Update();
    }

    /*GAME LOGIC LOOP*/

    private void Update()
    {
        if(minigameStartCountdown > 0)
        {
            // Counts unscaled time, so a zero timeScale cannot hold back the start delay; the
            // scene resumes once, when the count crosses zero.
            minigameStartCountdown -= Time.unscaledDeltaTime;
            if(minigameStartCountdown <= 0)
            {
                ResumeMiniGame();
            }
        }
        UpdateMusic();
        UpdateDebugText();
        UpdateInterventionTimer();
        happiness += Time.deltaTime * 26/60;
    }

    public void UpdateInterventionTimer()
    {
        // Counts down only when no load is in flight, a session is active, the start delay is over
        // and a regular minigame is loaded.
        if(loadState == GameManagerLoadState.NONE && isGaming && minigameStartCountdown <= 0 && !isMicroGame)
        {
            interventionCountdown -= Time.deltaTime;
            if(interventionCountdown <= 0)
            {
                PauseMiniGame();
                float chance = Random.Range(0f,100f);
                soundSrcIntervention.Play();
                // A roll above 25 (about three times in four), or a twist already done in this
                // scene, picks a micro game; otherwise the interruption is a twist, and it is
                // marked so the next one in this scene is a micro game.
                if (chance > 25f || isTwisted)
                {
                    doAfterAnim = "micro";
                    microUi.Play();
                }
                else
                {
                    doAfterAnim = "twist";
                    isTwisted = true;
                    twistUi.Play();
                }

                // Float Random.Range includes both ends, so the next interruption comes 10 to 16
                // counted seconds later.
                interventionCountdown = Random.Range(10f, 16f);
            }            
        }
    }

    public void StartGameSession()
    {
        // A session resets happiness and the timer before loading its first random minigame.
        happiness = 10f;
        interventionCountdown = Random.Range(10f, 16f);
        isGaming = true;
        LoadScene(GetRandomMiniGame());
    }

    public void OnGameSuccess()
    {
        // A success leaves happiness unchanged; it pauses listeners and goes straight to another
        // random minigame.
        isMiniGamePaused = true;
        evtPause.Invoke();
        Debug.Log("HAHAHA");
        LoadScene(GetRandomMiniGame());
    }

    public void PauseMiniGame()
    {
        isMiniGamePaused = true;
        evtPause.Invoke();
    }

    public void ResumeMiniGame()
    {
        isMiniGamePaused = false;
        evtResume.Invoke();
    }

    public void OnGameFail()
	{
        PauseMiniGame();
        Debug.Log("AWWWWW");
        // Example: happiness 2.5 becomes -0.5, so the session ends and the title screen loads;
        // from 7 it becomes 4 and another minigame loads.
        happiness -= 3;
        if(happiness <= 0)
            {
                // Clearing isGaming also stops the intervention timer.
                isGaming = false;
            LoadScene("Scenes/Title Screen");
            }
        else
        {
            LoadScene(GetRandomMiniGame());
        }
    }

    public void OnGameGotHit(float amt)
	{
        happiness -= amt;
	}

    public static void SignalGameSuccess()
	{
		// Each Signal helper does nothing when no manager instance exists, for example in a
		// minigame scene opened without the manager.
		if(instance != null)
		{
            instance.OnGameSuccess();
		}
	}

    public static void SignalGameFailed()
    {
        if (instance != null)
        {
            instance.OnGameFail();
        }
    }

    public static void SignalDamage(float amnt = 1)
	{
		if(instance != null)
		{
            instance.OnGameGotHit(amnt);
		}
	}

    public static void PlayRandomMusic()
    {
        if(instance != null)
        {
            // randomMusicClips must not be empty; the chosen clip goes through the usual
            // crossfade.
            instance.PlayMusic(instance.randomMusicClips[Random.Range(0, instance.randomMusicClips.Count)]);
        }
    }

    public void UpdateDebugText()
	{
        debugText.SetText("HAPPINESS: " + happiness.ToString() + "\nTimeTilIntervention: " + interventionCountdown.ToString());
	}

    /*MUSIC PLAYER*/
    public List<AudioSource> musicAudioSources = new List<AudioSource>();

    public List<MusicPlayer> musicPlayers = new List<MusicPlayer>();

    public UnityEvent eventMusicStart;

    public UnityEvent eventMusicStop;

    public AudioClip queuedMusicClip;

    public int musicPlayerIndex;

    public GameObject musicSourcePrefab;

    /// <summary>
    /// Wraps one AudioSource with target volume and pitch that Update approaches at a per-second
    /// step in unscaled time, so fades and slides are unaffected by timeScale.
    /// </summary>
    public class MusicPlayer
    {
        private AudioSource src;
        private bool shouldStop = false;
        private float targetPitch = 1f;
        /// <summary>
        /// Pitch change per unscaled second while sliding toward targetPitch.
        /// </summary>
        private float pitchStep = 1f;
        private float targetVolume = 1f;
        private float volumeStep = 1f;

        public MusicPlayer(AudioSource src)
        {
            this.src = src;
        }

        public bool IsPlaying()
        {
            return src.isPlaying;
        }

        public void Play(AudioClip clip, float pitch=1, float volume=1)
        {
            // Restarts the source with the new clip, cancels any pending stop and sets both
            // targets, so a fade in progress is dropped.
            src.Stop();
            shouldStop = false;
            src.clip = clip;
            src.pitch = targetPitch = pitch;
            src.volume = targetVolume = volume;
            src.Play();
        }

        public void Pause()
        {
            src.Pause();
        }

        public void Resume()
        {
            src.UnPause();
        }

        public void Stop(float fadeOutRate=0)
        {
            shouldStop = true;
            if(fadeOutRate == 0)
            {
                src.Stop();
            }
            else
            {
                // A fade only lowers the volume target; Update stops the source once the volume
                // reaches 0.
                targetVolume = 0;
                volumeStep = fadeOutRate;
            }
        }

        public void Update()
        {
            // Only a playing source is adjusted, so a paused source holds its volume, and its fade
            // continues after UnPause.
            if(src.isPlaying)
            {
                src.volume = Mathf.MoveTowards(src.volume, targetVolume, volumeStep * Time.unscaledDeltaTime);
                src.pitch = Mathf.MoveTowards(src.pitch, targetPitch, pitchStep * Time.unscaledDeltaTime);
                if(shouldStop && src.volume == 0)
                {
                    Stop();
                }
            }
        }

        public void SetPitch(float pitch, float slideRate = 0)
        {
            // A slide rate of 0 applies the pitch at once; otherwise the pitch moves at slideRate
            // per unscaled second.
            if(slideRate == 0)
            {
                src.pitch = pitch;
                targetPitch = pitch;
            }
            else
            {
                targetPitch = pitch;
                pitchStep = slideRate;
            }
        }
        public void SetVolume(float volume, float slideRate = 0)
        {
            if(slideRate == 0)
            {
                src.volume = volume;
                targetVolume = volume;
            }
            else
            {
                targetVolume = volume;
                volumeStep = slideRate;
            }
        }

        public float GetNormalizedTime()
        {
            if (src.clip == null)
                return 0;
            // Fraction of the clip played: 30 s into a 120 s clip gives 0.25.
            return src.time / src.clip.length;
        }
    }

}
