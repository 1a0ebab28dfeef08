/*
 * Shows the manager's normalized music progress, from 0 to 1, as text each frame.
 */
using TMPro;
using UnityEngine;

public class MusicProgTest : MonoBehaviour
{
    private void Update()
    {
        GetComponent<TextMeshProUGUI>().SetText(GameManager.instance.GetNormalizedMusicProgress().ToString());
    }

}
