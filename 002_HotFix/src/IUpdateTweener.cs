using System;



/// <summary>
/// Every setter and control call returns the tweener, so calls can be chained.
/// </summary>
public interface IUpdateTweener {
    /// <summary>
    /// 杀死
    /// </summary>
    /// <param name="isComplete"></param>
    /// <returns></returns>
    IUpdateTweener Kill(bool isComplete = false);
    /// <summary>
    /// 设置完成
    /// </summary>
    /// <returns></returns>
    IUpdateTweener Complete();
    /// <summary>
    /// 暂停
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IUpdateTweener Pause(float time);

    /// <summary>
    /// 暂停
    /// </summary>
    /// <returns></returns>
    IUpdateTweener Pause();
    /// <summary>
    /// 恢复
    /// </summary>
    /// <returns></returns>
    IUpdateTweener Resume();
    /// <summary>
    /// 完成
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    IUpdateTweener SetComplete(Action callback);
    /// <summary>
    /// 缓动
    /// </summary>
    /// <param name="easeType"></param>
    /// <returns></returns>
    IUpdateTweener SetEase(Easing.EaseType easeType);
    /// <summary>
    /// 获得剩余时间
    /// </summary>
    /// <returns></returns>
    float GetLeftTime();
    /// <summary>
    /// 获得状态
    /// </summary>
    /// <returns></returns>
    UpdateStatus GetStatus();
    /// <summary>
    /// 是否结束
    /// </summary>
    /// <returns></returns>
    bool IsEnd();

    /// <summary>
    /// 是否正在执行
    /// </summary>
    /// <returns></returns>
    bool IsPlaying();
    /// <summary>
    /// 是否暂停
    /// </summary>
    /// <returns></returns>
    bool IsPause();
       
    /// <summary>
    /// 更新
    /// </summary>
    void Update();
}
