/// <summary>
/// Battle sounds of sending a fleet (AudioType.Battle). No code fixes them: the ids before the launch sound 10003 played after them.
/// </summary>
public enum FleetControllerSound
{
    FleetSelectShip = 10001,
    FleetAssembly = 10002,
}
