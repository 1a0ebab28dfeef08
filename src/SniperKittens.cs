/*
 * Shows a randomly chosen alive sprite when the kitten starts, unless SpawnCorpse has already
 * switched it to a dead sprite.
 */
using UnityEngine;

public class SniperKittens : MonoBehaviour
{
    [SerializeField] private Sprite[] aliveSprites;
    [SerializeField] private Sprite[] deadSprites;
    [SerializeField] private SniperKittens deadKitten;
    private SpriteRenderer spriteRenderer;
    public int index;
    private bool isDead;
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Skips the random pick when SpawnCorpse ran before Start, so the dead sprite it set is
        // kept.
        if (isDead)
        {
            return;
        }
        // The integer Random.Range excludes its upper bound, so three sprites give an index from 0
        // to 2.
        index = Random.Range(0, aliveSprites.Length);
        spriteRenderer.sprite = aliveSprites[index];
    }

   /// <summary>
   /// in_index must lie within deadSprites' bounds.
   /// </summary>
   public void SpawnCorpse(int in_index) {
       spriteRenderer.sprite = deadSprites[in_index];
       isDead = true;
   }
}
