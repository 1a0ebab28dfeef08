/*
 * Runs a juggling rhythm game in which each of four balls is bound to one arrow key and face
 * button, and the player must press the one for nextBall. A correct press advances
 * currentBallIndex cyclically through ballsOrder, sets nextBall to the ball there, turns this
 * object about z and raises speed by 30. A wrong press logs and drops speed to 5. Start builds
 * ballsOrder from the twist flags, and Update redraws the four button sprites each frame to
 * highlight the expected one.
 */
using System.Collections.Generic;
using UnityEngine;

public class JugglingGameManager : MonoBehaviour
{
    private float speed = 100f;

    private float speedadd =30f;
    
    private List<int> ballsOrder;
    
        /// <summary>
        /// -1 turns clockwise on each correct press, and twist1 sets 1 to reverse the direction.
        /// </summary>
        private int rotate_order = -1;

        public bool twist1;
        public bool twist2;
    private int fireball;
    private int nextBall;

    private int currentBallIndex;
    public List<GameObject> balls_list = new List<GameObject>();

    public TMPro.TextMeshProUGUI order;

    public Texture2D fire;

    [SerializeField] public Sprite[] buttonA;
    [SerializeField] public SpriteRenderer buttonARenderer;

    
    [SerializeField] public Sprite[] buttonB;
    [SerializeField] public SpriteRenderer buttonBRenderer;

        [SerializeField] public Sprite[] buttonX;

    [SerializeField] public SpriteRenderer buttonXRenderer;

    [SerializeField] public Sprite[] buttonY;
    [SerializeField] public SpriteRenderer buttonYRenderer;
    
        public int buttonANumber;
        public int buttonBNumber;
        public int buttonXNumber;
        public int buttonYNumber;

    // Start is called before the first frame update
    void Start()
    {
        ballsOrder = new List<int>(4);

        // twist1 is checked first, so if both flags are set only twist1 applies.
        if (twist1 == true)
        {
            ballsOrder.Add(0);
            ballsOrder.Add(3);
            ballsOrder.Add(2);
            ballsOrder.Add(1);
            rotate_order = 1;
            order.text = "Left";

        } else if (twist2 == true)
        {
            // add a balls
            fireball = Random.Range(0, 4);
            // Integer Random.Range excludes the top value, so fireball is 0 to 3. That ball gets a
            // fire sprite and is left out of the order.
            Sprite fireballSprite = Sprite.Create(fire, balls_list[fireball].GetComponent<SpriteRenderer>().sprite.rect, new Vector2(0.5f, 0.5f));
            balls_list[fireball].GetComponent<SpriteRenderer>().sprite = fireballSprite;

            for (int i = 0; i < 4; i++)
            {
                if (i != fireball)
                {
                    ballsOrder.Add(i);
                }
            }

            // nextBall starts at 0, so it must move to 1 when ball 0 is excluded. This keeps
            // nextBall equal to ballsOrder[currentBallIndex].
            if (fireball == 0)
            {
                nextBall++;
            }
            order.text = "Rigth";

        } else
        {
            for (int i = 0; i < 4; i++)
            {
                ballsOrder.Add(i);
            }
            order.text = "Rigth";
        } 

        // Update overwrites this sprite on the first frame.
        buttonANumber = buttonA.Length -1;
        buttonARenderer.sprite = buttonA[buttonANumber];
     
    }

    // Update is called once per frame
    void Update()
    {

        // Verifier input

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Joystick1Button3) || Input.GetKeyDown(KeyCode.Joystick2Button3))
        {
            // Up or button 3 is ball 0, Right or button 1 is ball 1, Down or button 0 is ball 2,
            // and Left or button 2 is ball 3. The else-if chain handles one key per frame, in that
            // order.
            if (nextBall == 0)
            {
                // Wraps to the start of the order. With ballsOrder 0, 3, 2, 1, the expected balls
                // run 0, 3, 2, 1, 0 and so on.
                if (currentBallIndex == ballsOrder.Count - 1)
                {
                    currentBallIndex = 0;
                }
                else
                {
                    currentBallIndex++;
                }
                nextBall = ballsOrder[currentBallIndex];
                Debug.Log("OK");
                // The turn scales with the press frame's deltaTime. At 60 frames per second and
                // speed 100 it is about 16.7 degrees, then about 21.7 at speed 130.
                this.transform.Rotate(0, 0, 10 * Time.deltaTime * speed * rotate_order);
                speed = speed + speedadd;
            }
            else
            {
                Debug.Log("Lose");
                // A miss keeps nextBall and currentBallIndex, so the same ball is still expected.
                // The next correct press then turns only about 0.8 degrees at 60 frames per
                // second.
                speed = 5f;
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow)|| Input.GetKeyDown(KeyCode.Joystick1Button1)|| Input.GetKeyDown(KeyCode.Joystick2Button1))
        {
            if (nextBall == 1)
            {
                if (currentBallIndex == ballsOrder.Count - 1)
                {
                    currentBallIndex = 0;
                }
                else
                {
                    currentBallIndex++;
                }
                nextBall = ballsOrder[currentBallIndex];
                Debug.Log("OK");
                this.transform.Rotate(0, 0, 10 * Time.deltaTime * speed * rotate_order);
                speed = speed + speedadd;
            }
            else
            {
                Debug.Log("Lose");
                speed = 5f;
            }
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow)|| Input.GetKeyDown(KeyCode.Joystick1Button0)|| Input.GetKeyDown(KeyCode.Joystick2Button0))
        {
            if (nextBall == 2)
            {
                if (currentBallIndex == ballsOrder.Count - 1)
                {
                    currentBallIndex = 0;
                }
                else
                {
                    currentBallIndex++;
                }
                nextBall = ballsOrder[currentBallIndex];
                Debug.Log("OK");
                this.transform.Rotate(0, 0, 10 * Time.deltaTime * speed * rotate_order);
                speed = speed + speedadd;
            }
            else
            {
                Debug.Log("Lose");
                speed = 5f;
            }
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Joystick1Button2) || Input.GetKeyDown(KeyCode.Joystick2Button2))
        {
            if (nextBall == 3)
            {
                if (currentBallIndex == ballsOrder.Count - 1)
                {
                    currentBallIndex = 0;
                }
                else
                {
                    currentBallIndex++;
                }
                nextBall = ballsOrder[currentBallIndex];
                Debug.Log("OK");
                this.transform.Rotate(0, 0, 10 * Time.deltaTime * speed * rotate_order);
                speed = speed + speedadd;
            }
            else
            {
                Debug.Log("Lose");
                speed = 5f;
            }
        }
        
        // here focued in y 
        if (nextBall == 0)
        {
            // Sprite 0 of each button marks it as the expected one and sprite 1 is used otherwise,
            // so each array needs at least two sprites.
            buttonYNumber = 0;
            buttonYRenderer.sprite = buttonY[this.buttonYNumber];
        }
        else
        {
            buttonYNumber = 1;
            buttonYRenderer.sprite = buttonY[this.buttonYNumber];
        }
        
        // here focued in Y ok 

        // here focued in B
        if (nextBall == 1)
        {
            buttonBNumber = 0;
            buttonBRenderer.sprite = buttonB[this.buttonBNumber];
        }
        else
        {
            buttonBNumber = 1;
            buttonBRenderer.sprite = buttonB[this.buttonBNumber];
        }
        
        // here focued in A
        if (nextBall == 2)
        {
            buttonANumber = 0;
            buttonARenderer.sprite = buttonA[this.buttonANumber];
        }
        else
        {
            buttonANumber = 1;
            buttonARenderer.sprite = buttonA[this.buttonANumber];
        }
        
        // here focued in X
        if (nextBall == 3)
        {
            buttonXNumber = 0;
            buttonXRenderer.sprite = buttonX[this.buttonXNumber];
        }
        else
        {
            buttonXNumber = 1;
            buttonXRenderer.sprite = buttonX[this.buttonXNumber];
        }


    }
}
