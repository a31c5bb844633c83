/*
 * Base class for guide steps run as behavior nodes, with its parameters split from a
 * pipe-separated string. Each Invoke runs InternalInvoke, which calls Start on the first tick
 * while the result is still Idle, then calls Update on every tick. It reports Success once a
 * subclass has called OnFinish, and OnComplete runs at that point. An exception is shown as an
 * alert and becomes Failure. After Success or Failure, further Invoke calls return Failure without
 * running the step again.
 */
using System;

/// <summary>
/// 引导流程基类
/// </summary>
public abstract class GuideFlow : BehaviorNode
{
    protected string[] _rawParams;

    private int _mid;

    private bool _isDone;

    /// <summary>
    /// 引导类型
    /// </summary>
    public int GuideType
    {
        get
        {
            if(_rawParams == null || _rawParams.Length == 0)
            {
                return -1;
            }

            // For example, params "3|12" give a GuideType of 3, while a non-numeric first field
            // makes Convert.ToInt32 throw.
            return Convert.ToInt32(_rawParams[0]);
        }
    }

    /// <summary>
    /// 内置任务ID
    /// </summary>
    public int Mid
    {
        get
        {
            return _mid;
        }
    }

    public GuideFlow(int mid, string str)
    {
        _mid = mid;
        _rawParams = str.Split(new char[] { '|' });
    }

    public override InvokeResult Invoke()
    {
        if (m_internalResult == InvokeResult.Success
            || m_internalResult == InvokeResult.Failure)
        {
            return InvokeResult.Failure;
        }

        m_internalResult = InternalInvoke();

        if (m_internalResult == InvokeResult.Success)
        {
            OnComplete();
            return InvokeResult.Success;
        }

        return InvokeResult.Running;
    }

    protected override InvokeResult InternalInvoke()
    {
        try
        {
            if (m_internalResult == InvokeResult.Idle)
            {
                Start();
            }

            Update();

            if (_isDone)
            {
                return InvokeResult.Success;
            }

            return InvokeResult.Running;
        }
        catch (Exception e)
        {
            e.ShowAlert("an exception was catched during InternalInvoke", true, true);
            return InvokeResult.Failure;
        }
    }

    protected virtual void Start()
    {

    }

    public virtual void Update()
    {
    }

    protected void OnFinish()
    {
        _isDone = true;
    }
}
