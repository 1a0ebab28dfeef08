using UnityEngine;

/// <summary>
/// Il s'agit de la classe de base des comportements des différentes minigames dans notre jeu
/// </summary>
public abstract class MiniGameBehaviour : MonoBehaviour
{
    /// <summary>
    /// lorsque l'objet se lance on va appele les fonctions de resumer et de la pause sur les puplish
    /// </summary>
    private void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps disabled or destroyed mini-games
        // off the static events. The add and remove calls must stay paired.
        GameManager.evtPause.AddListener(OnGamePause);
        GameManager.evtResume.AddListener(OnGameResume);
        GameManager.evtTwist.AddListener(OnGameTwist);
    }
    /// <summary>
    /// lorsqu'on a fini le jeu on va supprimer les listeners
    /// </summary>
    private void OnDisable() {
        GameManager.evtResume.RemoveListener(OnGameResume);
        GameManager.evtPause.RemoveListener(OnGamePause);
        GameManager.evtTwist.RemoveListener(OnGameTwist);
    }
/// <summary>
/// Méthode pour mettre à jour le jeu chaque frame
/// </summary>
    private void Update() {
        // && binds before ||, so this reads "no manager, or neither pause flag set". A scene run
        // without a GameManager always updates.
        if (GameManager.instance == null || !GameManager.instance.isPaused && !GameManager.instance.isMiniGamePaused)
            OnGameUpdate();
    }
    /// <summary>
    /// lors de la mise à jour
    /// </summary>
    private void LateUpdate() {
        // The same pause rule as Update, applied to the late-frame hook.
        if (GameManager.instance == null || !GameManager.instance.isPaused && !GameManager.instance.isMiniGamePaused)
            OnGameLateUpdate();
    }
    /// <summary>
    /// Logique de la mise a jour du jeu
    /// </summary>
    public virtual void OnGameUpdate()
    {
        // Subclasses put per-frame logic in these overrides rather than in Update, so the pause
        // check above applies to them.
        return;
    }
    /// <summary>
    /// lors de la mise à jour
    /// </summary>

    public virtual void OnGameLateUpdate()
    {
        return;
    }
    /// <summary>
    /// mise en pause du jeu
    /// </summary>
    public virtual void OnGamePause()
    {

    }
    /// <summary>
    /// reprise du jeu
    /// </summary>
    public virtual void OnGameResume()
    {

    }
    /// <summary>
    /// Modifications du jeu par en ajouter un event ou changer une fonction
    /// </summary>
    public virtual void OnGameTwist()
    {

    }
}
