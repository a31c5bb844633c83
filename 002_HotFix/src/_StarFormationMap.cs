/*
 * Shows a formation as a grid of child objects, one per cell. Awake parses each child's name into
 * a two-digit position code and hides every cell. Refresh hides all cells again and then shows
 * each cell whose code appears in the given array.
 */
using System.Collections.Generic;
using UnityEngine;

public class _StarFormationMap:JDBehaviour
{
    class _FormationMapGrid
    {
       private int pos;
       private GameObject gameObject;
       private Transform transform;

        /// <summary>
        /// The code is x*10 + y, so x 5 and y 3 give 53.
        /// </summary>
        public _FormationMapGrid(Transform t, int x, int y)
        {
            transform = t;
            gameObject = t.gameObject;
            pos = x * 10 + y;
        }
        
        public void SetActive(bool isActive) => gameObject.SetActive(isActive);
        public bool CheckPos(int x, int y) => pos == x * 10 + y;
        public bool CheckPos(int p) => pos == p;
    }

    private List<_FormationMapGrid> _formationMap;

    
    public override void Awake()
    {
        _formationMap = new List<_FormationMapGrid>();
        
        for (int i = 0; i < transform.childCount; i++)
        {
            var tran = transform.GetChild(i);
            // Reads digits at name characters 0 and 2 and passes them in reverse order. For a
            // child named "3_5", x is 3 and y is 5, and the grid code is 5*10+3 = 53. Names
            // shorter than three characters, or with non-digits there, make Substring or Parse
            // throw.
            int x = int.Parse(tran.name.Substring(0,1));
            int y = int.Parse(tran.name.Substring(2, 1));
            _formationMap.Add(new _FormationMapGrid(tran, y, x));
        }
        
        ClearMap();
    }

    public void Refresh(int[] poses)
    {
        ClearMap();

        for (int i = 0; i < poses.Length; i++)
        {
            SetGridShow(poses[i]);
        }
    }

    /// <summary>
    /// Shows the first grid whose code matches. Codes with no matching child are ignored.
    /// </summary>
    private void SetGridShow(int pos)
    {
        for (int i = 0; i < _formationMap.Count; i++)
        {
            var grid = _formationMap[i];

            if (grid.CheckPos(pos))
            {
                grid.SetActive(true);
                return;
            }
        }
    }

    private void ClearMap()
    {
        for (int i = 0; i < _formationMap.Count; i++)
        {
            _formationMap[i].SetActive(false);
        }
    }

   
}
