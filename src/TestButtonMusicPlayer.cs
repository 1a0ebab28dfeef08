/*
 * Parameterless public methods, each forwarding one call to the GameManager singleton's music
 * controls: play one of three assigned clips, pause, resume, change pitch with fixed arguments, or
 * stop with a fixed argument.
 */
using UnityEngine;

public class TestButtonMusicPlayer : MonoBehaviour
{
    public AudioClip clip1;
    public AudioClip clip2;
    public AudioClip clip3;

    public void Play1()
    {
        GameManager.instance.PlayMusic(clip1);
    }

    public void Play2()
    {
        GameManager.instance.PlayMusic(clip2);
    }

    public void Play3()
    {
        GameManager.instance.PlayMusic(clip3);
    }

    public void Pause()
    {
        GameManager.instance.PauseMusic();
    }

    public void Resume()
    {
        GameManager.instance.ResumeMusic();
    }

    public void PitchTest()
    {
        GameManager.instance.SetMusicPitch(0.5f, 0.5f);
    }

    public void Stop()
    {
        GameManager.instance.StopMusic(0.5f);
    }

}
