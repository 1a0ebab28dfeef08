/*
 * Runs a guillotine round in three phases driven from OnGameUpdate. While raising, stick spins
 * push the body up as in SpinInput, and maxY acts as a floor so height never falls back. Reaching
 * endY shows a top sprite and sets guillotine_is_up. At the top, the UI hint switches to button
 * frames and button 0 starts the drop. The body is then pushed down each frame, the skull gets its
 * dead sprite and falls, and once the body is pinned one unit above the start, a frame count
 * signals success.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpinInput_Guillotine : MiniGameBehaviour
{
    // To know what angle
    private float lastMagnitude;
    private float lastAngle;
    private bool isSpinning;
    private float endY = 1.75f;
    private bool guillotine_is_up;
    //the x y we will stay at
    private float maxY;

    private bool guillotine_start;
    private float startY;


    public Sprite guillotineFall_no_rope;
    public GameObject guillotine;

    //Animation guillotine
    public List<Sprite> guillotine_sprites = new List<Sprite>();
    public GameObject guillotine_sprite;
    private int sprite_State; //0 = liot 1 = kuchi

    // back to 0 when u spin 500 times
    private int change_sprite_val;
    // skull 
    public GameObject skull;
    private int end_game;
    public Sprite dead_Skull;

    public GameObject UI;
    // Start is called before the first frame update
    void Start()
    {
        maxY = transform.position.y;
        // startY is one unit below the start. The drop thresholds startY + 5 and startY + 2 are
        // four units and one unit above the start, so a start at y -2 gives -3, 2 and -1.
        startY = maxY - 1;
    }

    // Update is called once per frame
    public override void OnGameUpdate()
    {
        // start game
        if (guillotine_start == true)
        {
            // This is reassigned on every frame of the drop, along with the SpriteSwitcher flag
            // that deactivates the hint object on its next Update.
            guillotine.GetComponent<Transform>().localPosition = new Vector3(0f, -1.55f, -0.26f);
            gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, -50f));
            UI.GetComponent<SpriteSwitcher>().endGame = true;

            if (transform.position.y <= startY + 5)
            {
                //sacage
                skull.GetComponent<SpriteRenderer>().sprite = dead_Skull;
                // Turning off isKinematic lets physics move the skull.
                skull.GetComponent<Rigidbody2D>().isKinematic = false;
                // no rope
                guillotine.GetComponent<SpriteRenderer>().sprite = guillotineFall_no_rope;
            }
            if (transform.position.y <= startY + 2)
            {
                // end_game counts frames pinned at startY + 2, so success is signalled on the
                // 500th such frame and on each one after.
                end_game++;
                transform.position = new Vector3(transform.position.x, startY + 2, transform.position.z);
                //end suite
                if (end_game >= 500)
                {
                    Debug.Log("You win lol");
                    GameManager.SignalGameSuccess();
                }
            }

            // initial and border moving thing
        }
        else if (guillotine_is_up == false)
        {
            // This floor check runs before input. maxY is only ever set to the current y after
            // this check, so the floor rises with the body and never drops.
            if (transform.position.y < maxY)
            {
                Rigidbody2D rb = GetComponent<Rigidbody2D>();
                Vector2 relativeVelocity = rb.GetRelativeVector(rb.velocity);
                Vector2 force = -relativeVelocity;
                rb.AddForce(force, ForceMode2D.Impulse);
                transform.position = new Vector3(transform.position.x, maxY, transform.position.z);
            }

            // Verified the magnitude and force angle

            float horizontalInput = Input.GetAxisRaw("Horizontal");
            float verticalInput = Input.GetAxisRaw("Vertical");
            Vector2 joystickVector = new Vector2(horizontalInput, verticalInput);
            float magnitude = joystickVector.magnitude;

            float TAU = 2.0f * Mathf.PI;
            float angle = (Mathf.Atan2(joystickVector.y, joystickVector.x) % TAU + TAU) % TAU;
            float degreesAngle = angle * Mathf.Rad2Deg;
            // C# % keeps the sign of the dividend, so 360 is added before the second % to keep
            // negative differences above -180.
            float angularVelocity = ((degreesAngle - lastAngle + 180f) % 360f + 360f) % 360f - 180f;

            //Si detecter 
            if (magnitude > 0.5f)
            {
                // Si il tourne 
                if (isSpinning)
                {
                    if (angularVelocity < 0)
                    {
                        angularVelocity = angularVelocity * -1;
                    }
                    // The force is the absolute angle step divided by 2.5, so a 20 degree step
                    // pushes up with 8.
                    gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(0, angularVelocity / 2.5f));
                    maxY = transform.position.y;

                    // This counts spinning frames, not turns. On the 501st frame it flips
                    // sprite_State and shows sprite 0 or 1, and the top adds sprites 2 and 3, so
                    // the list needs four sprites.
                    change_sprite_val++;
                    if (change_sprite_val > 500)
                    {
                        if (sprite_State == 1)
                        {
                            sprite_State = 0;
                            guillotine_sprite.GetComponent<SpriteRenderer>().sprite = guillotine_sprites[0];
                        }
                        else if (sprite_State == 0)
                        {
                            sprite_State = 1;
                            guillotine_sprite.GetComponent<SpriteRenderer>().sprite = guillotine_sprites[1];
                        }

                        change_sprite_val = 0;
                    }

                }
                else
                {
                    isSpinning = true;
                }
            }
            else
            {
                isSpinning = false;
            }
            // si tombe  deborders c archie 
            if (transform.position.y <= startY)
            {
                Rigidbody2D rb = GetComponent<Rigidbody2D>();
                Vector2 relativeVelocity = rb.GetRelativeVector(rb.velocity);
                Vector2 force = -relativeVelocity;
                rb.AddForce(force, ForceMode2D.Impulse);
                transform.position = new Vector3(transform.position.x, startY, transform.position.z);
            }
            else if (transform.position.y >= endY)
            {
                Rigidbody2D rb = GetComponent<Rigidbody2D>();
                Vector2 relativeVelocity = rb.GetRelativeVector(rb.velocity);
                Vector2 force = -relativeVelocity;
                rb.AddForce(force, ForceMode2D.Impulse);
                transform.position = new Vector3(transform.position.x, endY, transform.position.z);

                // The top sprite follows the current alternation state: sprite 2 after state 1 and
                // sprite 3 after state 0.
                if (sprite_State == 1)
                {
                    guillotine_sprite.GetComponent<SpriteRenderer>().sprite = guillotine_sprites[2];
                }
                else if (sprite_State == 0)
                {
                    guillotine_sprite.GetComponent<SpriteRenderer>().sprite = guillotine_sprites[3];
                }

                guillotine_is_up = true;
            }

            lastMagnitude = magnitude;
            lastAngle = degreesAngle;
        }
        // quand va au top
        else if (guillotine_is_up == true)
        {
            // This runs on every frame while waiting: the hint cycles its button frames and the
            // body stays pinned at endY until the press.
            UI.GetComponent<SpriteSwitcher>().isJoystick = false;
            transform.position = new Vector3(transform.position.x, endY, transform.position.z);
            // si on presse A
            if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {
                guillotine_start = true;
                guillotine_is_up = false;
            }
        }
    }
}
