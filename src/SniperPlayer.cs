/*
 * Runs a shooting minigame in which this object is a crosshair with a circle collider. Start
 * places numberTargetToHit targets at distinct random spawn points. Each unpaused frame moves the
 * crosshair, keeps the sprite mask on it and counts the time limit down; on joystick button 0 it
 * also shoots and flashes the background. Hitting the last target wins, while hitting the lamb or
 * running out of time loses. Either outcome sets gameOver, fades the black mask out and the result
 * text in, and only then reports to GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SniperPlayer : MiniGameBehaviour
{
    [SerializeField]
    private int numberTargetToHit = 4;
    [SerializeField]
    private float timeLimit = 10.0f;
    [SerializeField]
    private Transform spriteMaskTransform;
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private SniperKittens target;
    [SerializeField]
    private Transform[] targetSpawnTransforms;
    [SerializeField]
    private SpriteRenderer blackMaskSpriteRenderer;
    [SerializeField]
    private SpriteRenderer crossAirSpriteRenderer;
    [SerializeField]
    private TextMeshProUGUI winText;
    [SerializeField]
    private TextMeshProUGUI looseText;
    [SerializeField]
    private GameObject Lamb;
    [SerializeField]
    private TextMeshProUGUI timeText;
    [SerializeField]
    private SpriteRenderer background;
    [SerializeField]
    private AnimationCurve backgroundFlashCurve;
    /// <summary>
    /// Spawn points chosen in Start, one per target.
    /// </summary>
    private Transform[] activeTargetPositions;

    private CircleCollider2D circleCollider;

    private List<SniperKittens> targetGameObjects;

    private TextMeshProUGUI displayedText;
    private float curveValueRatio = 0;
    private float backgroundBaseAlpha;

    /// <summary>
    /// Set by Win and Loose. OnGameUpdate returns early once it is true, so movement, shots and the
    /// timer stop and neither method can run again.
    /// </summary>
    private bool gameOver = false;
    private bool hasWon = false;

    private void Awake()
    {
        circleCollider = GetComponent<CircleCollider2D>();
    }

    void Start()
    {
        targetGameObjects = new List<SniperKittens>();

        // Picking from a shrinking index list keeps spawn points distinct. numberTargetToHit must
        // not exceed targetSpawnTransforms.Length, or the list runs empty and indexing it throws.
        activeTargetPositions = new Transform[numberTargetToHit];

        List<int> targetSpawnIndex = new List<int>();

        for (int i = 0; i < targetSpawnTransforms.Length; i++)
        {
            targetSpawnIndex.Add(i);
        }

        int rand_index = 0;
        for (int i = 0; i < numberTargetToHit; i++)
        {
            rand_index = Random.Range(0, targetSpawnIndex.Count);
            activeTargetPositions[i] = targetSpawnTransforms[targetSpawnIndex[rand_index]];
            targetSpawnIndex.RemoveAt(rand_index);
            // Each target is instantiated as a child of its chosen spawn point.
            targetGameObjects.Add(Instantiate(target, activeTargetPositions[i]));
        }

        // Kept so OnShoot can restore the background after each flash.
        backgroundBaseAlpha = background.color.a;
    }

    public override void OnGameUpdate()
    {
        if (gameOver)
            return;

        Move();
        if (Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            Shoot();
            StartCoroutine("OnShoot");
        }

        spriteMaskTransform.position = transform.position;

        timeLimit -= Time.deltaTime;
        // The display rounds up, so 0.2 s left shows 1.
        timeText.SetText(Mathf.CeilToInt(timeLimit).ToString());
        if (timeLimit <= 0.0f)
            Loose();
    }

    private void Move()
    {
        Vector2 movementInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        // Normalizing keeps diagonal speed equal to straight speed, and a zero input stays zero.
        movementInput.Normalize();

        transform.position += new Vector3(movementInput.x, movementInput.y) * moveSpeed * Time.deltaTime;
    }

    private void Shoot()
    {
        for(int i = 0; i < targetGameObjects.Count; i++)
        {
            // The return below means one shot removes at most one target. A fresh target instance
            // under the same parent becomes a corpse via the hit target's index before the
            // original is destroyed and dropped from the list.
            if(circleCollider.IsTouching(targetGameObjects[i].GetComponent<BoxCollider2D>()))
            {
                Instantiate(target, targetGameObjects[i].transform.parent).SpawnCorpse(targetGameObjects[i].index);
                Destroy(targetGameObjects[i].gameObject);
                targetGameObjects.RemoveAt(i);
                if (targetGameObjects.Count <= 0)
                    Win();
                return;
            }
        }

        // The lamb is checked only when no target was hit, so a shot touching both counts as a
        // target hit.
        if (circleCollider.IsTouching(Lamb.GetComponent<BoxCollider2D>()))
            Loose();
    }

    private void Win()
    {
        hasWon = true;
        gameOver = true;
        displayedText = winText;
        StartCoroutine("BlackMaskFade");
        StartCoroutine("TitleShow");
    }

    private void Loose()
    {
        hasWon = false;
        gameOver = true;
        displayedText = looseText;
        StartCoroutine("BlackMaskFade");
        StartCoroutine("TitleShow");
    }

    IEnumerator BlackMaskFade()
    {
        while(blackMaskSpriteRenderer.color.a > 0.0f)
        {
            // Alpha drops by deltaTime each frame, so an opaque mask clears in about one second.
            // The crosshair and timer text fade twice as fast.
            blackMaskSpriteRenderer.color -= new Color(0, 0, 0, Time.deltaTime);
            crossAirSpriteRenderer.color -= new Color(0, 0, 0, Time.deltaTime * 2);
            timeText.color -= new Color(0, 0, 0, Time.deltaTime * 2);
            yield return null;
        }
    }

    IEnumerator TitleShow()
    {
        yield return new WaitForSeconds(0.3f);
        // After 0.3 s, text alpha rises by one per second. GameManager is signalled only once it
        // reaches 1, so the result is readable first.
        while(displayedText.color.a < 1.0f)
        {
            displayedText.color += new Color(0, 0, 0, Time.deltaTime);
            yield return null;
        }
        if (hasWon)
            GameManager.SignalGameSuccess();
        else
            GameManager.SignalGameFailed();
    }

    IEnumerator OnShoot()
    {
        while (curveValueRatio < 1.0f)
        {
            // The ratio rises by 5 per second, so a flash lasts about 0.2 s. The curve value is
            // subtracted from the saved alpha, and that alpha is restored at the end.
            curveValueRatio += Time.deltaTime * 5;
            background.color = new Color(1f, 1f, 1f, backgroundBaseAlpha - backgroundFlashCurve.Evaluate(curveValueRatio));
            yield return null;
        }
        curveValueRatio = 0;
        background.color = new Color(1f, 1f, 1f, backgroundBaseAlpha);
    }
}
