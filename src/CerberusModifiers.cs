/*
 * Holds the state the Cerberus scripts share: the rail and spawn-point lists, the gameplay speed
 * they all multiply by, and the big-fire flag. It also applies the current modifier to that state.
 * Speed grows on each update. A twist draws a modifier different from the current one and applies
 * it. Applying only adds effects: switching to None restores no rails and clears no flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class CerberusModifiers : MiniGameBehaviour
{
    [SerializeField] private Modifiers modifier;
    /// <summary>
    /// The player and the Cerberus copy these list references in their Start, so removals made here
    /// reach them.
    /// </summary>
    [SerializeField] public List<Transform> railsPositions;
    [SerializeField] public List<Transform> firesSpawnPositions;
    [SerializeField] private Transform player;
    [SerializeField] private Transform middleRow;
    /// <summary>
    /// Gains gameplaySpeedIncrementor per scaled second: at 1/s, speed goes from 1 to 11 after ten
    /// seconds. Player hits take off 10%, with a floor of 1.
    /// </summary>
    [SerializeField] public float gameplaySpeed = 1;
    [SerializeField] public float gameplaySpeedIncrementor = 1;

    [HideInInspector] public bool shouldBigFireSpawn;

    private void Start()
    {
        // Applies the serialized starting modifier before play begins.
        UpdateModifiers();
    }

    public override void OnGameUpdate()
    {
        gameplaySpeed += Time.deltaTime * gameplaySpeedIncrementor;
    }

    public override void OnGameTwist()
    {
        int randomMod = Random.Range(0, 3);
        bool isSameModifier = false;

        // Redraws from 0 to 2 until the pick differs from the current modifier, so a twist always
        // changes it. For example, with BigFire current, drawing 2 retries and drawing 0 switches
        // to None.
        do
        {
            randomMod = Random.Range(0, 3);
            isSameModifier = false;
            switch (randomMod)
            {
                case 0:
                    if (modifier == Modifiers.None)
                        isSameModifier = true;
                    else
                        modifier = Modifiers.None;
                    break;
                case 1:
                    if (modifier == Modifiers.TwoRows)
                        isSameModifier = true;
                    else
                        modifier = Modifiers.TwoRows;
                    break;
                case 2:
                    if (modifier == Modifiers.BigFire)
                        isSameModifier = true;
                    else
                        modifier = Modifiers.BigFire;
                    break;
            }
        } while (isSameModifier);
        UpdateModifiers();
    }

    private void UpdateModifiers()
    {
        switch (modifier)
        {
            case Modifiers.TwoRows:
                // Two rows permanently drops the last rail and spawn point from the shared lists,
                // which the player and the Cerberus also read; picked again, it finds two rows left.
                player.parent = middleRow;
                if (railsPositions.Count > 2)
                {
                    railsPositions.RemoveAt(railsPositions.Count - 1);
                    firesSpawnPositions.RemoveAt(firesSpawnPositions.Count - 1);
                }
                break;
            case Modifiers.BigFire:
                // The flag stays set through later twists, and it also gates the player's jump.
                shouldBigFireSpawn = true;
                break;
        }
    }
}
