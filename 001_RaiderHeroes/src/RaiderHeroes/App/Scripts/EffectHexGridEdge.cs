/*
 * Component for drawing the edges of a hex grid. At Start it calls Init and then DrawEdges with
 * the inspector values _initX and _initY. It keeps inspector references to a border mesh, a corner
 * mesh and a glow material. Nested types describe one edge by grid coordinates and direction, and
 * name the six hex directions as bit flags.
 */
namespace RaiderHeroes.App.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;

    public class EffectHexGridEdge : MonoBehaviour
    {
        private MeshFilter _meshFilter;
        private Mesh _mesh;
        public const float outerRadius = 0.5f;
        /// <summary>
        /// innerRadius is outerRadius × √3/2 (0.5 × 0.8660254), the centre-to-side distance of a
        /// hexagon whose corners lie 0.5 from its centre.
        /// </summary>
        public const float innerRadius = 0.4330127f;
        [Tooltip("边Mesh")]
        public Mesh BorderMeshCache;
        [Tooltip("角Mesh")]
        public Mesh CornerMeshCache;
        [Tooltip("发光纹理")]
        public Material MatGridFadeCache;
        [SerializeField]
        private int _initX;
        [SerializeField]
        private int _initY;
        private string _defaultBorderMeshPath;
        private string _defaultCornerMeshPath;
        private string _defaultMatGridFadePath;
        private MeshRenderer _meshRender;
        private static readonly int[] _edgeRotation;
        private static readonly int[] _cornerRotation;
        private Material _material;
        private int _maxPointsNumPerRowEdge;
        private int _maxPointsNumPerColEdge;
        private int _minPointsNumPerRowEdge;
        private int _minPointsNumPerColEdge;
        private bool _inited;
        private List<CombineInstance> _combineInstances;

        private void InitDefaultMeshCache()
        {
        }

        public void Awake()
        {
        }

        public void Start()
        {
            this.Init();
            this.DrawEdges(this._initX, this._initY);
        }

        public void Init()
        {
        }

        public void DrawEdges(int x, int y)
        {
        }

        private void InitOtherComponents()
        {
        }

        private void Triangulate()
        {
        }

        private void AddTriangle(GridEdgeInfo edge)
        {
        }

        public class GridEdgeInfo
        {
            public int coord_x;
            public int coord_y;
            public int dir;
        }

        /// <summary>
        /// Each direction is its own bit, from 1 to 0x20, so directions can be combined with |:
        /// LeftUp | Up gives 5.
        /// </summary>
        public static class HexDir
        {
            public const int LeftUp = 1;
            public const int LeftDown = 2;
            public const int Up = 4;
            public const int Down = 8;
            public const int RightUp = 0x10;
            public const int RightDown = 0x20;
        }
    }
}
