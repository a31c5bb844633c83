/*
 * Shows a captain's quality panel: the name tinted by quality, an optional special skill row, the
 * level cap gained from the next quality, a hint on where more patches come from, and owned versus
 * needed patches. Clicking the special skill item opens a skill tip dialog and highlights the
 * skill. The highlight stays until the tip closes, OnShow runs again or this dialog closes, and
 * each of these calls SetSelected(0).
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_CaptainQua:  Dialog
{
    Image _imgCaptainHead;
    JDText _textCaptainName;
    JDText _textSpecialSkill;
    JDText _textDesc1;
    JDText _textDesc2;
    Image _patchImg;
    Text _patchText;
    _CaptainSkillItem2 _quaSkill;

    int _cid;

    protected override void InitRef()
    {
        _imgCaptainHead = transform.Find<Image>("Main/Icon/Img_icon");
        _textCaptainName = transform.Find<JDText>("Main/Name/TextName");
        _textSpecialSkill = transform.Find<JDText>("Main/SpecialSkill/TextType");
        _textDesc1 = transform.Find<JDText>("Main/Inf/Content1/Text");
        _textDesc2 = transform.Find<JDText>("Main/Inf/Content2/Text");
        _patchImg = transform.Find<Image>("Main/Inf/Patch/Icon/Img_icon");
        _patchText = transform.Find<Text>("Main/Inf/Patch/TextCount");
    }


    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _quaSkill = new _CaptainSkillItem2(transform.Find("Main/SpecialSkill/SkillItem"),
            delegate (int cid, int sid) 
            { ClickSkillCallback(cid, sid);  }
		);
    }

    public void OnShow(int cid) {

        _cid = cid;
        int qua = Singleton<CaptainInfo>.Instance.GetCaptainQua(cid);
        int quaMax = Cfg.Captain.GetCaptainQuaMax(cid);
        int lv = Singleton<CaptainInfo>.Instance.GetCaptainLv(_cid);
        _textCaptainName.text = string.Format("<Color={0}>{1}</Color>", _ColorConfig.GetQuaColorText(qua), Cfg.Captain.GetCaptainName(cid));
        _imgCaptainHead.sprite = Cfg.Captain.GetCaptainPhoto(cid, 0);
        //特殊技能
        int specialSkilId = Cfg.Captain.GetCaptainSpecailSkillId(cid);
        // A skill id of 0 means no special skill, so the whole row is hidden.
        if (specialSkilId == 0)
        {
            _textSpecialSkill.transform.parent.gameObject.SetActive(false);
        }
        else {
            _textSpecialSkill.transform.parent.gameObject.SetActive(true);
            // The text is cleared first, so a skill quality of 0 or below leaves it empty. Quality
            // 1 gets the guaranteed wording and anything higher gets the chance wording.
            _textSpecialSkill.text = "";
            int specialSkilAwardQua = Singleton<CaptainInfo>.Instance.GetSkillQua(cid, specialSkilId);
            if (specialSkilAwardQua == 1)
            {
                _textSpecialSkill.text = Lang.Get("每次突破训练获得{0}枚舰长勋章", specialSkilAwardQua);
            }
            else if (specialSkilAwardQua > 1)
            {
                _textSpecialSkill.text = Lang.Get("每次突破训练有几率获得{0}枚舰长勋章", specialSkilAwardQua);
            }
            _quaSkill.Refresh(cid, specialSkilId); 
        }

        //勋章
        var patchId = Cfg.Captain.GetCaptainPatchId(cid);
        _patchImg.sprite = Cfg.Item.GetItemIcon(patchId);

        //等级上限
        int nextQua = qua + 1;
        // At or past the max quality there is no next cap, so both texts show the top state.
        if (quaMax <= qua)
        {
            _textDesc1.text = Lang.Get("品质已提升至上限");
            _patchText.text = "Max";
        }
        else {
            int nextQuaLimit = Cfg.Captain.GetCaptainLvLimitByQua(nextQua);
            if (Cfg.Captain.IsCaptainFree(cid))
            {
                _textDesc1.text = Lang.Get("进阶后舰长等级上限提升至{0}", nextQuaLimit);
            }
            else {
                // Non-free captains below quality 4 get a fixed message instead of the cap
                // computed for the next quality.
                if (qua < 4)
                {
                    _textDesc1.text = Lang.Get("将舰长进阶至金色品质可提升等级上限至40");
                }
                else {
                    _textDesc1.text = Lang.Get("进阶后舰长等级上限提升至{0}", nextQuaLimit);
                }
            }
        }
        
        var captainData = Cfg.Captain.GetCaptainData(_cid);
        // Types 1, 0 and 2 each pick a source hint; any other type leaves the text from a previous
        // show unchanged.
        if (captainData.put_in_type == 1)
        {//礼包
            _textDesc2.text = string.Format("<Color=#00CCFFFF>{0}</Color>", Lang.Get("可通过购买礼包获得更多勋章"));
        }
        else if (captainData.put_in_type == 0)
        {//突破训练
            _textDesc2.text = string.Format("<Color=#00CCFFFF>{0}</Color>", Lang.Get("可通过突破训练获得更多勋章"));
        }
        else if(captainData.put_in_type == 2)
        {//女舰长
            _textDesc2.text = string.Format("<Color=#00CCFFFF>{0}</Color>", Lang.Get("可通过解码女舰长获得更多勋章"));
        }


        // This overwrites the text set in the max branch above. A cost of 0 or less means no
        // further step; otherwise, for example, 12 owned of 20 needed shows 12/20 with the owned
        // part in green.
        var patchSelfNeed = Cfg.Captain.GetQuaUpPathCost(_cid,qua);
        if (patchSelfNeed <= 0){
            _patchText.text = "Max";
        }
        else {
            var patchOwn = Singleton<BagInfo>.Instance.GetItemCount(patchId);
            _patchText.text =string.Format("<Color=#00ff33ff>{0}</Color>/{1}",patchOwn, patchSelfNeed);
        }
        CloseSkillTips();
    }
    public override void Close()
    {
        base.Close();
        CloseSkillTips();
    }
    void ClickSkillCallback(int cid, int sid)
    {
        // The tip gets a close callback that clears the highlight, and the clicked skill is
        // highlighted only after the tip is shown.
        DialogManager.Show<_D_Top_CaptainSkillTip>().Init(()=> { CloseSkillTips(); }).Show(cid, sid,false);
        _quaSkill.SetSelected(sid);
    }
    void CloseSkillTips()
    {
        _quaSkill.SetSelected(0);
    }
}
