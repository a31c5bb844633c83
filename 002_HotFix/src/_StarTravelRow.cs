/*
 * List row that holds one task node. The first Refresh clones the template under this row and
 * builds the node; later calls reuse that node and only refresh its data.
 */
using UnityEngine;

public class _StarTravelRow : ListItem
{
    public _StarTravelItem Node = null;
    public override void OnCreate()
    {
    }

    public void Refresh(GameObject go, P_ST_Armed_rebel_detail info)
    {
        if (Node != null)
        {
            Node.Refresh(info);
        }
        else
        {
            Node = new _StarTravelItem();
            GameObject obj = Instantiate(go,transform);
            Node.OnCreate(obj.transform);
            Node.Refresh(info);
        }
    }

    public _StarTravelItem GetNode()
    {
        return Node;
    }
}
