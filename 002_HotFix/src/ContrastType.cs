/// <summary>
/// Comparison metric selector, with damage stored as 0 and kills as 1.
/// </summary>
internal enum ContrastType
{
    Damage = 0,
    Kill = 1,
}
