/*
 * Shows the wreckage dialog for the fixed base id 3. It switches between a progress view (UI_01,
 * Bg_01) while accumulated wreckage is below the configured cost, and a reform view (UI_02, Bg_02)
 * once WreckageInfo.IsEnough reports enough. OnCreate resolves the child references and then wires
 * the listeners. OnShow sets _curBaseId and refreshes the progress and the view choice, and the
 * UpdateWreckage event reruns OnShow so an open dialog follows data changes. The buy button
 * forwards the _sum and _need cached by UpdateProgress, so OnShow must have run before it is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Wreckage : Dialog
{
    private GameObject _ui1;
    private GameObject _ui2;
    private GameObject _bg1;
    private GameObject _bg2;

    private Slider _slider;
    private Text _progressText;
    private Button _buyBtn;
    private Text _descText1;

    private Text _descText2;
    private Button _reformBtn;

    private int _curBaseId;

    /// <summary>
    /// Cached by UpdateProgress and passed unchanged to _D_BuyWreckageItem when the buy button is
    /// clicked.
    /// </summary>
    private int _sum;
    private int _need;

    private Button _closeBtn;

    public override bool IsFullScreen() { return false; }

    protected override void InitRef()
    {
        _ui1 = transform.Find<GameObject>("UI_01", true);
        _ui2 = transform.Find<GameObject>("UI_02", true);
        _bg1 = transform.Find<GameObject>("Bg/Bg_01", true);
        _bg2 = transform.Find<GameObject>("Bg/Bg_02", true);

        _slider = transform.Find<Slider>("UI_01/Slider", true);
        _progressText = transform.Find<JDText>("UI_01/ProgressText", true);
        _buyBtn = transform.Find<Button>("UI_01/Button", true);
        _descText1 = transform.Find<JDText>("UI_01/DescText", true);

        _descText2 = transform.Find<JDText>("UI_02/Scroll View/Viewport/DescText", true);
        _reformBtn = transform.Find<Button>("UI_02/Button", true);
        _closeBtn = transform.Find<Button>("CloseButton", true);
    }

    protected override void OnCreate()
    {
        InitRef();
        InitListener();
    }

    private void InitListener()
    {
        // Reruns the whole OnShow on every wreckage update, so counts, slider and the choice of
        // view are all rebuilt.
        EventCenter.Instance.UpdateWreckage.AddListener(() =>
        {
            OnShow();
        });

        _buyBtn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_BuyWreckageItem>().OnShow(_sum, _need);
        });

        // The command center level is checked before the commander level, both against config
        // entry 3. Each failure shows an alert whose callback closes this dialog. Only when both
        // checks pass is RequestReform sent, with Close as its completion callback.
        _reformBtn.onClick.SetListener(() =>
        {
            int dest = 3;
            int main_id = Cfg.Wreckage.GetData(dest).main_lv;
            int user_lv = Cfg.Wreckage.GetData(dest).user_lv;
            if (Singleton<BuildingInfo>.Instance.GetBuildingLv((int)BuildingID.Command_Center) < main_id)
            {
                Alert.Ok(string.Format(Lang.Get("改造需要主基地指挥中心等级{0}"), main_id)).SetCallback(Close);
                return;
            }
            if (Uinfo.Instance.Player.Info.ulevel < user_lv)
            {
                Alert.Ok(string.Format(Lang.Get("改造需要指挥官等级{0}"), user_lv)).SetCallback(Close);
                return;
            }

            Singleton<WreckageInfo>.Instance.RequestReform(dest, Close);
        });

        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// _curBaseId must be set before UpdateProgress because that method reads it to look up the
    /// cost.
    /// </summary>
    public void OnShow()
    {
        _curBaseId = 3;
        UpdateProgress();
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (Singleton<WreckageInfo>.Instance.IsEnough(_curBaseId))
        {
            _ui1.SetActive(false);
            _ui2.SetActive(true);
            _bg1.SetActive(false);
            _bg2.SetActive(true);
            _descText2.text = Cfg.Wreckage.GetWreckageDeac(_curBaseId);
        }
        else
        {
            _ui1.SetActive(true);
            _ui2.SetActive(false);
            _bg1.SetActive(true);
            _bg2.SetActive(false);
            // The progress bar is only visible in this branch, so it is refreshed again before the
            // progress view is shown.
            UpdateProgress();
            _descText1.text = Cfg.Wreckage.GetWreckageDeac2(_curBaseId);
        }
    }

    /// <summary>
    /// The owned count is read for dest 3 and the cost for _curBaseId, which OnShow also sets to 3.
    /// Example: sum 40 and need 100 give slider 0.4 and the key "40/100". The 1f factor forces
    /// float division, since integer division would give 0.
    /// </summary>
    private void UpdateProgress()
    {
        int dest = 3;
        _sum = Singleton<WreckageInfo>.Instance.GetTotolCount(dest);
        _need = Cfg.Wreckage.GetCostWreckage(_curBaseId);
        string key = _sum.ToString() + "/" + _need.ToString();
        _slider.value = _sum * 1f / _need;
        _progressText.text = string.Format(Lang.Get("残骸积累进度 {0}"), key);
    }
}
