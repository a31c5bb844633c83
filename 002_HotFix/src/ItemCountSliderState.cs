/// <summary>
/// Slider count states: Stable (0), or changed by button, by input or by touch.
/// </summary>
internal enum ItemCountSliderState
{
    Stable,
    ChangeByBtn,
    ChangeByInput,
    ChangeByTouch
}
