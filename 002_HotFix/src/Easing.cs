/// <summary>
/// Ease curves of the update tweeners: the value between start and end at progress 0..1.
/// </summary>
public static class Easing
{
    public enum EaseType
    {
        Linear,
    }

    public delegate float Function(float start, float end, float value);

    public static Function GetEasingFunction(EaseType easeType)
    {
        return Linear;
    }

    public static float Linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }
}
