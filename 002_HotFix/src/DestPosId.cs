/// <summary>
/// Integer codes for a destination position: attacking side, defending side, or the middle.
/// </summary>
public class DestPosId
{
   public const int AtkSide = 1;
   public const int DefSide = 2;
   public const int Middle = 3;
}
