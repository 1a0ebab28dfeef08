using UnityEngine;

/// <summary>
/// Change l'animation de l'agneau si son taux de rire a changé dans la ronde d'avant afin afficher un agneau plus content ou moins content
/// </summary>
public class LambAnimationManager : MonoBehaviour
{
    [SerializeField] private string[] states;
    [SerializeField] private Animator animator;
    private float lastHappiness;

    void Start()
    {
        animator.Play(states[CalculateLambAnimIndex()]);
        lastHappiness = GameManager.instance.happiness;
        
    }

    void Update()
    {
        // Play runs only on frames where happiness has changed since the last applied value.
        if (lastHappiness == GameManager.instance.happiness)
        {
            return;
        }
        animator.Play(states[CalculateLambAnimIndex()]);
        lastHappiness = GameManager.instance.happiness;
    }

    int CalculateLambAnimIndex() //Le taux de rire va de 0 à 27, d'où la base du calcul de l'animation à utiliser
    {
        // Happiness runs from 0 to 27 and is inverted, so higher happiness picks a lower index.
        // With 4 states and happiness 13.5, floor(0.5 * 4) = 2. Happiness 0 gives 4, which is
        // clamped to 3.
        int animIndex = Mathf.Clamp(Mathf.FloorToInt((1 - GameManager.instance.happiness/27) * states.Length), 0, states.Length - 1);
        Debug.Log("YUM YUM FAWFAF" + animIndex);
        return animIndex;
    }
}
