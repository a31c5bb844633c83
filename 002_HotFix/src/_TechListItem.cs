/*
 * One row of the tech research list. OnCreate caches the widgets and wires two buttons that open
 * _D_Top_Research for the row's tech, the check button passing false as its second argument.
 * Refresh stores the cfg_tech row those buttons use, fills name, level, description, progress and
 * icon, and toggles the buttons from the production team at the current building position.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TechListItem : ListItem
{
        [Tooltip("科技名称")]
        private Text _textTechName;
        [Tooltip("科技描述")]
        private Text _textTechDesc;
        [Tooltip("科技研究阶段")]
        private Text _textTechStep;
        [Tooltip("科技icon")]
        private Image _imgTech;
        [Tooltip("科技研究按钮")]
        private Button _btnResearch;
        [Tooltip("查看详情")]
        private Button _btnCheck;
        [Tooltip("新推荐")]
        private GameObject _newRecom;
        private cfg_tech _info;
        public override void OnCreate()
        {
                _textTechName = transform.Find<Text>("Busy/TextTechName");
                _textTechDesc = transform.Find<Text>("Busy/TextTechDesc");
                _textTechStep = transform.Find<Text>("Busy/TextTechStep");
                _imgTech = transform.Find<Image>("Busy/Icon/Icon");
                _btnResearch = transform.Find<Button>("Busy/Btn_02");
                _btnCheck = transform.Find<Button>("Busy/Btn_03");
                _newRecom = transform.Find("New").gameObject;

                _btnResearch.onClick.AddListener(() =>
                {
                        DialogManager.Show<_D_Top_Research>().OnShow(_info);
                });

                _btnCheck.onClick.AddListener(() =>
                {
                        DialogManager.Show<_D_Top_Research>().OnShow(_info, false);
                });
        }

        public void Refresh(cfg_tech tech)
        {
                _info = tech;
                // Renders as the tech name plus " Lv." and the tech level, for example "Name
                // Lv.3".
                _textTechName.text = string.Format(Lang.Get("{0} Lv.{1}"),
                Cfg.Tech.GetTechName(_info.tid), tech.tlv);
                int step = Uinfo.Instance.Tech.GetCurrentStep(tech.tid);
                _textTechDesc.text = Cfg.Tech.GetTechDesc(_info.tid);
                // Progress is the player's current step out of totalstep, for example 2/5.
                _textTechStep.text = string.Format(Lang.Get("研究进度: {0}/{1}"), step, tech.totalstep);
                _imgTech.sprite = Cfg.Tech.GetTechIcon(tech.tid);
                // True when the production team at _D_TechCenter._curBuildingPos is not free. The
                // research button shows in that case and the check button otherwise.
                var studying = !((TechProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(_D_TechCenter._curBuildingPos)).IsFreeByPos(_D_TechCenter._curBuildingPos);
                _btnResearch.gameObject.SetActive(studying);
                _btnCheck.gameObject.SetActive(!studying);
                _newRecom.SetActive(Singleton<TechInfo>.Instance.GetTechState(tech.tid) == 2);

                // The research button is registered with ExposedUI, together with this row's tech
                // id, on every Refresh.
                ExposedUI.Expose(new S_ResearchItemBtn(_btnResearch, _info.tid));
        }
}
