/// <summary>
/// Relation shown by a fleet line, with Undefine as the zero default.
/// </summary>
public enum FleetLineType
{
    Undefine,
    Friend,
    Hostile,
    Group,
}
