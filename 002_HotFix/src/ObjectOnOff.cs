/*
 * Keeps a game object active only while every one of several independent switches is on, like a
 * logical AND. Callers use distinct indices, and any slot never set counts as on, so it never
 * blocks. Each SetActive recomputes the combined value and pushes it through OnValueUpdated, even
 * when the value did not change.
 */
using UnityEngine;
/// <summary>
/// 对象开关
/// </summary>
public class ObjectOnOff : JDBehaviour
{
    public const int Index0 = 0;
    public const int Index1 = 1;
    public const int Index2 = 2;
    /// <summary>
    /// 现在开关值
    /// </summary>
    public bool Value { get; private set; }
    /// <summary>
    /// 开关数组
    /// </summary>
    private bool[] _boolArr;
    //---------------------------扩展数组-----------------------------
    private bool TryExtendArray(int extendLength)
    {
        if (_boolArr == null)
        {
            _boolArr = new bool[extendLength];   
            for (int i = 0; i < extendLength; i++)
                _boolArr[i] = true;
            return true;
        }

        if (_boolArr.Length < extendLength)
        {
            bool[] temp = new bool[extendLength];
            for (int i = 0; i < extendLength; i++)
            {
                if (i < _boolArr.Length)
                {
                    temp[i] = _boolArr[i];
                }
                else
                {
                    temp[i] = true;
                }
            }
            _boolArr = temp;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 设置激活状态
    /// </summary>
    /// <param name="active">激活？</param>
    /// <param name="index">索引</param>
    /// <returns>返回设置后的开关值</returns>
    public bool SetActive(bool active, int index = Index0)
    {
        // index must be non-negative. Setting index 2 on a fresh object creates three slots, so
        // the object stays active unless a slot is set to false.
        TryExtendArray(index + 1);
        _boolArr[index] = active;
        CalculateValue();
        return Value;
    }

    /// <summary>
    /// Virtual so that subclasses can react to the combined value some other way than toggling this
    /// object.
    /// </summary>
    protected virtual void OnValueUpdated(bool value)
    {
        gameObject.SetActive(value);
    }

    /// <summary>
    /// Stops at the first false, so one false slot makes Value false.
    /// </summary>
    void CalculateValue()
    {
        bool b = true;
        for (int i = 0; i < _boolArr.Length; i++)
        {
            if (false == _boolArr[i])
            {
                b = false;
                break;
            }
        }
        Value = b;
        OnValueUpdated(b);
    }
}
