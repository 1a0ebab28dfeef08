/*
 * Scrolls three background layers (grounds, metros and back pillars) left at the same rate as the
 * fires: the Cerberus attack speed times the shared gameplay speed, per scaled second. Each
 * element that passes xLimit is pushed right by a fixed distance, so the layer loops. OnGameUpdate
 * uses MoveAllElements, which moves all three layers in one loop driven by the grounds index.
 */
using UnityEngine;

public class CerberusParallax : MiniGameBehaviour
{
    [SerializeField] private CerberusModifiers modManager;
    [SerializeField] private CerberusCerberus cerberus;
    [SerializeField] private GameObject[] grounds;
    [SerializeField] private GameObject[] metros;
    [SerializeField] private GameObject[] pillarsBack;
    [SerializeField] private float xLimit;
    /// <summary>
    /// An element that crosses xLimit jumps right by this distance, so each layer repeats every
    /// 30.6 units.
    /// </summary>
    private float tpDistGround = 30.6f;
    private float tpDistMetro = 30.6f;

    public override void OnGameUpdate()
    {
        MoveAllElements();
    }

    /// <summary>
    /// Same movement as MoveAllElements but with one loop per layer. The pillar loop is bounded by
    /// metros.Length, so pillarsBack needs at least that many entries.
    /// </summary>
    private void MoveEachElements()
    {
        for (int i = 0; i < grounds.Length; i++)
        {
            // Per-frame step example: attack speed 1, gameplay speed 2 and a 0.016 s frame move
            // the element 0.032 units.
            grounds[i].transform.position -= new Vector3(cerberus.AttackMoveSpeed * modManager.gameplaySpeed * Time.deltaTime, 0, 0);
            if (grounds[i].transform.position.x < xLimit)
            {
                grounds[i].transform.position += new Vector3(tpDistGround, 0, 0);
            }
        }

        for (int i = 0; i < metros.Length; i++)
        {
            metros[i].transform.position -= new Vector3(cerberus.AttackMoveSpeed * modManager.gameplaySpeed * Time.deltaTime, 0, 0);
            if (metros[i].transform.position.x < xLimit)
            {
                metros[i].transform.position += new Vector3(tpDistMetro, 0, 0);
            }
        }
        
        for (int i = 0; i < metros.Length; i++)
        {
            pillarsBack[i].transform.position -= new Vector3(cerberus.AttackMoveSpeed * modManager.gameplaySpeed * Time.deltaTime, 0, 0);
            if (pillarsBack[i].transform.position.x < xLimit)
            {
                pillarsBack[i].transform.position += new Vector3(tpDistMetro, 0, 0);
            }
        }
    }

    /// <summary>
    /// metros and pillarsBack are indexed with the grounds index, so each needs at least
    /// grounds.Length entries; any extra entries are never moved.
    /// </summary>
    private void MoveAllElements()
    {
        for (int i = 0; i < grounds.Length; i++)
        {
            grounds[i].transform.position -= new Vector3(cerberus.AttackMoveSpeed * modManager.gameplaySpeed * Time.deltaTime, 0, 0);
            // Adding a fixed distance instead of setting x keeps the overshoot past xLimit, so the
            // spacing between tiles stays even.
            if (grounds[i].transform.position.x < xLimit)
            {
                grounds[i].transform.position += new Vector3(tpDistGround, 0, 0);
            }
            
            metros[i].transform.position -= new Vector3(cerberus.AttackMoveSpeed * modManager.gameplaySpeed * Time.deltaTime, 0, 0);
            if (metros[i].transform.position.x < xLimit)
            {
                metros[i].transform.position += new Vector3(tpDistMetro, 0, 0);
            }
            
            pillarsBack[i].transform.position -= new Vector3(cerberus.AttackMoveSpeed * modManager.gameplaySpeed * Time.deltaTime, 0, 0);
            if (pillarsBack[i].transform.position.x < xLimit)
            {
                pillarsBack[i].transform.position += new Vector3(tpDistMetro, 0, 0);
            }
        }
    }
}
