/*
 * Cycles its SpriteRenderer through sprites every interval seconds, or through buttonA every 0.3
 * seconds once isJoystick is cleared. It deactivates its GameObject once endGame is set.
 */
using UnityEngine;

public class SpriteSwitcher : MonoBehaviour 
{
    public Sprite[] sprites;
    public float interval;

    private SpriteRenderer spriteRenderer;
    private int index;
    private float timer;
    public bool isJoystick = true;

    public Sprite[] buttonA;
    public bool endGame;
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if(endGame == false)
        {
            timer += Time.deltaTime;
            if (timer >= interval)
        {
            timer = 0f;
            // index rises before the wrap check, so the first sprite shown is at index 1. One
            // index serves both arrays and wraps against whichever array is in use.
            index++;
            // Si joystick use ce sprite
            if (isJoystick == true)
            {
                if (index >= sprites.Length)
            {
                index = 0;
            }
            spriteRenderer.sprite = sprites[index];
            }
            else
            {
                interval = 0.3f;
                if (index >= buttonA.Length)
            {
                index = 0;
            }
            spriteRenderer.sprite = buttonA[index];
            }
            
        }
        }
        else 
        {
            gameObject.SetActive(false);
        }
        

    }
}
