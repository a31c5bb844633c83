/// <summary>
/// The game's scenes, named as GameSceneName names them.
/// </summary>
public enum SceneEnum
{
    Login,
    Loading,
    City,
    World,
    Battle
}
