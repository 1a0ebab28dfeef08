using TMPro;
using UnityEngine;

/// <summary>
/// Le manager est minimal dans cette démo mais il démmontre comment implemente un petit jeu
/// Le manager est tres minimal, il implémente juste une minuterie
/// </summary>
public class WaitManager : MiniGameBehaviour
{
    public float amountOfTimeToWait = 8.0f; // Minuterie par défaut

    float counter;

    public TextMeshPro textTimerOptional; //Minuterie afficher a l'ecran principal

    void Start()
    {
        // The countdown restarts from the inspector value each time Start runs.
        counter = amountOfTimeToWait;
        GameManager.PlayRandomMusic();
    }

    public override void OnGameUpdate()
    {
        counter -= Time.deltaTime;
        // The display is optional; without it the timer still runs.
        if (textTimerOptional != null)
            textTimerOptional.SetText(Mathf.CeilToInt(counter).ToString());

        // Reaching zero counts as success, and the counter only drops while the mini-game is
        // unpaused.
        if (counter <= 0.0f)
            GameManager.SignalGameSuccess();
    }
}
