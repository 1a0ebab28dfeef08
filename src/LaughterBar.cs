/*
 * Shows GameManager's happiness as one of several sprites and switches scenes at its limits. Each
 * frame the value is rounded up to a sprite index, and the image is reassigned only when that
 * index changes. Above 26 the "WInScreen" scene loads, below 0 "LooseScreen" loads, and in both
 * cases the time scale is set to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LaughterBar : MonoBehaviour
{
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Image image;
    private int currentIndex;
    private int lastIndex;

    // Start is called before the first frame update
    void Start()
    {
        // Rounding up means happiness 12.3 picks sprites[13], so the array needs an entry for
        // every index the rounded value can reach.
        currentIndex = Mathf.CeilToInt(GameManager.instance.happiness);
        image.sprite = sprites[currentIndex];
        lastIndex = currentIndex;
    }

    // Update is called once per frame
    void Update()
    {
        currentIndex = Mathf.CeilToInt(GameManager.instance.happiness);
        if(lastIndex != currentIndex)
        {
            image.sprite = sprites[currentIndex];
            lastIndex = currentIndex;
        }

        if(GameManager.instance.happiness > 26.0f) 
        {
            SceneManager.LoadScene("WInScreen");
            Time.timeScale = 0;
        }
        else if(GameManager.instance.happiness < 0.0f)
        {
            SceneManager.LoadScene("LooseScreen");
            Time.timeScale = 0;
        }
    }
}
