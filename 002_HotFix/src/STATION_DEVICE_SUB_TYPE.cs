/// <summary>
/// Shop filter types of station devices (show_type); 0 is the base filter, which also takes show_type 10.
/// ACCEL, PRODUCE and CHAIN values chosen in the order of the filter buttons.
/// </summary>
public enum STATION_DEVICE_SUB_TYPE
{
    BASE = 0,
    ACCEL = 1,
    PRODUCE = 2,
    CHAIN = 3,
}
