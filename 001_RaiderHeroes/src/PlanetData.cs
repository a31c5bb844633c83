/// <summary>
/// A planet's data; _timer keeps the scroll speed of the space around the planets.
/// </summary>
public class PlanetData
{
    public class Timer
    {
        public float SpeedX;
        public float SpeedY;
    }

    public static readonly Timer _timer = new Timer();

    public int Code;
}
