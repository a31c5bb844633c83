/*
 * Tab that combines the research list, the current-research panel and a robot banner. Awake must
 * run first, since it builds the three sub-views from the Study, Studying and Banner children that
 * OnCreate and OnShow use. OnShow refreshes all three. Refresh skips the robot panel. The robot
 * panel is also refreshed when construction finishes at building position 6.
 */
using System.Security;
using UnityEngine;

public class _TechCenterTab2 : TabViewBase
{
        [Tooltip("研究")]
        private _TechCenterStudy _study;
        [Tooltip("研究中")]
        public _TechCenterStudying _studying;
        private RobotPanel _robotPanel;

        public override void Awake()
        {
                base.Awake();
                _study = new _TechCenterStudy(transform.Find("Study"));
                _studying = new _TechCenterStudying(transform.Find("Studying"));
                _robotPanel = new RobotPanel(transform.Find("Banner"));
        }

        public override void OnCreate()
        {
                _study.OnCreate();
                _studying.OnCreate();
                EventCenter.Instance.ConstructingFinish.AddListener((P_BuildingTeamInfo info) =>
                {
                        if (info.building_pos == 6)
                        {
                                ShowRob();
                        }
                });
        }

        public override void OnShow()
        {
                _study.Refresh();
                _studying.OnShow();
                ShowRob();
        }

        public void Refresh()
        {
                _study.Refresh();
                _studying.OnShow();
        }

        public void ShowRob()
        {
                _robotPanel.OnShow(BuffBotType.TechRobot);
        }
}
