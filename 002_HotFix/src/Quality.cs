/// <summary>
/// Quality grades by number, as Constans.QuaName names them (3 A, 4 S, ...); chips go up to 6.
/// </summary>
public enum Quality
{
    A = 3,
    S = 4,
    SSR = 6,
}
