/*
 * Toggles two rows of star objects found under one transform: SetStar turns on the first num
 * filled stars and SetMaxStar the first num backing stars, and each stores the count it was given.
 * A count above an array's length lights every entry, and zero or less hides them all.
 */
using UnityEngine;

public class _ShipStar
{
    public GameObject[] _star;
    public GameObject[] _starBack;
    public Transform transform;
    public int Star { get; private set; }
    public int MaxStar { get; private set; }
    public void SetStar(int num)
    {
        Star = num;
        for (int i = 0; i < _star.Length; i++)
        {
            _star[i].SetActive(i < num);
        }
    }
    public void SetMaxStar(int num)
    {
        MaxStar = num;
        for(int i=0,j= _starBack.Length; i < j; i++)
        {
            _starBack[i].SetActive(i < num);
        }
    }

    /// <summary>
    /// Each array is filled using the length of its own name list.
    /// </summary>
    public _ShipStar(Transform t, string[] stars,string[] backs)
    {
        transform = t;
        _star = new GameObject[stars.Length];
        _starBack = new GameObject[backs.Length];
        for(int i = 0, j = stars.Length; i < j; i++)
        {
            _star[i] = t.Find(stars[i]).gameObject;
        }
        for(int i = 0, j = backs.Length; i < j; i++)
        {
            _starBack[i] = t.Find(backs[i]).gameObject;
        }
    }
}
