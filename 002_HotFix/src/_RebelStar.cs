/*
 * Shows up to three filled stars over three background stars for a rebel level, found by child
 * name when constructed.
 */
using UnityEngine;

public class _RebelStar
{
	public GameObject[] _star;
	public GameObject[] _starBack;
    public Transform transform;
    public int Star { get; private set; }
    public void SetStar(P_Rebel_state status)
    {
        // With star 2, the first two filled stars show and all three backgrounds show; values of 3
        // or more fill every star.
        Star = status.star ;
        for (int i = 0; i < _star.Length; i++)
        {
            _star[i].SetActive(i < Star);
            _starBack[i].SetActive(true);
        }
    }

    public void ClearStar()
    {
        for (int i = 0; i < _star.Length; i++)
        {
            _star[i].SetActive(false);
            _starBack[i].SetActive(false);
        }
    }

    public _RebelStar(Transform t)
    {
        transform = t;
        _star = new GameObject[3];
        _starBack = new GameObject[3];
        for (int i = 0, imax = 3; i < imax; i++)
        {
            // Filled stars are StarImg_04 to StarImg_06, and backgrounds are StarImg_01 to
            // StarImg_03.
            _star[i] = t.Find("StarImg_0" + (i + 4).ToString()).gameObject;
            _starBack[i] = t.Find("StarImg_0" + (i + 1).ToString()).gameObject;
        }
    }
}
