/*
 * Guide steps for a mission tutorial: each class derives from GuideFlow, is built from a mission
 * id and a string, and reads its settings from _rawParams by index, starting at 1. Many steps
 * register a marker through an M_ type's Mark call in the constructor or in Start. They then
 * either act and call OnFinish at once, poll in Update, or wait for a callback or event before
 * finishing. Their OnKill removes the marker with SingletonMark<...>.Remove and destroys the guide
 * effects found by tag. Start, Update, OnFinish and OnKill come from GuideFlow; these classes only
 * override them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// 等界面打开指定tab
/// </summary>
public class G_WaitOpenTabDialog : GuideFlow
{
    /// <summary>
    /// Tab to select once the dialog appears, read from _rawParams[2].
    /// </summary>
    private int _tabIndex;
    /// <summary>
    /// Dialog class resolved from the tag; only its Name is used, as the key for DialogManager
    /// lookups.
    /// </summary>
    private Type _type;

    /// <summary>
    /// Convert.ToInt32 throws FormatException on non-numeric text, and a short _rawParams array
    /// throws IndexOutOfRangeException, so the config must give both the tag and the tab.
    /// </summary>
    public G_WaitOpenTabDialog(int mid, string str) : base(mid, str)
    {
        int dialogTag = Convert.ToInt32(_rawParams[1]);
        _tabIndex = Convert.ToInt32(_rawParams[2]);

        //根据tag找到对应的界面类名
        _type = MissionUtils.GetDialogTypeByTag(dialogTag);
    }

    /// <summary>
    /// Polls on every Update until the dialog is shown, and does nothing while it is not.
    /// </summary>
    public override void Update()
    {
        if (DialogManager.IsDialogShown(_type.Name))
        {
            Dialog diao = DialogManager.GetInstanceOfDialog(_type.Name);

            DialogWithTabs tabDialog = diao as DialogWithTabs;
            if (tabDialog != null)
            {
                // The switch runs one frame later, while OnFinish below runs in this same Update,
                // so the step is already finished before the tab changes.
                _Scheduler.Instance.PerformInNextFrame(delegate
                {
                    tabDialog.SwitchTab(_tabIndex);
                });
            }

            // Finishing does not depend on the cast, so a dialog without tabs still ends the wait
            // instead of blocking the guide.
            OnFinish();
        }
    }
}

/// <summary>
/// 高亮主界面按钮
/// </summary>
public class G_HighLightMainMenuButton : GuideFlow
{
    private int _buttonTag;
    private Button _btn;

    /// <summary>
    /// The highlight and click listener are attached here in the constructor rather than in Start.
    /// If no button object or no Button component is found, nothing is attached and only Start's
    /// OnFinish ends the step.
    /// </summary>
    public G_HighLightMainMenuButton(int mid, string str) : base(mid, str)
    {
        _buttonTag = Convert.ToInt32(_rawParams[1]);

        GameObject btnOb = FindButton(_buttonTag);
        if (null != btnOb)
        {
            _btn = btnOb.gameObject.GetComponent<Button>();
            if (null != _btn)
            {
                AddEffectToBtn();
                _btn.onClick.AddListener(OnClick);
            }
        }
    }

    /// <summary>
    /// Looks in the main menu first and falls back to the quick buttons; returns null when neither
    /// has the tag.
    /// </summary>
    private GameObject FindButton(int iconTag)
    {
        GameObject btn = _MainMenu.Instance.FindBtnById(iconTag);
        // The main menu's Awake builds its guides before it adds the quick buttons, which set Instance in Start.
        if (null == btn && _QuickButtons.Instance != null)
        {
            btn = _QuickButtons.Instance.FindBtnById(iconTag);
        }
        return btn;
    }

    /// <summary>
    /// Reuses an effect already on this transform by showing it again, so repeated guides don't
    /// stack a second effect. A new effect is not kept in a field; RemoveEffectFromBtn finds it
    /// again through EffectManager by transform.
    /// </summary>
    private void AddEffectToBtn()
    {
        if (null == _btn)
        {
            return;
        }

        var effect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btn.transform);
        if (null != effect)
        {
            effect.ShowEffect();
            return;
        }

        new EffectMenuUIClickable(_btn.transform, _buttonTag);
    }

    private void RemoveEffectFromBtn()
    {
        // Unity's bool conversion on a Component is also false for a destroyed Button, so this
        // check covers a menu that has been torn down.
        if (!_btn)
        {
            return;
        }

        var effect = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_btn.transform);
        if (null != effect)
        {
            // Only hides the effect, which lets AddEffectToBtn show the same instance again later.
            effect.HideEffect();
        }
    }

    /// <summary>
    /// Removes the effect and the listener before finishing, so a later click on the same button
    /// does not run this step again.
    /// </summary>
    private void OnClick()
    {
        RemoveEffectFromBtn();

        if (_btn)
        {
            _btn.onClick.RemoveListener(OnClick);
        }

        OnFinish();
    }

    /// <summary>
    /// Finishes the step as soon as it starts, so the highlight and listener stay on the button
    /// until the click or OnKill removes them.
    /// </summary>
    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// Same cleanup as OnClick without finishing; UnityEvent.RemoveListener has no effect if
    /// OnClick was already removed.
    /// </summary>
    public override void OnKill()
    {
        RemoveEffectFromBtn();

        if (_btn)
        {
            _btn.onClick.RemoveListener(OnClick);
        }
    }
}

/// <summary>
/// 点击城邦功能 高亮人物按钮
/// </summary>
public class G_HighLightPlayerIcon : GuideFlow
{
    private Button _btn;
    /// <summary>
    /// Fixed icon tag, passed to every _CityMenu call so that the highlight and its removal target
    /// the same icon.
    /// </summary>
    private int _buttonTag = 1008;

    /// <summary>
    /// The constructor expects FindIconById to return an object, since GetComponent is called on
    /// its result directly.
    /// </summary>
    public G_HighLightPlayerIcon(int mid, string str) : base(mid, str)
    {
        _btn = _CityMenu.Instance.FindIconById(_buttonTag).GetComponent<Button>();
        _CityMenu.Instance.AddEffectToIcon(_buttonTag);
        _btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        _CityMenu.Instance.RemoveEffectFromIcon(_buttonTag);

        _btn.onClick.RemoveListener(OnClick);

        OnFinish();
    }

    /// <summary>
    /// Runs the same removal as OnClick, so killing the step before a click still clears the icon
    /// effect and the listener.
    /// </summary>
    public override void OnKill()
    {
        _btn.onClick.RemoveListener(OnClick);
        _CityMenu.Instance.RemoveEffectFromIcon(_buttonTag);
    }
}

public class G_FakeBattle : GuideFlow
{
    /// <summary>
    /// Ship index read from _rawParams[1], used together with _type to address the guide ship.
    /// </summary>
    private int _index;
    /// <summary>
    /// Fixed ship type passed to every _CityGuideShip call, so creation, lookup and deletion refer
    /// to the same ship.
    /// </summary>
    private int _type = 2;

    /// <summary>
    /// The guide ship is created when the step is constructed, before Start, so it exists when
    /// Start looks it up.
    /// </summary>
    public G_FakeBattle(int mid, string str) : base(mid, str)
    {
        _index = Convert.ToInt32(_rawParams[1]);
        _CityGuideShip.Instance.OnGuideShip(_type, _index);
    }

    /// <summary>
    /// Switches from World to City first because the ship and the move helper belong to the city.
    /// The step finishes only when the move completes, because OnFinish is passed to
    /// MoveToTargetBuilding as its callback.
    /// </summary>
    protected override void Start()
    {
        var gsm = _GameSceneManager.Instance;
        if(gsm.CurrentScene.Name =="World")
        {
            gsm.SwitchScene("City");
        }

        var item = _CityGuideShip.Instance.FindGuideShip(_type, _index).gameObject.GetBehaviour<_FakeBattleShipItem>();  
        _CityMoveHelper.Instance.MoveToTargetBuilding(item._moveTarget, OnFinish);
    }

    /// <summary>
    /// If the mission exists and is not finished (finished == 0), the ship and battle effects are
    /// left in place. They are removed when the mission is finished or cannot be found.
    /// </summary>
    public override void OnKill()
    {
        var ms = Singleton<MissionInfo>.Instance.FindMission(Mid);
        if (null != ms && ms.finished == 0)
        {
            return;
        }
        _BattleEffectSystem.Instance.Clear();

        _CityGuideShip.Instance.DeleteGuideShip(_type, _index);
    }
}

/// <summary>
/// 直接打开某个对话
/// </summary>
public class G_DoOpenDialog : GuideFlow
{
    private int _dialogTag;
    private string _diaParam;

    /// <summary>
    /// _diaParam stays null when the config has only two entries, and null is then passed through
    /// to DoOpenDialogByTag.
    /// </summary>
    public G_DoOpenDialog(int mid, string str) : base(mid, str)
    {
        _dialogTag = Convert.ToInt32(_rawParams[1]);
        if (_rawParams.Length >= 3)
        {
            _diaParam = _rawParams[2];
        }
    }

    /// <summary>
    /// Opens the dialog and finishes in the same call, without waiting for the dialog to appear.
    /// </summary>
    protected override void Start()
    {
        MissionUtils.DoOpenDialogByTag(_dialogTag, _diaParam);

        OnFinish();
    }
}

/// <summary>
/// 直接打开某个对话，并跳转到指定TAB
/// </summary>
public class G_DoOpenTabDialog : GuideFlow
{
    private int _dialogTag;
    private int _tabIndex;
    private string _diaParam;

    /// <summary>
    /// Tag at index 1 and tab at index 2 are required; the dialog parameter at index 3 is optional
    /// and stays null when absent.
    /// </summary>
    public G_DoOpenTabDialog(int mid, string str) : base(mid, str)
    {
        _dialogTag = Convert.ToInt32(_rawParams[1]);
        _tabIndex = Convert.ToInt32(_rawParams[2]);
        if (_rawParams.Length >= 4)
        {
            _diaParam = _rawParams[3];
        }
    }

    protected override void Start()
    {
        MissionUtils.DoOpenTabDialogByTag(_dialogTag, _tabIndex, _diaParam);

        OnFinish();
    }
}

/// <summary>
/// 区域解锁  移动到解锁区域 上色（上爱心）  高亮解锁按钮
/// </summary>
public class G_BlockUnlock : GuideFlow
{
    private int _blockId;

    public G_BlockUnlock(int mid, string str) : base(mid, str)
    {
        _blockId = Convert.ToInt32(_rawParams[1]);
    }

    /// <summary>
    /// Moves to the block first and then marks it unlockable, then finishes without waiting for the
    /// player to unlock it.
    /// </summary>
    protected override void Start()
    {
        _BlockUnlock.Instance.DoMoveToBlock(_blockId);
        _BlockUnlock.Instance.SetBlockUnlockable(_blockId);

        OnFinish();
    }

}

/// <summary>
/// 监听穿装备
/// </summary>
public class G_WearEquip : GuideFlow
{
    /// <summary>
    /// The integer at index 1 is cast directly to EquipType with no range check.
    /// </summary>
    public G_WearEquip(int mid, string str) : base(mid, str)
    {
        EquipType type = (EquipType)Convert.ToInt32(_rawParams[1]);
        M_WearEquip.Mark(type);
    }

    /// <summary>
    /// Finishes at once; the marker set in the constructor keeps guiding until OnKill removes it.
    /// </summary>
    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// Destroys every effect with the WEAR_EQUIPMENT tag, including ones that this step did not
    /// create.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_WearEquip>.Remove();

        //移除界面特效
        List<EffectDialogClickable> effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.WEAR_EQUIPMENT);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 监听兵员加速
/// </summary>
public class G_SoldierEmploySpeedUp : GuideFlow
{
    public G_SoldierEmploySpeedUp(int mid, string str) : base(mid, str)
    {
        M_SoldierEmploySpeedUp.Mark();
    }

    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// Clears both the speed-up and the soldier-employ highlights, since either may have been shown
    /// during this step.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_SoldierEmploySpeedUp>.Remove();

        //移除界面特效
        List<EffectDialogClickable> effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.QUEMEN_X_BUILDING_SPEEDUP);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }

        effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.QUEMEN_X_BUILDING_EMPLOY_SOLDIER);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 关闭所有对话框
/// </summary>
public class G_DoCloseAllDialog : GuideFlow
{
    public G_DoCloseAllDialog(int mid, string str) : base(mid, str)
    {

    }

    /// <summary>
    /// Closes every dialog and finishes immediately.
    /// </summary>
    protected override void Start()
    {
        DialogManager.CloseAllDialog();

        OnFinish();
    }
}

/// <summary>
/// 探索海盗
/// </summary>
public class G_SetPirateSearchLv : GuideFlow
{
    private int _lv;

    /// <summary>
    /// The level is marked and the exploration UI refreshed as soon as the step is built; Start
    /// refreshes it again.
    /// </summary>
    public G_SetPirateSearchLv(int mid, string str) : base(mid, str)
    {
        _lv = Convert.ToInt32(_rawParams[1]);

        M_AtkPirate.Mark(_lv);    

        //设置探索
        WorldTrigger.Inst.SetCheckExUI();
    }

    protected override void Start()
    {
        WorldTrigger.Inst.SetCheckExUI();

        OnFinish();
    }

    /// <summary>
    /// Resets the target pirate level to 0 before refreshing, so the exploration UI is rebuilt
    /// without a target.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_AtkPirate>.Remove();

        //取消探索
        Uinfo.Instance.MapSearch.SetTargetPirateLv(0);
        WorldTrigger.Inst.SetCheckExUI(); 
    }
}

/// <summary>
/// 建造或升级指定建筑
/// </summary>
public class G_UpgradeBuilding : GuideFlow
{
    /// <summary>
    /// Building positions taken from _rawParams[2] onward; with only two entries the list is empty.
    /// </summary>
    private List<int> _buildingPos;
    /// <summary>
    /// Marker returned by Mark, queried through ReachLevel for each position.
    /// </summary>
    private M_UpgradeBuildings _mark;
    /// <summary>
    /// Number of positions already counted as done, used to detect progress between Update calls;
    /// starts at 0.
    /// </summary>
    private int _lastCount;

    /// <summary>
    /// _rawParams[1] is the target level shared by all positions.
    /// </summary>
    public G_UpgradeBuilding(int mid, string str) : base(mid, str)
    {
        _buildingPos = new List<int>();

        int lv = Convert.ToInt32(_rawParams[1]);
        for (int i = 2; i < _rawParams.Length; i++)
        {
            int pos = Convert.ToInt32(_rawParams[i]);
            _buildingPos.Add(pos);

        }

        _mark = M_UpgradeBuildings.Mark(_buildingPos, lv);
    }

    /// <summary>
    /// Opens only the first position that fails ReachLevel(pos, true). Every position that fails
    /// ReachLevel(pos, false) gets the upgrade marker and progress-bar highlight. The two checks
    /// use different flags, so a position can pass one and fail the other.
    /// </summary>
    protected override void Start()
    {
        bool found = false;

        for (int i = 0; i < _buildingPos.Count; i++)
        {
            int pos = _buildingPos[i];
            if (!_mark.ReachLevel(pos, true))
            {
                if (!found)
                {
                    BuildingItem item = _BuildingManager.Instance.GetBuildingItem(pos);
                    if (item != null)
                    {
                        item.OnClick(-1);
                    }
                    found = true;
                }
            }

            if(!_mark.ReachLevel(pos, false))
            {
                //添加高亮
                M_UpgradeSameBuilding.Mark(pos);
                // FindBuildingUi's result is used directly, so each listed position needs a
                // building UI.
                _BuildingManager.Instance.FindBuildingUi(pos).progressBar.CheckMissionUpgradeBuildingEffect(null);
            }
        }
    }

    /// <summary>
    /// Counts the positions that reach the level and remembers the first one that doesn't. When the
    /// count rises, it closes all dialogs and opens that next building. Example: with positions
    /// [3,5,7], once 3 is done, lv=1 &gt; _lastCount=0, so 5 is opened; later frames with lv=1 do
    /// nothing. With all three done, lv=3 and waitPos=0, so nothing opens and the step finishes.
    /// </summary>
    public override void Update()
    {
        int lv = 0;
        // 0 means no pending position, so a building at position 0 is never opened by this loop.
        int waitPos = 0;
        for (int i = 0; i < _buildingPos.Count; i++)
        {
            int pos = _buildingPos[i];
            if (_mark.ReachLevel(pos, false))
            {
                lv++;
            }
            else
            {
                if (waitPos == 0)
                {
                    waitPos = pos;
                }
            }
        }

        if (lv > _lastCount)
        {
            _lastCount = lv;

            if (waitPos > 0)
            {
                DialogManager.CloseAllDialog();
                BuildingItem item = _BuildingManager.Instance.GetBuildingItem(waitPos);
                if (item != null)
                {
                    item.OnClick(-1);
                }
            }
        }

        // An empty position list gives 0 == 0 and finishes on the first Update.
        if (lv == _buildingPos.Count)
        {
            OnFinish();
        }
    }

    /// <summary>
    /// Removes both markers, including the M_UpgradeSameBuilding one that Start added for each
    /// pending position.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_UpgradeBuildings>.Remove();
        SingletonMark<M_UpgradeSameBuilding>.Remove();
    }
}

/// <summary>
/// 读信
/// </summary>
public class G_ReadMail : GuideFlow
{
    /// <summary>
    /// _rawParams[1] is the mail type passed to the marker.
    /// </summary>
    public G_ReadMail(int mid, string str) : base(mid, str)
    {
        int maintp = Convert.ToInt32(_rawParams[1]);
        M_ReadMail.Mark(maintp);
    }

    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// Clears the marker and every Open_Mail effect, whichever step created them.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_ReadMail>.Remove();

        //移除界面特效
        List<EffectDialogClickable> effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.Open_Mail);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 对话框主动关闭
/// </summary>
public class G_CloseDialogManually : GuideFlow
{
    private string _dialogName;
    private bool _needEffect;

    /// <summary>
    /// _needEffect is true when there is no index 2. When index 2 is present it is true only for
    /// the exact text "1"; for example "0" or "yes" gives false.
    /// </summary>
    public G_CloseDialogManually(int mid, string str) : base(mid, str)
    {
        int dialogTag = int.Parse(_rawParams[1]);
        _dialogName = MissionUtils.GetDialogTypeByTag(dialogTag).Name;

        if (_rawParams.Length > 2)
        {
            _needEffect = _rawParams[2] == "1";
        }
        else
        {
            _needEffect = true;
        }
    }

    /// <summary>
    /// If the dialog is not showing, Start returns without finishing, and the first Update then
    /// finishes the step. The close-button effect is added only when no effect with this tag is
    /// already on that button.
    /// </summary>
    protected override void Start()
    {
        Dialog dialog = DialogManager.GetInstanceOfDialog(_dialogName);
        if (null == dialog || !dialog.IsShowing)
        {
            return;
        }

        if (null != dialog.BtnClose && _needEffect)
        {
            var effect = EffectManager.FindEffect<EffectDialogClickable>(dialog.BtnClose.transform, GuideEffectTags.CLOSE_SOMEDIALOG);
            if (null == effect)
            {
                new EffectDialogClickable(dialog.BtnClose.transform, GuideEffectTags.CLOSE_SOMEDIALOG);
            }
        }
    }

    /// <summary>
    /// Finishes as soon as the dialog is gone or hidden, whether the player closed it or something
    /// else did.
    /// </summary>
    public override void Update()
    {
        Dialog dialog = DialogManager.GetInstanceOfDialog(_dialogName);

        if (null == dialog || !dialog.IsShowing)
        {
            ClearEffect();
            OnFinish();
        }
    }

    public override void OnKill()
    {
        ClearEffect();
    }

    /// <summary>
    /// Skipped when _needEffect is false. Otherwise it removes every CLOSE_SOMEDIALOG effect, not
    /// only the one on this dialog's button.
    /// </summary>
    private void ClearEffect()
    {
        if(!_needEffect)
        {
            return;
        }
        var effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.CLOSE_SOMEDIALOG);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 任务引导辅助建筑升级
/// </summary>
public class G_UpgradeSameBuilding : GuideFlow
{
    private int _buildingPos;
    /// <summary>
    /// Set when the building is unlocked but not yet active; Update then waits for it to become
    /// active.
    /// </summary>
    private bool _waitingForUnlock;

    /// <summary>
    /// The marker takes a one-element list here, while G_BuidlingSpeedUp passes a single position.
    /// </summary>
    public G_UpgradeSameBuilding(int mid, string str) : base(mid, str)
    {
        _buildingPos = Convert.ToInt32(_rawParams[1]);

        //监听建筑升级
        M_UpgradeSameBuilding.Mark(new List<int> { _buildingPos });
    }

    /// <summary>
    /// If the building is not constructing: an unlocked and active building is opened, an unlocked
    /// but inactive one is waited for in Update, and a locked or missing one finishes the step at
    /// once. After opening an active building the step keeps running. If it is constructing and the
    /// progress bar is visible, the bar highlight gets OnFinish as its callback; with a hidden bar
    /// nothing happens.
    /// </summary>
    protected override void Start()
    {
        if (!Singleton<BuildingTeamInfo>.Instance.IsConstructing(_buildingPos))
        {
            var item = _BuildingManager.Instance.GetBuildingItem(_buildingPos);
            if (item != null)
            {
                if(Singleton<BuildingInfo>.Instance.IsBuildingUnlock(_buildingPos))
                {
                    if(Singleton<BuildingInfo>.Instance.IsBuildingActive(_buildingPos))
                    {
                        item.OnClick(-1);
                    }
                    else
                    {
                        _waitingForUnlock = true;
                    }
                }
                else
                {
                    OnFinish();
                }
            }
            else
            {
                OnFinish();
            }
        }
        else
        {
            var progressBar = _BuildingManager.Instance.FindBuildingUi(_buildingPos).progressBar;
            if(progressBar.transform.gameObject.activeSelf)
            {
                //已经在建造了，给建造进度条加高亮
                progressBar.CheckMissionUpgradeBuildingEffect(OnFinish);
            }
        }
    }

    /// <summary>
    /// Only acts on the waiting path from Start; it opens the building once it becomes active and
    /// then finishes.
    /// </summary>
    public override void Update()
    {
        if(_waitingForUnlock)
        {
            if(Singleton<BuildingInfo>.Instance.IsBuildingActive(_buildingPos))
            {
                var item = _BuildingManager.Instance.GetBuildingItem(_buildingPos);
                if (item != null)
                {
                    item.OnClick(-1);
                }
                OnFinish();
            }
        }
    }

    /// <summary>
    /// Clears the marker, the GUIDE_BUILDING_UPGRADE effects, the clickable effects tagged 1052 and
    /// the speed-up bubbles tagged 1054.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_UpgradeSameBuilding>.Remove();

        //移除界面特效
        List<EffectDialogClickable> effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.GUIDE_BUILDING_UPGRADE);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }

        //移除界面特效
        effs = EffectManager.FindEffects<EffectDialogClickable>(1052);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }

        List<EffectGuideSpeedUpBubble> bubbles = EffectManager.FindEffects<EffectGuideSpeedUpBubble>(1054);
        for (int i = 0; i < bubbles.Count; i++)
        {
            bubbles[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 支线任务
/// </summary>
public class G_BranchMission : GuideFlow
{
    public G_BranchMission(int mid, string str) : base(mid, str)
    {
        M_BranchMision.Mark();
    }

    protected override void Start()
    {
        OnFinish();
    }

    public override void OnKill()
    {
        SingletonMark<M_BranchMision>.Remove();

        //移除界面特效
        List<EffectDialogClickable> effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.Branch_Mission);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 资源采集
/// </summary>
public class G_CollectResource : GuideFlow
{
    public G_CollectResource(int mid, string str) : base(mid, str)
    {
        M_CollectResource.Mark();
    }

    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// FindEffectByTag returns a single effect, so only one Collect_Resource effect is destroyed,
    /// unlike the list-based cleanups.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_CollectResource>.Remove();

        //移除界面特效
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.Collect_Resource);
        if(null != eff)
        {
            eff.DestroyEffect();
        }
    }
}

/// <summary>
/// 建造建筑加速
/// </summary>
public class G_BuidlingSpeedUp : GuideFlow
{
    private int _buildingPos;

    /// <summary>
    /// Reads the position from index 1 and the level from index 2, and marks the position for both
    /// the speed-up and the upgrade guides.
    /// </summary>
    public G_BuidlingSpeedUp(int mid, string str) : base(mid, str)
    {
        _buildingPos = Convert.ToInt32(_rawParams[1]);
        int lv = Convert.ToInt32(_rawParams[2]);

        M_SpeedUpBuilding.Mark(_buildingPos, lv);
        M_UpgradeSameBuilding.Mark(_buildingPos);
    }

    /// <summary>
    /// Triggers the progress-bar highlight with no callback and finishes immediately, leaving the
    /// markers active until OnKill.
    /// </summary>
    protected override void Start()
    {
        _BuildingManager.Instance.FindBuildingUi(_buildingPos).progressBar.CheckMissionUpgradeBuildingEffect(null);
        OnFinish();
    }

    /// <summary>
    /// Each lookup matches both the type and the tag, so the bubbles tagged 1052 and 1054 are
    /// looked up as EffectGuideSpeedUpBubble here.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_SpeedUpBuilding>.Remove();
        SingletonMark<M_UpgradeSameBuilding>.Remove();

        //移除界面特效
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.ADVANCED_BUILD_SPEED_UP);
        if (null != eff)
        {
            eff.DestroyEffect();
        }

        var eff1 = EffectManager.FindEffectByTag<EffectGuideSpeedUpBubble>(1054);
        if (null != eff1)
        {
            eff1.DestroyEffect();
        }

        var eff2 = EffectManager.FindEffectByTag<EffectGuideSpeedUpBubble>(1052);
        if (null != eff2)
        {
            eff2.DestroyEffect();
        }
    }
}

/// <summary>
/// 改造战船
/// </summary>
public class G_ModifyShip : GuideFlow
{
    /// <summary>
    /// Reads three integers at indexes 1 to 3; all three must be present and numeric.
    /// </summary>
    public G_ModifyShip(int mid, string str) : base(mid, str)
    {
        int nid = Convert.ToInt32(_rawParams[1]);
        int point = Convert.ToInt32(_rawParams[2]);
        int lv = Convert.ToInt32(_rawParams[3]);
        M_ModifyShip.Mark(nid, point, lv);
    }

    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// Removes a single effect for each of the three tags the ship-modify guide may have shown.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_ModifyShip>.Remove();

        //移除界面特效
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.TRAIN_EQUIPMENT);
        if (null != eff)
        {
            eff.DestroyEffect();
        }

        var eff1 = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.College_Page);
        if (null != eff1)
        {
            eff1.DestroyEffect();
        }

        var eff2 = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.ModifyPage);
        if (null != eff2)
        {
            eff2.DestroyEffect();
        }
    }
}

/// <summary>
/// 解锁顶栏任务面板
/// </summary>
public class G_UnlockTaskBar : GuideFlow
{
    public G_UnlockTaskBar(int mid, string str) : base(mid, str)
    {

    }

    /// <summary>
    /// Takes no action and finishes immediately.
    /// </summary>
    protected override void Start()
    {
        OnFinish();
    }
}

/// <summary>
/// 监听船升级
/// </summary>
public class G_UpgradeShipLevel : GuideFlow
{
    /// <summary>
    /// Ship id from index 1 and target level from index 2 are handed to the marker.
    /// </summary>
    public G_UpgradeShipLevel(int mid, string str) : base(mid, str)
    {
        int shipId = Convert.ToInt32(_rawParams[1]);
        int lv = Convert.ToInt32(_rawParams[2]);
        M_UpgradeShipLevel.Mark(shipId, lv);
    }

    protected override void Start()
    {
        OnFinish();
    }

    public override void OnKill()
    {
        SingletonMark<M_UpgradeShipLevel>.Remove();

        //移除界面特效
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.SHIP_UPGRADE_LEVEL_BTN);
        if (null != eff)
        {
            eff.DestroyEffect();
        }

        var eff1 = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.SHIP_UPGRADE_LEVEL);
        if (null != eff1)
        {
            eff1.DestroyEffect();
        }
    }
}

/// <summary>
/// 打开快速任务列表
/// </summary>
public class G_OpenQuickMissionList : GuideFlow
{
    public G_OpenQuickMissionList(int mid, string str) : base(mid, str)
    {

    }

    protected override void Start()
    {
        OnFinish();
    }
}

/// <summary>
/// 场景切换
/// </summary>
public class G_EnterScene2 : GuideFlow
{
    private int _type;

    public G_EnterScene2(int mid, string str) : base(mid, str)
    {
        _type = Convert.ToInt32(_rawParams[1]);
    }

    /// <summary>
    /// Type 1 goes to World and type 2 to City, and only switches if the current scene differs. Any
    /// other value switches nothing, and the step still finishes.
    /// </summary>
    protected override void Start()
    {
        var gsm = _GameSceneManager.Instance;
        if (_type == 1)
        {
            if (gsm.CurrentScene.Name != "World")
            {
                gsm.SwitchScene("World");
            }
        }
        else if (_type == 2)
        {
            if (gsm.CurrentScene.Name != "City")
            {
                gsm.SwitchScene("City");
            }
        }

        OnFinish();
    }
}

/// <summary>
/// 根据aid打开指定 限时活动
/// </summary>
public class G_OpenActivity : GuideFlow
{
    int _aid;
    public G_OpenActivity(int mid, string str) : base(mid, str)
    {
        _aid = Convert.ToInt32(_rawParams[1]);
    }

    protected override void Start()
    {
        // Shows the activity calendar and then passes the activity id to its OnShow.
        DialogManager.Show<_D_ActCalendar>().OnShow(_aid);
        OnFinish();
    }
}

/// <summary>
/// 拉起顶栏任务列表
/// </summary>
public class G_RemindTask : GuideFlow
{
    public G_RemindTask(int mid, string str) : base(mid, str)
    {
    }

    protected override void Start()
    {
        TaskBar.Instance.ShowClickEffect();
        OnFinish();
    }
}

/// <summary>
/// 点击选中的任务
/// </summary>
public class G_ClickTaskBar : GuideFlow
{
    public G_ClickTaskBar(int mid, string str) : base(mid, str)
    {

    }

    protected override void Start()
    {
        // Uses this step's own mission id, Mid, to trigger the click on the task bar.
        MissionUtils.OnClickMission(Mid);
        OnFinish();
    }
}

/// <summary>
/// 船长上阵
/// </summary>
public class G_SetupCaptain : GuideFlow
{
    /// <summary>
    /// _rawParams[1] is passed straight to the marker as an integer.
    /// </summary>
    public G_SetupCaptain(int mid, string str) : base(mid, str)
    {
        M_SetupCaptain.Mark(Convert.ToInt32(_rawParams[1]));
    }

    protected override void Start()
    {
        OnFinish();
    }

    public override void OnKill()
    {
        SingletonMark<M_SetupCaptain>.Remove();
    }
}

public class G_MakeEquip : GuideFlow
{
    private int _eid;

    public G_MakeEquip(int mid, string str) : base(mid, str)
    {
        _eid = Convert.ToInt32(_rawParams[1]);

        M_MakeEquip.Mark(_eid);
    }

    protected override void Start()
    {
        OnFinish();
    }

    /// <summary>
    /// Clears one MAKE_EQUIPMENT effect plus all WEAR_EQUIPMENT and TRAIN_EQUIPMENT effects, since
    /// the make-equipment guide can lead into wearing or training.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_MakeEquip>.Remove();

        var effs = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.MAKE_EQUIPMENT);
        if (null != effs)
        {
            effs.DestroyEffect();
        }

        var effs2 = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.WEAR_EQUIPMENT);
        for (int i = 0; i < effs2.Count; i++ )
        {
            effs2[i].DestroyEffect();
        }

        var effs3 = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.TRAIN_EQUIPMENT);
        for (int i = 0; i < effs3.Count; i++)
        {
            effs3[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 雇佣机器人
/// </summary>
public class G_HireRobot : GuideFlow
{
    private int _type;

    public G_HireRobot(int mid, string str) : base(mid, str)
    {
        _type = Convert.ToInt32(_rawParams[1]);

        M_HireRobot.Mark(_type);
    }

    /// <summary>
    /// Only switches an already open dialog to its robot view: type 1 uses the command center and
    /// type 2 the tech center. It never opens the dialog, and other types do nothing. The step
    /// finishes in every case.
    /// </summary>
    protected override void Start()
    {
        switch (_type)
        {
            case 1:
                _D_CommandCenter dc = DialogManager.GetInstanceOfDialog<_D_CommandCenter>();
                if (null != dc && dc.IsShowing)
                {
                    dc._tab2.ShowRob();
                }
                break;

            case 2:
                _D_TechCenter tc = DialogManager.GetInstanceOfDialog<_D_TechCenter>();
                if (null != tc && tc.IsShowing)
                {
                    tc._tab2.ShowRob();
                }
                break;
        }

        OnFinish();
    }

    public override void OnKill()
    {
        SingletonMark<M_HireRobot>.Remove();
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.ROBOT_CLICK_FRAME);
        if (null != eff)
        {
            eff.DestroyEffect();
        }
        var eff1 = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.HIRE_ROBOT);
        if (null != eff1)
        {
            eff1.DestroyEffect();
        }
    }
}

/// <summary>
/// G_DrawShip
/// </summary>
public class G_DrawShip : GuideFlow
{
    private int _id;

     public G_DrawShip(int mid, string str) : base(mid, str)
    {
        // Ship id from index 1 is handed to the draw marker.
        _id = Convert.ToInt32(_rawParams[1]);
        M_DrawShip.Mark(_id);
    }

    protected override void Start()
    {
        OnFinish();
    }

    public override void OnKill()
    {
        SingletonMark<M_DrawShip>.Remove();
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.CM_INTELLIGENCE_SHIPS_ITEM_TAG);
        if(null != eff)
        {
            eff.DestroyEffect();
        }
        var eff1 =EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.SHIP_DRAW_DIAOPAYOUT);
        if(null != eff1)
        {
            eff1.DestroyEffect();
        }
        
    }
}

/// <summary>
/// G_Harvest
/// </summary>
public class G_Harvest : GuideFlow
{
    private int _pos;

     public  G_Harvest(int mid, string str) : base(mid, str)
    {
        _pos = Convert.ToInt32(_rawParams[1]);
        M_Harvest.Mark(_pos);
    }

    /// <summary>
    /// The step finishes only when the bubble tip invokes OnFinish, which is passed as the
    /// callback.
    /// </summary>
    protected override void Start()
    {
        _BuildingManager.Instance.FindBuildingUi(_pos).BubbleTip.CheckMissionGuideEffect(OnFinish);
    }

    public override void OnKill()
    {
        SingletonMark<M_Harvest>.Remove();
        var eff = EffectManager.FindEffectByTag<EffectDialogClickable>(GuideEffectTags.Harvest);
        if(null != eff)
        {
            eff.DestroyEffect();
        }
    }
}

/// <summary>
/// G_TechSpeedUp
/// </summary>
public class G_TechSpeedUp : GuideFlow
{
     public G_TechSpeedUp(int mid, string str) : base(mid, str)
    {
        M_TechSpeedUp.Mark();
    }

    /// <summary>
    /// Uses the building UI at fixed position 6 and finishes when its progress bar invokes
    /// OnFinish.
    /// </summary>
    protected override void Start()
    {
        _BuildingManager.Instance.FindBuildingUi(6).progressBar.CheckUpgradeProduceEffect(OnFinish);
    }

    public override void OnKill()
    {
        SingletonMark<M_TechSpeedUp>.Remove();
        var effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.GUIDE_QUEMEN_TECH);
        for(int i =0; i < effs.Count; i ++)
        {
            effs[i].DestroyEffect();
        }
        var effs2 = EffectManager.FindEffects<EffectDialogClickable>(1052);
        for(int i =0; i < effs2.Count; i ++)
        {
            effs2[i].DestroyEffect();
        }
    }
}

/// <summary>
/// 打开建筑
/// </summary>
public class G_OpenBuilding : GuideFlow
{
    private int _buildingPos;
    private int _tabIndex;

    /// <summary>
    /// _tabIndex stays 0 when the config gives no tab.
    /// </summary>
    public G_OpenBuilding(int mid, string str) : base(mid, str)
    {
        _buildingPos = int.Parse(_rawParams[1]);
        if (_rawParams.Length > 2)
        {
            _tabIndex = int.Parse(_rawParams[2]);
        }
    }

    /// <summary>
    /// Finishes even when no building item exists at the position, in which case nothing opens.
    /// </summary>
    protected override void Start()
    {
        var item = _BuildingManager.Instance.FindBuildingItem(_buildingPos);
        if (null != item)
        {
            item.OpenBuildingView(_tabIndex);
        }

        OnFinish();
    }
}

/// <summary>
/// G_TranCaptain
/// </summary>
public class G_TranCaptain : GuideFlow
{
     public G_TranCaptain(int mid, string str) : base(mid, str)
    {
       M_TrainCaptain.Mark( int.Parse(_rawParams[1]));
    }

    /// <summary>
    /// Waits for dialog-close events rather than polling; the marker was set in the constructor.
    /// </summary>
    protected override void Start()
    {
        EventCenter.Instance.DialogClose.AddListener(OnCaptainSystemClose);
    }

    /// <summary>
    /// Compares against the current _D_CaptainHome instance by reference. On a match it removes the
    /// listener before finishing, so later closes do not call OnFinish again.
    /// </summary>
    private void OnCaptainSystemClose(Dialog dialog)
    {
        if (DialogManager.GetInstanceOfDialog<_D_CaptainHome>() == dialog)
        {
            EventCenter.Instance.DialogClose.RemoveListener(OnCaptainSystemClose);

            OnFinish();
        }
    }

    public override void OnKill()
    {
        SingletonMark<M_TrainCaptain>.Remove();

        var effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.GUIDE_CAPTAIN_TRANC);
        for(int i =0;i< effs.Count; i ++)
        {
            effs[i].DestroyEffect();
        }
    }
}

public class G_OpenBuildingUpgrade : GuideFlow
{
    private int _buildingPos;

     public G_OpenBuildingUpgrade(int mid, string str) : base(mid, str)
    {
        _buildingPos = int.Parse(_rawParams[1]);
    }

    /// <summary>
    /// Opens the level-up view for the position and finishes without waiting.
    /// </summary>
    protected override void Start()
    {
        _BuildingManager.Instance.OpenBuildingLvUp(_buildingPos);
        OnFinish();
    }
}

/// <summary>
/// 打开分支任务页
/// </summary>
public class G_OpenBranchLineTask : GuideFlow
{
     public G_OpenBranchLineTask(int mid, string str) : base(mid, str)
    {
    }

    protected override void Start()
    {
        // Shows the mission dialog and passes 2 to its OnShow.
        DialogManager.Show<_D_Mission>().OnShow(2);
        OnFinish();
    }
}

public class G_ClickBtns : GuideFlow
{
    private int _btnTagId;
     public G_ClickBtns(int mid, string str) : base(mid, str)
    {
        _btnTagId = int.Parse(_rawParams[1]);
    }

    /// <summary>
    /// Unlike most steps, the marker is set in Start, so it is active only once the step has
    /// started.
    /// </summary>
    protected override void Start()
    {
        M_ClickBtn.Mark(_btnTagId);
        EventCenter.Instance.ClickGuideBtn.AddListener(AddListener);
    }

    /// <summary>
    /// Handler for guide-button clicks; only a click whose id equals _btnTagId finishes the step.
    /// </summary>
    private void AddListener(int id)
    {
        if (id == _btnTagId) { OnFinish(); }

    }

    /// <summary>
    /// Removes the marker and the listener, then destroys the clickable effects whose tag equals
    /// the button id.
    /// </summary>
    public override void OnKill()
    {
        SingletonMark<M_ClickBtn>.Remove();
        EventCenter.Instance.ClickGuideBtn.RemoveListener(AddListener);

        var effs = EffectManager.FindEffects<EffectDialogClickable>(_btnTagId);
        for (int i = 0; i < effs.Count; i++)
        {
            effs[i].DestroyEffect();
        }
    }
}

public class G_AheadStateMission : GuideFlow
{
     public G_AheadStateMission(int mid, string str) : base(mid, str)
    {
    }

    /// <summary>
    /// Marks the accept guide and waits for the _D_Country dialog to close before finishing.
    /// </summary>
    protected override void Start()
    {
        M_StateMissionAhead.Mark();
        EventCenter.Instance.DialogClose.AddListener(OnCountryClose);
    }

    /// <summary>
    /// Removes itself on the first close of the current _D_Country instance, so the step finishes
    /// only once.
    /// </summary>
    private void OnCountryClose(Dialog dialog)
    {
        if (DialogManager.GetInstanceOfDialog<_D_Country>() == dialog)
        {
            EventCenter.Instance.DialogClose.RemoveListener(OnCountryClose);

            OnFinish();
        }
    }

    public override void OnKill()
    {
        SingletonMark<M_StateMissionAhead>.Remove();
        var effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.GUIDE_STATEMISSION_ACCEPT);
        for(int i =0; i < effs.Count; i ++)
        {
            effs[i].DestroyEffect();
        }
    }
}

public class G_FinishStateMission : GuideFlow
{
     public G_FinishStateMission(int mid, string str) : base(mid, str)
    {
    }

    /// <summary>
    /// Same pattern as G_AheadStateMission, but uses the finish marker and the
    /// GUIDE_STATEMISSION_FINISH effects.
    /// </summary>
    protected override void Start()
    {
        M_StateMissionFinish.Mark();
        EventCenter.Instance.DialogClose.AddListener(OnCountryClose);
    }

    private void OnCountryClose(Dialog dialog)
    {
        if (DialogManager.GetInstanceOfDialog<_D_Country>() == dialog)
        {
            EventCenter.Instance.DialogClose.RemoveListener(OnCountryClose);

            OnFinish();
        }
    }

    public override void OnKill()
    {
        SingletonMark<M_StateMissionFinish>.Remove();
        var effs = EffectManager.FindEffects<EffectDialogClickable>(GuideEffectTags.GUIDE_STATEMISSION_FINISH);
        for(int i = 0; i < effs.Count; i ++)
        {
            effs[i].DestroyEffect();
        }
    }
}
