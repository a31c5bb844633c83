/// <summary>
/// Base for helpers; its two flags decide which update lists WorldHelpersManager puts them in.
/// </summary>
public class HelperBase
{
    public virtual bool IsSceneUpdateWork { get { return false; } }
    public virtual bool IsAlwaysUpdateWork { get { return false; } }
    public virtual void SceneUpdate() { }
    public virtual void AlwaysUpdate() { }
    public virtual void Start() { }
}
