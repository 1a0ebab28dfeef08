/*
 * Draws one rhythm-game arrow. Each LateUpdate places its graphic at distance times timeProg along
 * the local y axis, and SetDirection and SetState choose its sprite, its tint and, on a hit, its
 * scale.
 */
using UnityEngine;

public class RhythmArrow : MonoBehaviour
{
    public GameObject graphicObj;

    public float distance = 10;
    /// <summary>
    /// With distance 10, timeProg -1 puts the graphic 10 units below the origin, and 0 puts it at
    /// the origin.
    /// </summary>
    public float timeProg = -1;

    public float targetSongTime;

    public int laneIndex = 0;

    public bool arrowUsed = false;

    public float animRange = 6;

    public Sprite arrow0;
    public Sprite arrow1;
    public Sprite arrow2;
    public Sprite arrow3;

    public enum ArrowState
	{
        NORMAL,
        FAIL,
        HIT
	}

    private void LateUpdate()
    {
        // Placement runs in LateUpdate, so timeProg values set during Update show in the same
        // frame.
        graphicObj.transform.localPosition = new Vector3(0, distance * timeProg, 0);
    }

    public void SetDirection(int i)
	{
        // Indices outside 0 to 3 keep arrow0.
        Sprite sprite = arrow0;
		switch (i)
		{
            case 0:
                sprite = arrow0;
                break;
            case 1:
                sprite = arrow1;
                break;
            case 2:
                sprite = arrow2;
                break;
            case 3:
                sprite = arrow3;
                break;
        }
        graphicObj.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void SetState(ArrowState state)
	{
        switch(state)
		{
            case ArrowState.NORMAL:
                graphicObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                return;
            case ArrowState.FAIL:
                graphicObj.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.1f, 0.1f);
                return;
            case ArrowState.HIT:
                graphicObj.GetComponent<SpriteRenderer>().color = new Color(0.8f, 1f, 0.8f);
                // A hit shrinks the graphic to 0.1 scale, and NORMAL or FAIL do not restore the
                // scale.
                graphicObj.GetComponent<SpriteRenderer>().transform.localScale = new Vector3(0.1f,0.1f,0.1f);
                return;
		}
	}
}
