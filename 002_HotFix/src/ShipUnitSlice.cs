/// <summary>
/// Base class for the parts a ShipUnit is split into. It stores the owning unit, which can be set
/// only through the constructor, and provides an empty InternalDestroy that subclasses override to
/// release references when the unit is destroyed.
/// </summary>
public abstract class ShipUnitSlice
{
    public ShipUnit owner {get; private set;}
    protected ShipUnitSlice(ShipUnit shipUnit)
    {
        this.owner = shipUnit;
    }
    
    public virtual void InternalDestroy(){}
}
