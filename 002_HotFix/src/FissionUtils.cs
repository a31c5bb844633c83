/*
 * Turns a semicolon-separated list of action strings into animation states on one static
 * TileStateComponent. Field 1 of each entry selects a handler class, and that class's constructor
 * parses the entry and enqueues its states itself. Type 10 and unknown types add nothing. After
 * all entries, an optional one-second delay and a callback for finishCall are appended. The
 * manager is returned only while the fission station dialog is shown.
 */
using UnityEngine;
using DG.Tweening;

//  解析字符串的工具类
public static class FissionUtils
{
    /// <summary>
    /// Shared by every call and every handler. CreateFlowsByString empties it first, while
    /// AddStates appends to whatever is already queued.
    /// </summary>
    private static TileStateComponent _manager = new TileStateComponent();


    public static TileStateComponent CreateFlowsByString(string execStrings, System.Action finishCall = null)
    {
        _manager.InternalDestroy();
        return AddStates(execStrings, finishCall);
    }

    public static TileStateComponent AddStates(string execStrings, System.Action finishCall = null)
    {
        // An empty input still yields one empty entry, and its Split(',')[1] throws
        // IndexOutOfRangeException.
        string[] execArr = execStrings.Split(';');
        int actType = 0;
        for (int i = 0; i < execArr.Length; ++i)
        {
            string actArr = execArr[i];
            actType = int.Parse(actArr.Split(',')[1]);
            switch (actType)
            {
                //都是空闲机队来的粒子，不需要移动，个数相同
                case 10:
                    break;
                //说明需要新加个机队或者有多余机队到展示区
                case 1:
                    new AddFissionPar(actArr, _manager);
                    break;
                //新的机队到专属展示区域弹出带功能粒子
                case 2:
                    new FunChange(actArr, _manager);
                    break;
                //有粒子转换要刷新安装室内数据
                case 3:
                    new RefreshInstallRoom(actArr, _manager);
                    break;
                //新的粒子到指定专属功能框里有些是添加羽用的
                case 4:
                    new AddSpaceCoin(actArr, _manager);
                    break;
                //机队line安装建筑
                case 5:
                    new InstallEquip(actArr, _manager);
                    break;
                //立刻启动建筑
                case 6:
                    new StartEquip(actArr, _manager);
                    break;
                //如果不变化只是改变内容文本
                case 8:
                    new OtherEquip(actArr, _manager);
                    break;
                //粒子变化的建筑拆除
                case 9:
                    new TearDownEquip(actArr, _manager);
                    break;
            }
        }

        // actType still holds the type of the last entry, so only a flow ending in type 4 or 8
        // gets the trailing one-second DelayState. For example, "a,8,...;b,1,..." gets none.
        if (actType == 4 || actType == 8)
        {
            //最后一个动作之后加1S延时
            var vDelayState = new DelayState();
            vDelayState.Init(1);
            _manager.AddState(vDelayState);
        }
        if (finishCall != null)
        {
            _manager.AddState((CallbackState)new CallbackState().Init(finishCall));
        }

        // When the dialog is not shown, every queued state is killed, including the CallbackState
        // for finishCall, and null is returned. Callers must handle null.
        if (!DialogManager.IsDialogShown<_D_FissionStation>())
        {
            _manager.InternalDestroy();
            return null;
        }
        return _manager;
    }
}
