namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;

    public partial class GLobal
    {
        /// <summary>
        /// A castle id is its planet id 1,000,000 + x*1000 + y, so 1012345 gives (12, 345).
        /// </summary>
        public static Vector2 GetCoordByCastleId(int castleId) => 
            new Vector2((castleId / 1000) % 1000, castleId % 1000);

        /// <summary>
        /// The point at t (0 to 1) on the quadratic Bezier curve from start over control to end.
        /// </summary>
        public static Vector3 Bezier2(Vector3 start, Vector3 control, Vector3 end, float t) => 
            (1 - t) * (1 - t) * start + 2 * (1 - t) * t * control + t * t * end;
    }
}
