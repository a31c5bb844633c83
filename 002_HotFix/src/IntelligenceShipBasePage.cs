/*
 * Base for pages: OnCreate stores the root transform for subclasses, and the other hooks default
 * to doing nothing.
 */
using UnityEngine;

public abstract class IntelligenceShipBasePage
{
    protected Transform _transform;
    public virtual void OnCreate(Transform transform)
    {
        _transform = transform;
    }
    public virtual void OnShow(EmergencyInfo pageInfo = null) { }
    public virtual void OnClose() { }
    public virtual void OnDestroy() { }
}
