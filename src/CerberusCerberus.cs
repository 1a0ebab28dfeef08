/*
 * Runs the enemy side of the Cerberus minigame. On a cooldown scaled by the shared gameplay speed,
 * it spawns a fire on a random spawn rail, or, once the big-fire modifier is on and a random
 * countdown has run out, a big fire on the middle rail. Every spawned fire is scrolled left on
 * each update and destroyed once it is off-screen. The Cerberus itself bobs up and down along an
 * animation curve. Spawn points and speed come from the shared CerberusModifiers, so a rail
 * removed by a twist stops receiving fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class CerberusCerberus : MiniGameBehaviour
{
    [SerializeField] private CerberusModifiers modManager;
    [SerializeField] private GameObject cerberusFire;
    [SerializeField] private GameObject cerberusBigFire;
    [SerializeField] private float attackCooldown = 1f;
    [SerializeField] private float attackMoveSpeed = 1f;
    [SerializeField] private float floatAnimSpeed;
    [SerializeField] private float floatingRange;
    [SerializeField] private int bigFireCountdownMin = 5;
    [SerializeField] private int bigFireCountdownMax = 10;
    /// <summary>
    /// Fires still on screen; the update loop adds each new spawn and removes fires once they pass
    /// x -20.
    /// </summary>
    [SerializeField] private List<GameObject> activeFires;

    private List<Transform> firesSpawnPositions;
    /// <summary>
    /// Attacks left before a big fire; it only counts down while shouldBigFireSpawn is set, because
    /// the &amp;&amp; short-circuits before the decrement.
    /// </summary>
    private int bigFireCountdown = 5;
    private float attackCounter;
    private float curveTime;
    [SerializeField] private AnimationCurve floatingCurve;

    public float AttackMoveSpeed{ get { return attackMoveSpeed; } }

    public AudioClip musicclip;

    private void Start()
    {
        if(GameManager.instance != null)
        {
            GameManager.instance.PlayMusic(musicclip);
        }
        // This is the same list object as the modifier manager's, so spawn points removed by the
        // two-rows twist vanish here too.
        firesSpawnPositions = modManager.firesSpawnPositions;
        SetBigFireCountdown();
    }

    public override void OnGameUpdate()
    {
        // The counter advances faster as gameplay speed rises: with attackCooldown 1 and
        // gameplaySpeed 2, an attack comes about every 0.5 s. Resetting to 0 drops any overshoot.
        if ((attackCounter += Time.deltaTime * modManager.gameplaySpeed) > attackCooldown)
        {
            attackCounter = 0;
            // The post-decrement tests the old value: with a countdown of 5, the checks see 5, 4,
            // 3, 2, 1, 0 and spawn normal fires, and the seventh attack sees -1 and spawns the big
            // fire.
            if (modManager.shouldBigFireSpawn && bigFireCountdown-- < 0)
            {
                //instantiate big fire
                int middle = firesSpawnPositions.Count / 2;
                // The big fire is placed at the middle spawn point but parented to the first one.
                // With three points the middle index is 1; after two-rows leaves two, index 1 is
                // the last one.
                activeFires.Add(Instantiate(cerberusBigFire, firesSpawnPositions[middle].position, Quaternion.identity, firesSpawnPositions[0]));
                SetBigFireCountdown();
            }
            else
            {
                //instantiate cerberus fire
                int randomRail = Random.Range(0, firesSpawnPositions.Count);
                // Integer Random.Range excludes the upper bound, so any remaining spawn point can
                // be picked; each fire is created as a child of that point.
                activeFires.Add(Instantiate(cerberusFire, firesSpawnPositions[randomRail]));
            }
        }

        // The loop walks backwards so that RemoveAt does not shift an unvisited fire into the
        // current index.
        for (int i = activeFires.Count - 1; i >= 0; i--)
        {
            activeFires[i].transform.position -= new Vector3(Time.deltaTime * attackMoveSpeed * modManager.gameplaySpeed, 0, 0);
            if (activeFires[i].transform.position.x < -20)
            {
                Destroy(activeFires[i]);
                activeFires.RemoveAt(i);
            }
        }
        AnimateFloating();
    }

    private void SetBigFireCountdown()
    {
        // The integer max is exclusive, so the defaults give a countdown of 5 to 9.
        bigFireCountdown = Random.Range(bigFireCountdownMin, bigFireCountdownMax);
    }

    private void AnimateFloating()
    {
        curveTime += Time.deltaTime * floatAnimSpeed * modManager.gameplaySpeed;

        // Height is taken from the first spawn point rather than from the current position, so the
        // bob cannot drift over time.
        transform.position = new Vector3(transform.position.x, firesSpawnPositions[0].position.y + floatingCurve.Evaluate(curveTime) * floatingRange, transform.position.z);
        // The reset comes after the evaluation, so one frame may read the curve slightly past 1
        // before wrapping to 0.
        if(curveTime > 1)
        {
            curveTime = 0;
        }
    }
}
