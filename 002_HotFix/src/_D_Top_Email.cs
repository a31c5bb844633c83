/*
 * Full-screen mail reader that creates each of five tab views only when first needed, from a
 * prefab named MailTab1 to MailTab5, and shows only the one that fits the mail. OnShow(P_Mail)
 * chooses the tab from the mail config and keeps the mail so the delete event can act on it. The
 * detail and star destroyer entry points show data passed in directly and clear the kept mail; the
 * scout entry point leaves it unchanged. Deleting first offers to unlock a locked mail, then
 * checks for unclaimed prizes before confirming, deleting and closing the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class _D_Top_Email : Dialog {
    private Text _textTime;
    private Text _textEmail;

    private P_Mail _mailInfo;
    /// <summary>
    /// Indexed 0 to 4 by tab; a slot stays null until GetMailTabByIndex first builds that tab.
    /// </summary>
    private MailTab[] _content;
    private Transform _btnClose;
    private JDText _textTip;

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }
    public override bool IsFullScreen() {
        return true;
    }

    protected override void InitRef() {
        _content = new MailTab[5];
        _textTime = transform.Find<Text>("Top_inf/Text_Time");
        _textEmail = transform.Find<Text>("Title_Main/Text_title");
        _btnClose = transform.Find("CloseBtn");
        _textTip = transform.Find<JDText>("Bottom_inf/Text");

    }
    protected override void OnCreate() {

	    helpType = HelpType.Mail;
        // Fills in a lock limit of 20 mails and a storage limit of 60.
        _textTip.text = Lang.Get("邮件锁定上限为{0}封，存放上限为{1}封", 20, 60);
        AddEvent(EventCenter.Instance.DeleteCurrentMail, DeleteCurrentEmail);
    }
    void ShowContent(int index) {
        // Tab 3 is the private-mail view and gets its own title; every other tab uses the plain
        // mail title.
        if (index == 3) {
            _textEmail.text = Lang.Get("私人邮件");
        } else {
            _textEmail.text = Lang.Get("邮件");
        }
        _textTip.gameObject.SetActive(true);
        HideOtherMailType(index);
        MailTab tab = GetMailTabByIndex(index);
        tab.SetVisible(true);
        tab.OnShow(_mailInfo);
    }
    public void OnShow(int mid) {
        // 私人邮件匹配
        P_Mail info = Uinfo.Instance.Mail.FindMailByMid(mid, true);
        // When no mail matches the id, the dialog alerts and closes instead of showing anything.
        if (info == null) {
            Alert.Ok(Lang.Get("找不到这封邮件"));
            Close();
            return;
        }
        OnShow(info);
    }
    public void OnShow(P_Mail info) {
        _mailInfo = info;
        _textTime.gameObject.SetActive(true);
        var t = info.ts.ToServerDateTime();
        // Four-digit year, then month, day, hour, minute and second each padded to two digits.
        _textTime.text = string.Format( Lang.Get("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}"),t.Year,t.Month, t.Day, t.Hour, t.Minute, t.Second );
        cfg_mail cfg = Cfg.Mail.GetData(info.mtype);
        // Order decides ties: config id 170 comes first, then scout mail, then config type 1, then
        // star destroyer mail, and anything else falls to tab 2. A scout mail whose config type is
        // 1 therefore opens tab 1.
        if (cfg.id == 170) {
            ShowContent(3);
        } else if (Cfg.Mail.IsScoutMail(info.mtype)) {
            ShowContent(1);

        } else if (cfg.type == 1) {
            ShowContent(0);
        } else if (Cfg.Mail.IsStarDestroyerMail(info.mtype)) {
            ShowContent(4);
        } else {
            ShowContent(2);
        }
        // Opening an unread mail marks it read on the server.
        if (info.isread == 0) {
            Uinfo.Instance.Mail.SetRead(info.mid, info.sid);
        }
    }
    public void OnShowByDetail(P_MailDetail detailInfo, bool isPirateBattle = false, int mid = 0) {
        // Detail reports always use tab 2 and leave _mailInfo null.
        int type = 2;
        _mailInfo = null;
        _textTime.gameObject.SetActive(true);
        _textTime.text = detailInfo.ts.ToServerDateTime().ToString(CultureInfo.CurrentCulture);
        HideOtherMailType(type);
        // Pirate battle details get their own title and hide the tip line.
        if (isPirateBattle) {
            _textEmail.text = Lang.Get("交战详情");
            _textTip.gameObject.SetActive(false);
        }
        else {
            _textTip.gameObject.SetActive(true);
            _textEmail.text = Lang.Get("邮件");
        }
        var tab = (_MailTab3)GetMailTabByIndex(type);
        tab.SetVisible(true);
        tab.OnShowByDetail(detailInfo, isPirateBattle, mid);
    }

    public void OnShowStarDestroyer(P_StarDestroyerMail detailMail) {
        int type = 4;
        _mailInfo = null;
        _textTime.gameObject.SetActive(true);
        _textTime.text = detailMail.ts.ToServerDateTime().ToString(CultureInfo.CurrentCulture);
        HideOtherMailType(type);
        var tab = (_MailTab5)GetMailTabByIndex(type);
        tab.SetVisible(true);
        tab.OnShowStarDestroyer(detailMail);
    }

    public void OnShowScout(P_SpyMail info) {
        int type = 1;
        // The scout view hides the time line and keeps whatever _mailInfo was set before.
        _textTime.gameObject.SetActive(false);
        HideOtherMailType(type);
        var tab = (_MailTab2)GetMailTabByIndex(type);
        tab.SetVisible(true);
        tab.OnShowScout(info);
    }

    void HideOtherMailType(int index) {
        for (int i = 0; i < _content.Length; i++) {
            // Tabs never built are skipped; every built tab is hidden except the requested index.
            if (_content[i] != null) {
                _content[i].SetVisible(i == index);
            }
        }
    }

    /// <summary>
    /// Handler for the delete event. A locked mail is unlocked on the server first, with
    /// CheckDeleteMail passed as the unlock callback so the prize check runs after the unlock.
    /// </summary>
    void DeleteCurrentEmail() {
        if (_mailInfo == null) {
            throw new Exception("delete Btn should not enable click cause no P_Mail info");
        }
        if (_mailInfo.is_lock != 0) {
            _AlertYesNo alert = Alert.YesNo(Lang.Get("邮件强制保护中，是否先取消保护？"));
            alert.SetYesCallback(() => {
                alert.Close();
                Singleton<MailInfo>.Instance.UnLock(_mailInfo.mid, _mailInfo.sid, CheckDeleteMail);
            });
        } else {
            CheckDeleteMail();
        }
    }

    /// <summary>
    /// Three outcomes: a prize that can be taken and needs cost asks whether to delete and give it
    /// up; any other prize that can be taken blocks deletion with an alert; no prize asks a plain
    /// confirmation. Both confirmations delete, close the alert and close this dialog.
    /// </summary>
    void CheckDeleteMail() {
        // 是否领奖
        if (_mailInfo.CanGetPrize()) {
            // 是否需要领取
            if (_mailInfo.NeedCost()) {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("当前奖励仍未领取，删除邮件将会放弃奖励，确定么？"));
                alert.SetYesCallback(() => {
                    DeleteMail();
                    alert.Close();
                    Close();
                });
            } else {
                Alert.Ok(Lang.Get("这封邮件尚未领取奖励，不能删除"));
            }
        } else {
            _AlertYesNo alert = Alert.YesNo(Lang.Get("是否删除此邮件？"));
            alert.SetYesCallback(() => {
                DeleteMail();
                alert.Close();
                Close();
            });
        }
    }

    void DeleteMail() {
        // The box id comes from the mail type and is sent with the mail in the delete request.
        int boxid = Cfg.Mail.SysOrNormal(_mailInfo.mtype);
        Game.Instance.AudioManager.PlaySound(AudioType.Effect, 20);
        Uinfo.Instance.Mail.DeleteOne(_mailInfo, boxid);
    }

    MailTab GetMailTabByIndex(int i) {
        if (_content[i] != null) {
            return _content[i];
        }
        // Prefab names are 1-based: index 0 loads MailTab1 and index 4 loads MailTab5.
        int type = i + 1;
        GameObject go = (GameObject)Instantiate(JDResources.Load<GameObject>("MailTab" + type), transform);
        // Moving the close button to the last sibling keeps it drawn above the newly added tab.
        _btnClose.SetAsLastSibling();
        MailTab tab;
        switch (i) {
            case 0:
                tab = new _MailTab1(go.transform);
                break;
            case 1:
                tab = new _MailTab2(go.transform);
                break;
            case 2:
                tab = new _MailTab3(go.transform);
                break;
            case 3:
                tab = new _MailTab4(go.transform);
                break;
            case 4:
                tab = new _MailTab5(go.transform);
                break;
            default:
                throw new Exception("can't create mailtype =_MailTab" + i);
        }
        _content[i] = tab;
        return tab;
    }
    public override void OnDestroy() {
        base.OnDestroy();
        // Tabs are made with new rather than as components, so each one built is told of the
        // destroy explicitly.
        for (int i = 0; i < _content.Length; i++) {
            if (_content[i] != null) {
                _content[i].OnDestroy();
            }
        }
    }
}
