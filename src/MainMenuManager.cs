/*
 * Title screen input: plays the menu music through the manager when both exist, starts a session
 * on Space or joystick button 0, and quits on Escape or joystick button 7.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public AudioClip music;

    private void Start()
    {
        if(GameManager.instance != null && music != null)
        {
            GameManager.instance.PlayMusic(music);
        }
    }
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Space))
        {
            StartGame();
            return;
        }

        if(Input.GetKeyDown(KeyCode.Joystick1Button7) || Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void StartGame()
    {
        GameManager.instance.StartGameSession();
    }
}
