/*
 * Controls the Cerberus-minigame player. Vertical input steps between rails one rail at a time
 * with a lerp. A button press plays a jump arc on the sprite once big fires are enabled. Touching
 * obstacles slows the shared gameplay speed and reports damage. A random timer, set in Start and
 * counted in scaled time, reports the minigame as won when it runs out. Rails come from the shared
 * CerberusModifiers list, so a two-rows twist can remove the rail under the player, and Move
 * checks for that first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CerberusPlayer : MiniGameBehaviour
{
    [SerializeField] private CerberusModifiers modManager;
    [SerializeField] private float moveSpeed = 2f;
    [SerializeField] private string obstacleTag;
    [SerializeField] private string obstacleJumpableTag = "ObstacleJumpable";
    [SerializeField] private GameObject playerSprite;
    [SerializeField] private float jumpHeight = 2f;
    [SerializeField] private float jumpAnimSpeed = 1f;
    [SerializeField] private AnimationCurve jumpCurve;
    [SerializeField] private ParticleSystem runParticles;
    /// <summary>
    /// Needs two entries, min and max; the float Random.Range includes both ends.
    /// </summary>
    [SerializeField] private float[] timerMinAndMax;

    private List<Transform> railsPositions;

    /// <summary>
    /// Lerp progress from lastRail's height to currentRail's height; Mathf.Lerp clamps it at 1.
    /// </summary>
    private float moveRatio;
    private float curveTime;
    /// <summary>
    /// lastRail is the rail being left and currentRail the target; they are equal when the player
    /// is at rest.
    /// </summary>
    private int lastRail = 0;
    private int currentRail;
    private bool isMoving;
    private bool isJumping;
    private float timerCountdown;

    /// <summary>
    /// Direction of the last accepted step; it makes one stick push move only one rail.
    /// </summary>
    private float lastInputY;

    private void Start()
    {
        railsPositions = modManager.railsPositions;
        transform.position = railsPositions[currentRail].position;
        // Parenting to the rail makes the player follow that rail's transform.
        transform.SetParent(railsPositions[currentRail]);
        timerCountdown = Random.Range(timerMinAndMax[0], timerMinAndMax[1]);
    }

    public override void OnGameUpdate()
    {
        Move();
        // Counts plain scaled time, so a higher gameplay speed does not shorten the round.
        timerCountdown -= Time.deltaTime;
        if(timerCountdown < 0)
        {
            ChangeGame();
        }
    }

    private void ChangeGame()
    {
        GameManager.SignalGameSuccess();
    }

    private void Move()
    {
        // The two-rows twist drops the last rail; a player on it or moving to or from it goes to the
        // last rail left.
        if (currentRail >= railsPositions.Count || lastRail >= railsPositions.Count)
        {
            currentRail = lastRail = railsPositions.Count - 1;
            isMoving = true;
        }
        float yInput = Input.GetAxisRaw("Vertical");
        // Only a neutral stick resets the latch, so holding a direction steps once. A reversal is
        // accepted at once, because +1 passes the >= 0 test and -1 passes the <= 0 test.
        if(yInput == 0)
        {
            lastInputY = 0;
        }
        // Positive input moves to a lower rail index. Input is ignored while changing rails or
        // jumping.
        if(yInput > 0 && !isMoving && !isJumping && lastInputY <= 0)
        {
            if (currentRail > 0)
            {
                currentRail--;
                moveRatio = 0;
                isMoving = true;
            }
            // The latch is set even at the top rail, so a held input does not keep retrying.
            lastInputY = 1;
        }
        else if (yInput < 0 && !isMoving && !isJumping && lastInputY >= 0)
        {
            if (currentRail < railsPositions.Count - 1)
            {
                currentRail++;
                moveRatio = 0;
                isMoving = true;
            }
            lastInputY = -1;
        }

        // Jumping is possible only once big fires are on and only while not changing rails.
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !isJumping && !isMoving && modManager.shouldBigFireSpawn)
        {
            isJumping = true;
        }

        if(isMoving)
        {
            // Example: moveSpeed 2 at gameplay speed 1 reaches ratio 1 in 0.5 s. With rails 2
            // units apart, the 0.1 snap distance is reached at ratio 0.95, after about 0.475 s.
            moveRatio += Time.deltaTime * moveSpeed * modManager.gameplaySpeed;
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(railsPositions[lastRail].position.y, railsPositions[currentRail].position.y, moveRatio), transform.position.z);
            if(Mathf.Abs(transform.position.y - railsPositions[currentRail].position.y) < 0.1f)
            {
                // Snaps to the exact rail position and re-parents to it. Updating lastRail makes
                // the next move lerp from this rail.
                transform.position = railsPositions[currentRail].position;
                transform.SetParent(railsPositions[currentRail]);
                isMoving = false;
                moveRatio = 0;
                lastRail = currentRail;
            }
        }
        if(isJumping)
        {
            // Only the sprite is raised; the root stays on its rail. The curve is read before
            // curveTime advances.
            playerSprite.transform.position = new Vector3(playerSprite.transform.position.x, transform.position.y + jumpCurve.Evaluate(curveTime) * jumpHeight, playerSprite.transform.position.z);
            curveTime += Time.deltaTime * jumpAnimSpeed * modManager.gameplaySpeed;
            // After the curve's 0 to 1 span, the jump ends and the sprite returns to the root's
            // height.
            if (curveTime > 1)
            {
                curveTime = 0;
                isJumping = false;
                playerSprite.transform.position = new Vector3(playerSprite.transform.position.x, transform.position.y, playerSprite.transform.position.z);
            }
        }

        var runParticlesVel = runParticles.velocityOverLifetime;
        // Run particles speed up with the scroll, at five times the gameplay speed.
        runParticlesVel.speedModifier = 5 * modManager.gameplaySpeed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // obstacleTag hurts at any time; jumpable obstacles hurt only outside a jump, and a jump
        // covers the whole arc.
        if(collision.gameObject.CompareTag(obstacleTag) || (!isJumping && collision.gameObject.CompareTag(obstacleJumpableTag)))
        {
            GetHit();
        }
    }

    private void GetHit()
    {
        // The coroutine runs up to its first yield here, so its red-flash wait is computed from
        // the speed before the cut below.
        StartCoroutine("GetHurt");
        // Takes off a tenth, then clamps to the range 1 to 100: 3 becomes 2.7, while 1.05 becomes
        // 0.945 and is clamped to 1.
        modManager.gameplaySpeed -= modManager.gameplaySpeed / 10;
        modManager.gameplaySpeed = Mathf.Clamp(modManager.gameplaySpeed, 1, 100);
        GameManager.SignalDamage(1);
    }

    private IEnumerator GetHurt()
    {
        playerSprite.GetComponent<SpriteRenderer>().material.color = Color.red;
        // The flash shortens as speed rises, for example 0.25 s at speed 2; WaitForSeconds counts
        // scaled time.
        yield return new WaitForSeconds(0.5f / modManager.gameplaySpeed);
        playerSprite.GetComponent<SpriteRenderer>().material.color = Color.white;
    }
}
