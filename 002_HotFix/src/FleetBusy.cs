/// <summary>
/// Busy state of a fleet slot; 0 is free and any other value busy (the others' values chosen).
/// </summary>
public enum FleetBusy
{
    Busy_None = 0,
    Busy_InActioning = 1,
    Busy_InActioning_def = 2,
    Busy_InActioning_parallelDef = 3,
    Busy_InTunnel = 4,
}
