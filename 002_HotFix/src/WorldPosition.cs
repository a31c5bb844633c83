/*
 * Holds the single current world-map coordinate and converts between world grid coordinates,
 * planet ids, area indexes and flat scene coordinates. Every SetPosition overload ends in the
 * float overload, which clamps both axes to 1..500 and then broadcasts WorldCameraMove, so
 * listeners always read an in-range position. The instance is created lazily and dropped on
 * Logout, so the next access after logout starts again from (0,0). The static helpers convert
 * between the two coordinate systems with the COS and SIN constants, and these pairs invert each
 * other.
 */
using UnityEngine;

public class WorldPosition
{
	public static WorldPosition Inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new WorldPosition();
			}
			return _inst;
		}
	}

	public WorldPosition()
	{
		// The instance discards itself on logout, so the next Inst access builds a new object
		// whose position is back to zero and which registers its own listener.
		EventCenter.Instance.Logout.AddListener(delegate ()
		{
			_inst = null;
		});
	}

	public float GetX()
	{
		return this._position.x;
	}

	public float GetY()
	{
		return this._position.y;
	}

	public void SetPosition(float nx, float ny)
	{
		// The clamp runs before the broadcast, so (0, 600) is stored as (1, 500).
		this._position.x = Mathf.Clamp(nx, WorldPosition.WorldPositionMin, WorldPosition.WorldPositionMax);
		this._position.y = Mathf.Clamp(ny, WorldPosition.WorldPositionMin, WorldPosition.WorldPositionMax);
		EventCenter.Instance.WorldCameraMove.Broadcast();
	}

	public void SetPosition(int NewCid)
	{
		// The planet id is first turned into a grid position, and that position then goes through
		// the clamping float overload.
		this.SetPosition(PlanetId_to_WorldPos_V2(NewCid));
	}

	public void SetPosition(Vector2 NewPos)
	{
		this.SetPosition(NewPos.x, NewPos.y);
	}

	public bool IsPositionInRange(Vector2 pos,float range)
	{
		float dx = pos.x - _position.x;
		float dy = pos.y - _position.y;
		float maxLen = range * range;
		// The check is per axis and strict, so the area is a square, not a circle. With range 3,
		// an offset of (2, 2.9) is inside, and (3, 0) is outside.
		return dx * dx < maxLen && dy * dy < maxLen;
	}

	public string Position_string()
	{
		// The casts truncate toward zero, so (12.9, 7.2) becomes "12,7".
		return string.Format("{0},{1}", (int)this._position.x, (int)this._position.y);
	}

	public string ShowPositionFormat()
	{
		// The position is zero-padded to three digits, so (7, 42) shows as "[007,042]".
		return string.Format("[{0:D3},{1:D3}]", (int)this._position.x, (int)this._position.y);
	}

	public int GetPlayerAreaLevel()
	{
		return WorldConfig.GetAreaLevel(WorldPosition.GetPlayerAreaIndex());
	}

	public int GetNowAreaIndex()
	{
		return WorldPosition.GetAreaIndex(this._position);
	}

	public void GetAreaMaxMin(out int max_x, out int max_y, out int min_x, out int min_y)
	{
		int nowAreaIndex = this.GetNowAreaIndex();
		// Starting from the current view's area, the bounds are built around the grid position of
		// that area's centre planet.
		Vector2 v = WorldPosition.PlanetId_to_WorldPos_V2(WorldUtils.GetAreaCenterPlanetId(nowAreaIndex));
		int centerX = (int)v[0];
		int centerY = (int)v[1];
		// The bounds form a 100-cell square: a centre of (150, 250) gives a max of (200, 300) and
		// a min of (101, 201).
		max_x = centerX + 50;
		max_y = centerY + 50;
		min_x = centerX - 50 + 1;
		min_y = centerY - 50 + 1;
	}

	public static int GetPlayerPlanetId()
	{
		return Singleton<PlayerInfo>.Instance.Info.castle_id;
	}

	public static Vector2 GetPlayerCastlePosition()
	{
		return WorldPosition.PlanetId_to_WorldPos_V2(WorldPosition.GetPlayerPlanetId());
	}

	/// <summary>
	/// The area comes from the player's castle, not from the viewed position that GetNowAreaIndex
	/// uses.
	/// </summary>
	public static int GetPlayerAreaIndex()
	{
		Vector2 playerCastlePosition = WorldPosition.GetPlayerCastlePosition();
		return WorldPositionCul.GetAreaIndex(playerCastlePosition.x, playerCastlePosition.y);
	}

	public static bool CheckPositionOutRange(Vector2 pos)
	{
		// Each bound is tested in negated form, so a NaN component also counts as out of range.
		return !(pos.x >= WorldPosition.WorldPositionMin) || !(pos.x <= WorldPosition.WorldPositionMax) || !(pos.y >= WorldPosition.WorldPositionMin) || !(pos.y <= WorldPosition.WorldPositionMax);
	}

	public static Vector2 mathToMap_delta(Vector2 d)
	{
		// This is the ScenePosToWorldPos formula without the anchor, so it converts offsets rather
		// than absolute points.
		return new Vector2
		{
			[0] = 0.5f * (d[0] / WorldPosition.COS - d[1] / WorldPosition.SIN),
			[1] = 0.5f * (d[0] / WorldPosition.COS + d[1] / WorldPosition.SIN)
		};
	}

	public static Vector2 ScenePosToWorldPos(Vector2 scenePos)
	{
		Vector2 result = default(Vector2);
		float sceneX = scenePos[0];
		float sceneZ = scenePos[1];
		// This inverts WorldPosToScenePos: scene x/COS gives a+b and z/SIN gives b-a. Scene
		// (3*COS, -SIN) maps back to world (2, 1).
		result[0] = (sceneX / WorldPosition.COS - sceneZ / WorldPosition.SIN) / 2f + WorldPosition._anchorV2[0];
		result[1] = (sceneX / WorldPosition.COS + sceneZ / WorldPosition.SIN) / 2f + WorldPosition._anchorV2[1];
		return result;
	}

	public static Vector3 WorldPosToScenePos(Vector2 itemPos)
	{
		Vector3 result = default(Vector3);
		float offsetX = itemPos[0] - WorldPosition._anchorV2[0];
		float offsetY = itemPos[1] - WorldPosition._anchorV2[1];
		result.x = WorldPosition.COS * (offsetX + offsetY);
		// The scene y stays 0. World (2, 1) gives x = 3*COS and z = -SIN.
		result.z = WorldPosition.SIN * (-offsetX + offsetY);
		return result;
	}

	public static Vector3 WorldPosToScenePosBase(Vector2 itemPos, Vector2 center, float unitSize, float COS, float SIN)
	{
		Vector3 result = default(Vector3);
		float offsetX = itemPos[0] - center[0];
		float offsetY = itemPos[1] - center[1];
		result.x = COS * unitSize * (offsetX + offsetY);
		result.z = SIN * unitSize * (-offsetX + offsetY);
		return result;
	}

	public Vector2 PositionV2()
	{
		return this._position;
	}

	public static Vector2 PlanetId_to_WorldPos_V2(int cid)
	{
		return Vector2Extension.VectorForPlanetID(cid);
	}

	public static Vector2 LocalPosToWorldPos_Base(Vector2 _localPos, Vector2 _centerPos, float _unitSize, float COS, float SIN)
	{
		Vector2 result = default(Vector2);
		float localX = _localPos[0];
		float localZ = _localPos[1];
		// This inverts WorldPosToScenePosBase when it is given the same centre, unitSize, COS and
		// SIN.
		result[0] = (localX / (COS * _unitSize) - localZ / (SIN * _unitSize)) / 2f + _centerPos[0];
		result[1] = (localX / (COS * _unitSize) + localZ / (SIN * _unitSize)) / 2f + _centerPos[1];
		return result;
	}

	public static int GetAreaIndex(Vector2 worldpos)
	{
		return WorldPositionCul.GetAreaIndex(worldpos.x, worldpos.y);
	}

	public static float CalLineAngle_V2(Vector2 startPos, Vector2 endPos)
	{
		Vector2 vector = endPos - startPos;
		float radians = Mathf.Atan2(vector.y, vector.x);
		// Atan2 returns radians in (-π, π], and the result is scaled to degrees and wrapped into
		// [0, 360). A direction of (0, -1) gives -90, which becomes 270. Equal points give 0.
		return WorldPosition.Angle360(57.29578f * radians);
	}

	public static float Angle360(float angle)
	{
		return Mathf.Repeat(angle, 360f);
	}

	public static float CalLineAngle_XY(Vector3 startPos, Vector3 endPos)
	{
		Vector2 start2D = new Vector2(startPos.x, startPos.y);
		Vector2 end2D = new Vector2(endPos.x, endPos.y);
		return WorldPosition.CalLineAngle_V2(start2D, end2D);
	}

	public static float CalLineAngle_XZ(Vector3 startPos, Vector3 endPos)
	{
		Vector2 start2D = new Vector2(startPos.x, startPos.z);
		Vector2 end2D = new Vector2(endPos.x, endPos.z);
		return WorldPosition.CalLineAngle_V2(start2D, end2D);
	}

	private const float COS = 16.454f;

	private const float SIN = 9.5f;

	public const float WorldPositionMin = 1f;

	public const float WorldPositionMax = 500f;

	private static WorldPosition _inst;

    private Vector2 _position = Vector2.zero;

	private static readonly Vector2 _anchorV2 = Vector2.zero;
}
