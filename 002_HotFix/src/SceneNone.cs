/// <summary>
/// Placeholder current scene with no root, so SetVisible does nothing instead of throwing like the
/// base when the manager hides it.
/// </summary>
public class SceneNone : GameScene
{
  public override void OnStart()
  {
  }

  public override void OnCreate()
  {
  }

  public override string Name
  {
    get
    {
      return "None";
    }
  }

  public override void SetVisible(bool isVisible)
  {
  }
}
