/*
 * Holds inspector-assigned meteor and building object arrays for other code to read.
 */
using UnityEngine;

public class _WorldMeteor : MonoBehaviour
{
    [SerializeField]
    public GameObject[] _meteorList;
    [SerializeField]
    public GameObject[] _buildingList;
}
