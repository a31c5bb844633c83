/*
 * Shows the anti-addiction dialog in one of two modes: a rule view with the accumulated online
 * time, or a warning view chosen by the AntiAddiction singleton's curStep. ShowRule and ShowWaring
 * both go through UpdateUI, which sets the shared _showRule flag, switches panels and buttons,
 * then calls UpdateSecond once. After that, the TimePass handler calls UpdateSecond on each tick
 * while the dialog is showing. While rest time remains, closing the dialog quits the game instead.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_AntiAddiction : Dialog {
    private GameObject _tabRule;

    private GameObject _tabState1;
    private GameObject _tabState2;
    private Button _btnExit;
    private Button _btnGoOn;
    private Text _textTime;
    private Text _textRestTime;
    private Text _textDesc1;
    private Text _textDesc2;
    /// <summary>
    /// Starts true, so ticks before any Show call count as rule mode and leave the buttons alone.
    /// </summary>
    private bool _showRule = true;
    protected override void InitRef() {
        this._tabState1 = UguiExtension.Find<GameObject>(base.transform, "Main/Inf_01", true);
        this._tabState2 = UguiExtension.Find<GameObject>(base.transform, "Main/Inf_02", true);
        this._tabRule = UguiExtension.Find<GameObject>(base.transform, "Main/Inf_03", true);
        this._btnExit = UguiExtension.Find<Button>(base.transform, "Main/BtnExit", true);
        this._btnGoOn = UguiExtension.Find<Button>(base.transform, "Main/BtnGoOn", true);
        this._textTime = UguiExtension.Find<Text>(base.transform, "Main/Inf_03/TextTime3", true);
        this._textRestTime = UguiExtension.Find<JDText>(base.transform, "Main/Inf_02/TextRestTime", true);
        this._textDesc1 = UguiExtension.Find<Text>(base.transform, "Main/Inf_01/TextDesc1", true);
        this._textDesc2 = UguiExtension.Find<Text>(base.transform, "Main/Inf_02/TextDesc2", true);
    }
    public override bool IsFullScreen() {
        return false;
    }
    protected override void OnCreate() {
        this._btnExit.onClick.SetListener(delegate {
            Game.Instance.Quit();
        });
        this._btnGoOn.onClick.SetListener(delegate {
            this.Close();
        });
        // Returns early while the dialog is hidden, so a hidden dialog makes no text updates.
        TimeManager.Instance.TimePass += delegate(long ts) {
            if (!this.IsShowing) {
                return;
            }
            this.UpdateSecond(ts);
        };
    }
    public override void Close() {
        // Any remaining rest time turns closing into quitting. The go-on button also calls this,
        // so it can only dismiss the dialog once restTime reaches 0.
        if (Singleton<AntiAddiction>.Instance.info.restTime > 0) {
            Game.Instance.Quit();
            return;
        }
        base.Close();
    }
    public void ShowRule() {
        this.UpdateUI(true);
    }
    public void ShowWaring() {
        this.UpdateUI(false);
    }
    public void UpdateSecond(long ts) {
        AntiAddiction antiAddiction = Singleton<AntiAddiction>.Instance;
        int curStep = antiAddiction.curStep;
        // The online time is written on every call, rule mode included, because TextTime3 sits on
        // the rule panel.
        this._textTime.text = "当前累计在线 " + GLobal.TimeFormat((float)antiAddiction.info.olTime, false, true);
        // Buttons and the countdown are set here only in warning mode from step 5 up. At step 5,
        // while rest time is positive, this replaces the go-on button that UpdateUI showed with
        // the exit button.
        if (!this._showRule && curStep >= 5) {
            if (antiAddiction.info.restTime > 0) {
                this._textRestTime.text = GLobal.TimeFormat((float)antiAddiction.info.restTime, false, true) + "后可继续游戏";
                this._btnExit.gameObject.SetActive(true);
                this._btnGoOn.gameObject.SetActive(false);
                return;
            }
            this._textRestTime.text = "";
            this._btnExit.gameObject.SetActive(false);
            this._btnGoOn.gameObject.SetActive(true);
        }
    }
    private void UpdateUI(bool showRule) {
        this._showRule = showRule;
        int curStep = Singleton<AntiAddiction>.Instance.curStep;
        // Rule mode or step 0 shows the rule panel. Steps 4 and 5 show the first warning with
        // go-on only, and steps 6 and above show the second warning with exit only. Steps 1 to 3
        // in warning mode leave panels and buttons unchanged. The hour figure is curStep * 2, so
        // step 5 reads 10.
        if (showRule || curStep == 0) {
            this.BtnClose.gameObject.SetActive(true);
            this._btnExit.gameObject.SetActive(false);
            this._btnGoOn.gameObject.SetActive(false);
            this._tabRule.SetActive(true);
            this._tabState1.SetActive(false);
            this._tabState2.SetActive(false);
        } else if (curStep == 4 || curStep == 5) {
            this.BtnClose.gameObject.SetActive(false);
            this._btnExit.gameObject.SetActive(false);
            this._btnGoOn.gameObject.SetActive(true);
            this._tabRule.SetActive(false);
            this._tabState1.SetActive(true);
            this._tabState2.SetActive(false);
            this._textDesc1.text = string.Format("您已累计游戏超过{0}小时，请参考健康游戏指南，适度休息。", curStep * 2);
        } else if (curStep >= 6) {
            this.BtnClose.gameObject.SetActive(false);
            this._btnExit.gameObject.SetActive(true);
            this._btnGoOn.gameObject.SetActive(false);
            this._tabRule.SetActive(false);
            this._tabState1.SetActive(false);
            this._tabState2.SetActive(true);
            this._textDesc2.text = string.Format("您已累计游戏超过{0}小时，请参考健康游戏指南，适度休息，再进行游戏。", curStep * 2);
        }
        this.UpdateSecond(TimeManager.ServerTimestamp);
    }
}
