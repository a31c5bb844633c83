/*
 * Drives the gun and charge effects of one unit. SetStarDestroyer creates them on first use, plays
 * the loop animation and turns the gun toward the target tile; Fire plays the fire animation.
 * Close or RemoveEffect takes the effects off the unit. _status is 0 after setup, 1 after firing
 * and 2 after removal, and Close leaves the effects in place while it is 1. Unit must be set
 * before any effect is added or removed.
 */
using UnityEngine;

public class StarDestroyer
{
    private const string GunAnimationNameLoop = "ani_world_jianxingpaobenti_loop";
    private const string GunAnimationNameFire = "ani_world_jianxingpaobenti_fire";

    WorldEffect starDestroyer_gun;
    WorldEffect starDestroyer_charge;
    Animator _gunAnimator;
    public _WorldUnit Unit { get; set; }

    private int _status;
    public void Fire()
    {
        if (_gunAnimator != null)
        {
            _gunAnimator.Play(GunAnimationNameFire);
        }

        this._status = 1;
    }

    public void Close()
    {
        if (this._status != 1)
        {
            RemoveEffect();
        }
    }

    public void RemoveEffect()
    {
        ClearEffectRef(ref starDestroyer_gun);
        ClearEffectRef(ref starDestroyer_charge);
        this._status = 2;
    }

    void ClearEffectRef(ref WorldEffect effect)
    {
        if (effect != null)
        {
            this.Unit.RemoveEffect(effect);
        }
        // The reference is cleared even when it was already null, so a later SetStarDestroyer
        // creates a fresh effect.
        effect = null;
    }

    public void SetStarDestroyer(int startPos, int endPos)
    {
        Vector3 startPoint = WorldPosition.WorldPosToScenePos(WorldPosition.PlanetId_to_WorldPos_V2(startPos));
        Vector3 endPoint = WorldPosition.WorldPosToScenePos(WorldPosition.PlanetId_to_WorldPos_V2(endPos));

        // gun
        if (starDestroyer_gun == null)
        {
            starDestroyer_gun = this.Unit.AddEffect("PFB_World_Jianxingpao_start");
            _gunAnimator = starDestroyer_gun.gameObject.GetComponentInChildren<Animator>();
        }
        if (starDestroyer_charge == null)
        {
            starDestroyer_charge = this.Unit.AddEffect("PFB_World_Jianxingpao_xuli1");
        }

        _gunAnimator.Play(GunAnimationNameLoop);

        Vector3 rotation = Vector3.zero;
        rotation.y = CalLineAngle(startPoint, endPoint);
        starDestroyer_gun.transform.eulerAngles = rotation;

        this._status = 0;
    }

    /// <summary>
    /// Yaw in degrees of the line from start to end on the XZ plane, with 0 along +z and 90 along
    /// +x. Example: an end minus start of (1, 0, 1) gives asin(1/√2) = 45 and the first branch, so
    /// 90 - 45 = 45. An offset of (0, 0, -1) takes the third branch: 270 - 90 = 180. Equal points
    /// give length 0 and return 90.
    /// </summary>
    float CalLineAngle(Vector3 startPos, Vector3 endPos)
    {
        float angle = 0f;
        float length = Mathf.Sqrt(Mathf.Pow(startPos.x - endPos.x, 2f) + Mathf.Pow(startPos.z - endPos.z, 2f));
        if (length > 0f)
        {
            angle = Mathf.Asin(Mathf.Abs(startPos.z - endPos.z) / length) * 180f / 3.1415926f;
        }
        
        if (endPos.x - startPos.x >= 0f && endPos.z - startPos.z >= 0f)
        {
            angle = -angle + 90f;
        }
        else if (endPos.x - startPos.x <= 0f && endPos.z - startPos.z >= 0f)
        {
            angle -= 90;
        }
        else if (endPos.x - startPos.x <= 0f && endPos.z - startPos.z <= 0f)
        {
            angle = -angle + 270f;
        }
        else if (endPos.x - startPos.x >= 0f && endPos.z - startPos.z <= 0f)
        {
            angle += 90;
        }
        return angle;
    }
    
}
