/// <summary>
/// Bullet steps numbered implicitly from None = 0 to Hit = 3.
/// </summary>
enum WorldBulletStep
{
    None = 0,
    Fly,
    FlyToHit,
    Hit
}
