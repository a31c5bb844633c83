/// <summary>
/// Objects that check a condition and can add or remove an effect.
/// </summary>
public interface IExposedObj
{

    bool Check();

    void AddEffect();

    void RemoveEffect();

}
