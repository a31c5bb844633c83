/// <summary>
/// Fade type stored as an int, with None 0 and Fade 1.
/// </summary>
public enum NameMe_PP_FadeType : int
{
    None = 0,
    Fade = 1,
}
