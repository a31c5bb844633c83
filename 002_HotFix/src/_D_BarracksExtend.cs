/*
 * Offers one extra production or recruiting queue for a building. OnShow must receive the
 * building's ProduceTeamInfo and P_ProduceItem before the buy button is used, since the handler
 * reads both. The handler checks the queue limit, asks for confirmation with the price, then
 * checks the currency with ItemHelper.IsCountEnough. It then calls IncreaseTeam and closes this
 * dialog. IncreaseTeam's callback refreshes an open _D_RobotFactory.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_BarracksExtend : Dialog
{

    #region Inspector
    private Text _currentTeamNum;
    private Text _currentRobotFactoryCap;

    private Text _addTeamNum;
    private Text _addRobotFactoryCap;

    private Button _buyTeam;
    private Text _needMoney;
    #endregion

    #region 数据
    P_ProduceItem _info;
    ProduceTeamInfo _produce;
    #endregion
    public override bool IsFullScreen()
    {
        return false;
    }
    #region UI逻辑
    protected override void InitRef()
    {
        _currentTeamNum = FindText("Main/Main/Text_01/Text_01");
        _currentRobotFactoryCap = FindText("Main/Main/Text_01/Text_02");

        _addTeamNum = FindText("Main/Main/Text_02/Text_01");
        _addRobotFactoryCap = FindText("Main/Main/Text_02/Text_02");

        _buyTeam = FindButton("Main/ButtonBuy");
        _needMoney = FindText("Main/ButtonBuy/Text");
    }

    protected override void OnCreate()
    {
        InitButton();
    }
    #endregion

    public void OnShow(ProduceTeamInfo produce, P_ProduceItem info)
    {
        _produce = produce;
        _info = info;
        // Buffed capacity, shown on both lines; the increase comes from config for the next added
        // queue at this building position.
        var cap =  Singleton<BuffInfo>.Instance.GetRealRobotCap(_produce);
        _currentTeamNum.text = string.Format(Lang.Get("当前募兵队列：{0}"), _produce.GetTotalTeamNum());
        _currentRobotFactoryCap.text = string.Format(Lang.Get("兵营容量上限：{0}"), cap);

        // The +1 line shows the current total with the increase as a fixed green suffix.
        _addTeamNum.text = string.Format(Lang.Get("募兵队列：{0}<Color=#00ff00ff>+1</Color>"), _produce.GetTotalTeamNum());
        _addRobotFactoryCap.text = string.Format(Lang.Get("兵营容量：{0} <Color=#00ff00ff>+{1}</Color>"), cap, Cfg.RobotFactory.GetRobotIncreaseCap(_produce.AddedProduceListNum, _info.building_pos));
        _needMoney.text = _produce.GetIncreaseTeamPrice().ToString();
    }
    private void InitButton()
    {
        _buyTeam.SetListener( () =>
        {
            // AddedProduceListNum counts queues already bought; at MaxIncreasedTeamNum an alert
            // replaces the confirmation.
            if (_produce.AddedProduceListNum >= _produce.MaxIncreasedTeamNum)
            {
                Alert.Ok(Lang.Get("已经扩展到最大数目了！"));
                return;
            }
            var strText = string.Format(Lang.Get("是否花费{0}氪晶购买一个生产队列?"), _produce.GetIncreaseTeamPrice());
            string teamTipStr = Lang.Get("生产队列+1");
            // Robot factory buildings get recruiting wording; other buildings keep the production
            // wording.
            if (Cfg.Building.IsRobotFactory(_info.building_pos))
            {
                strText = string.Format(Lang.Get("是否花费{0}氪晶购买一个征兵队列?"), _produce.GetIncreaseTeamPrice());
                teamTipStr = Lang.Get("征兵队列+1");
            }
            var tip = Alert.YesNo(strText);
            tip.SetYesCallback(() =>
            {
                // The price is checked again on confirm, against item id 10; when short, the
                // confirmation just closes.
                if (ItemHelper.IsCountEnough(10, _produce.GetIncreaseTeamPrice()))
                {
                    tip.Close();
                    _produce.IncreaseTeam(() =>
                    {
                        MessageManager.Show(teamTipStr);
                        _D_RobotFactory dialog = DialogManager.GetInstanceOfDialog<_D_RobotFactory>();
                        if (dialog != null)
                        {
                            dialog.OnTeamIncreased();
                            dialog.OnShow(_info.building_pos);
                        }
                    });
                    // This dialog closes right after IncreaseTeam is called, without waiting for
                    // its callback; the callback uses only the captured _info, teamTipStr and the
                    // looked-up _D_RobotFactory.
                    if (DialogManager.IsDialogShown("_D_BarracksExtend"))
                    {
                        DialogManager.CloseDialog<_D_BarracksExtend>();
                    }
                }
                else
                {
                    tip.Close();
                }
            });
        });
    }
}
