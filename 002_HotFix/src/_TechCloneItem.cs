/*
 * One card in a ship's tech-clone list. OnCreate caches the child widgets, so it has to run before
 * Init. Init fills the card from a cfg_ship_tech_clone row and the given activation state. It then
 * picks one of two card heights from how many lines the condition text needs and moves the button
 * to the card's bottom edge. Clicking the activate button calls ShipYard.ActiveTechClone, but only
 * while the state is Unlock.
 */
using UnityEngine;
using UnityEngine.UI;


public class _TechCloneItem : ListItem
{
        private GameObject _objActived;
        private Text _textActived;

        private GameObject _objNotReach;
        private Text _textNotReach;

        private Button _btnActive;
        private Text _textName;
        private Text _textConditions;
        private Text[] _textAttri;
        /// <summary>
        /// Card and background height when the condition text fits on one line.
        /// </summary>
        private readonly int NormalHeight = 232;
        /// <summary>
        /// Height used when the condition text needs more than one line.
        /// </summary>
        private readonly int ScaleHeight = 252;
        private RectTransform _rect;
        private RectTransform _rectBg;
        private Transform _buttonTrans;

        private TechCloneStateType _activeState;
        private cfg_ship_tech_clone _shipTechClone;
        /// <summary>
        /// Set true when a quality requirement exists and the ship has disable_update_star set. The
        /// name then shows progress regardless of quality.
        /// </summary>
        private bool IsReformToMax;
        public void Init(cfg_ship_tech_clone techclone, TechCloneStateType activeState)
        {
                _activeState = activeState;
                _shipTechClone = techclone;
                this._objActived.SetActive(_activeState == TechCloneStateType.Actived);
                var shipInfo = Uinfo.Instance.ShipYard.FindShip(techclone.ship_id);
                // A need_qua of 0 means no quality requirement. In that case IsReformToMax is not
                // reset, but that case already passes the progress check below.
                if( techclone.need_qua == 0)
                {
                        _textActived.text = Lang.Get("已激活");
                        _textNotReach.text = Lang.Get("未达成");
                }
                else
                {
                        IsReformToMax = false;
                        _textActived.text = Lang.Get("已达成");
                        // The not-reached label depends on disable_update_star: 0 keeps the
                        // standard label, and any other value uses the alternative label and sets
                        // IsReformToMax.
                        if(shipInfo.disable_update_star == 0)
                        {
                                 _textNotReach.text = Lang.Get("未达成");
                        }else
                        {
                                _textNotReach.text = Lang.Get("未激活"); 
                                IsReformToMax = true;
                        }
                }
                
                // Only one state widget shows for each known state: the activate button for
                // Unlock, the not-reached overlay for Lock, and the actived object for Actived.
                _btnActive.gameObject.SetActive(_activeState == TechCloneStateType.Unlock);
                this._objNotReach.SetActive(_activeState == TechCloneStateType.Lock);
                if(techclone.need_qua == 0 || IsReformToMax || techclone.need_qua <= shipInfo.qua)
                {
                        // The required count is 0 when TechCloneConditions has no entry for this
                        // id. For example, a need of 3 with 1 finished renders "Name (1/3)".
                        int unlockNeedCount = Cfg.ShipTechClone.TechCloneConditions.ContainsKey(techclone.id)?Cfg.ShipTechClone.TechCloneConditions[techclone.id].needNum:0;
                        _textName.text = string.Format(Lang.Get("{0} ({1}/{2})"),
                        techclone.name, Singleton<ShipYardInfo>.Instance.GetTechCloneFinishState(techclone.id),
                        unlockNeedCount);
                }else
                {
                        _textName.text = techclone.name;
                }
                _textConditions.text = techclone.desc;

                var attri = techclone.GetAttri();
                // All four attribute texts are cleared first, so leftover values from an earlier
                // Init do not stay on a reused card.
                for (int i = 0, lenth = _textAttri.Length; i < lenth; i++)
                {
                        _textAttri[i].text = "";
                }
                int atrriIndex = 0;
                foreach (var item in attri)
                {
                        this._textAttri[atrriIndex].text = string.Format(Lang.Get("{0} <Color={2}>+{1}</Color>"),
                                        Cfg.Ship.ShipAttributeName[item.Key], item.Value, "#00ff66ff");
                        atrriIndex++;
                }
                // The line count is estimated as preferredHeight divided by one line's height. For
                // example, fontSize 20 and lineSpacing 1 give 21, and preferredHeight 44 gives 2
                // lines, which selects the 252 height.
                if(Mathf.FloorToInt(_textConditions.preferredHeight/(_textConditions.fontSize + _textConditions.lineSpacing)) > 1)
                {
                
                        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x , ScaleHeight);
   
                        _rectBg.sizeDelta = new Vector2(_rectBg.sizeDelta.x , ScaleHeight);
                }
                else
                
                {
                        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x , NormalHeight);
                        
                        _rectBg.sizeDelta = new Vector2(_rectBg.sizeDelta.x , NormalHeight);
                        
                }
                // Centres the button on the card's lower edge, giving y = -116 or -126.
                _buttonTrans.localPosition = new Vector3(_buttonTrans.localPosition.x , -_rect.sizeDelta.y/2 , 0);
                
                
        }

        private void ActiveTechClone()
        {
                if(_activeState != TechCloneStateType.Unlock)return;
                Uinfo.Instance.ShipYard.ActiveTechClone(_shipTechClone.ship_id,_shipTechClone.id);
        }

        public override void OnCreate()
        {
                _objActived = transform.Find("Actived").gameObject;
                _textActived = transform.FindText("Actived/Text");
                _objNotReach = transform.Find("Button/UnActive").gameObject;
                _textNotReach = transform.FindText("Button/UnActive/Text");
                _btnActive = transform.FindButton("Button/Button");
                _btnActive.onClick.AddListener(ActiveTechClone);
                _textName = transform.FindText("Name");
                _textConditions = transform.FindText("Condition");
                _textAttri = new Text[4];
                _textAttri[0] = transform.FindText("Inf_Text/Text1");
                _textAttri[1] = transform.FindText("Inf_Text/Text2");
                _textAttri[2] = transform.FindText("Inf_Text/Text3");
                _textAttri[3] = transform.FindText("Inf_Text/Text4");
                _rect = transform.GetComponent<RectTransform>();
                _rectBg = transform.Find<RectTransform>("Bg");
                _buttonTrans = transform.Find("Button");
        }
}
