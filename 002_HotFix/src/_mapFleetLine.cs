/*
 * Stretches a four-vertex mesh object into a line between two points on the XZ plane. SetLine
 * scales it to the line's length and width, turns it toward the end point, stretches its UVs with
 * the length and tints its vertices by relation type. Init must be called before SetLine.
 */
using UnityEngine;

public class _mapFleetLine
{
    private Vector3 startPos = Vector3.one;
    private Vector3 endPos = Vector3.one;
    private Transform _transform;
    private Vector3 rotation = Vector3.zero;
    private static readonly float DEFAULT_SCALE = 0.05f;
    private static readonly float LOCAL_SCALE = 0.6f;
    /// <summary>
    /// 0.6 / 0.05 = 12.
    /// </summary>
    private static readonly float SCALE_VALUE = LOCAL_SCALE / DEFAULT_SCALE;
    private static readonly Color ColorFriend = new Color(0f, 0.46323532f, 0.041531436f);
    private static readonly Color ColorHostile = new Color(0.50735295f, 0f, 0f);
    private static readonly Color ColorGroup = new Color(0.4852941f, 0.29117644f, 0f);

    public GameObject gameObject { get; private set; }
    public void Init(GameObject obj)
    {
        this.gameObject = obj;
        this._transform = gameObject.transform;
    }

    public void SetLine(Vector3 startPos, Vector3 endPos, FleetLineType type, float widthscale = 1f)
    {
        this.startPos = startPos;
        this.endPos = endPos;



        // Scale and rotation are reset first so each call starts from the same base and repeated
        // calls do not compound.
        this._transform.localScale = Vector3.one * LOCAL_SCALE;
        this._transform.localPosition = startPos;
        this._transform.eulerAngles = Vector3.zero;

        Vector3 scale = this._transform.localScale;

        // Example: start (0,0,0), end (0,0,3), widthscale 1 and SCALE_VALUE 12. Then length = 6,
        // scale.y = 0.6 * 6 / 12 * 10 = 3, and scale.x and scale.z = 6. The yaw is 0, the UV
        // offset is 6 / 1 / 12 = 0.5, and the final move is 1.5 along local -y.
        float length = CalLineLong() * 2;
        scale.y = scale.y * length / SCALE_VALUE * 10;
        scale.x = scale.x * widthscale * 10;
        scale.z = scale.z * widthscale * 10;


        this._transform.localScale = scale;
        rotation.x = -90f;
        rotation.y = CalLineAngle();
        this._transform.eulerAngles = rotation;

        // Reading MeshFilter.mesh gives this object its own mesh instance, so the UV and color
        // edits do not touch other objects sharing the asset.
        MeshFilter mesh = gameObject.GetComponent<MeshFilter>();
        Vector2[] uv = mesh.mesh.uv;
        float offset = length / widthscale / SCALE_VALUE;
        // UVs 2 and 3 are moved to -offset, so the texture repeats along the line's length instead
        // of stretching.
        uv[2] = new Vector2(uv[2].x, -offset);
        uv[3] = new Vector2(uv[3].x, -offset);
        mesh.mesh.uv = uv;

        // Undefine keeps the mesh's current vertex colors.
        if (type != FleetLineType.Undefine)
        {
            Color[] cs = new Color[4];

            if (type == FleetLineType.Friend)
            {
                cs[0] = ColorFriend;
            }
            else if (type == FleetLineType.Hostile)
            {
                cs[0] = ColorHostile;
            }
            else if (type == FleetLineType.Group)
            {
                cs[0] = ColorGroup;
            }

            cs[1] = cs[0];
            cs[2] = cs[0];
            cs[3] = cs[0];

            mesh.mesh.colors = cs;
        }


        this._transform.Translate(new Vector3(0, -length / 4f, 0), Space.Self);

    }

    float CalLineLong()
    {
        return Mathf.Sqrt(Mathf.Pow(startPos.x - endPos.x, 2f) + Mathf.Pow(startPos.z - endPos.z, 2f));
    }

    float CalLineAngle()
    {
        float angle = 0f;
        float length = Mathf.Sqrt(Mathf.Pow(startPos.x - endPos.x, 2f) + Mathf.Pow(startPos.z - endPos.z, 2f));
        if (length > 0f)
        {
            angle = Mathf.Asin(Mathf.Abs(startPos.z - endPos.z) / length) * 180f / 3.1415926f;
        }

        if (endPos.x - startPos.x >= 0f && endPos.z - startPos.z >= 0f)
        {
            angle = -angle + 90f;
        }
        else if (endPos.x - startPos.x <= 0f && endPos.z - startPos.z >= 0f)
        {
            angle -= 90;
        }
        else if (endPos.x - startPos.x <= 0f && endPos.z - startPos.z <= 0f)
        {
            angle = -angle + 270f;
        }
        else if (endPos.x - startPos.x >= 0f && endPos.z - startPos.z <= 0f)
        {
            angle += 90;
        }
        return angle;
    }
}
