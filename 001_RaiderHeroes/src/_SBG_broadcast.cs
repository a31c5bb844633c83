/*
 * DoStart clears this object by destroying all of its children, last to first.
 */
using UnityEngine;

public class _SBG_broadcast : MonoBehaviour
{
    void Reset()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void DoStart(string uname)
    {
        Reset();
    }
}
