/*
 * Runs a button-mash round. Each Space press is counted and flips the shovel sprite, and
 * CheckAmount steps the grave sprite down once at half the required presses and again at the full
 * count, which wins. A countdown timer ends the round in a loss. Start shows the last sprite of
 * each array, so the round needs at least two shovel sprites and three grave sprites.
 */
using UnityEngine;

public class ButtonMash : MonoBehaviour
{

     [SerializeField] public Sprite[] shovels;
     [SerializeField] public SpriteRenderer shovelRenderer;
     [SerializeField] public Sprite[] graves;
     [SerializeField] public SpriteRenderer graveRenderer;
     public int graveNumber;
     public int shovelNumber;
     public int numberPressed;
     [SerializeField] public int amountOfPresses;
    [SerializeField] public float timer;



    // Start is called before the first frame update
    void Start()
    {
        shovelNumber = shovels.Length - 1;
        shovelRenderer.sprite = shovels[this.shovelNumber];
        graveNumber = graves.Length - 1;
        graveRenderer.sprite = graves[this.graveNumber];
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            numberPressed = numberPressed + 1;
            // Starting from the last index set in Start, the first press goes to 0, and later
            // presses alternate between 0 and 1.
            if (shovelNumber == 0)
            {
                shovelNumber = 1;
            }
            else
            {
                shovelNumber = 0;
            }

            shovelRenderer.sprite = shovels[this.shovelNumber];
        }
        CheckAmount();
        graveRenderer.sprite = graves[this.graveNumber];
        timer = timer - Time.deltaTime;

        if (timer <= 0)
        {
            LoseGame();
        }


    }

    public void CheckAmount()
    {
        // Uses the integer half. The extra increment moves the count past the match, so each step
        // fires only once. With amountOfPresses 10, the first step comes at 5 presses and the
        // count becomes 6, so four more presses reach 10.
        if (numberPressed == amountOfPresses / 2)
        {
            graveNumber = graveNumber - 1;
            numberPressed = numberPressed + 1;
            Debug.Log("change");
        }


        if (numberPressed == amountOfPresses)
        {
            graveNumber = graveNumber - 1;
            numberPressed = numberPressed + 1;
            WinGame();
        }
    }

    public void WinGame()
    {
        Debug.Log("Won");
        // The game is over: the timer stops with this component.
        Destroy(this);
    }

    public void LoseGame()
    {
        Debug.Log("Loser");
        Destroy(this);
    }
}
