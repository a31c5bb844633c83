/*
 * Fills a fixed table of 11 rank rights by five rank columns from the ChiefRights config. Each row
 * is either a set of check markers or a set of numbers. `Awake` first binds the labels, the check
 * objects and the number texts by path. It then reads config ids 1 to 11 in row order and writes
 * each row's five job values into its column widgets. The table is filled only in `Awake`, and
 * nothing here updates it later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

//军衔任命权限
public class _OfficialTabPrivilege : TabViewBase
{
    /// <summary>
    /// Each check array holds the markers Check0 to Check4 of one row. The index is the display
    /// column, not the job number.
    /// </summary>
    private GameObject[] _modifyAnnounceChecks;
    private GameObject[] _onlineNoticeChecks;
    private GameObject[] _setApprovalChecks;
    private GameObject[] _approvalChecks;
    private GameObject[] _removeMemberChecks;
    private GameObject[] _appointChecks;
    private GameObject[] _crossDomainDeclare;

    /// <summary>
    /// One label per row, List/01 through List/11. Row n shows the note of config id n.
    /// </summary>
    private Text[] _rightNames;
    /// <summary>
    /// The numeric rows, List/03 to List/06, show raw config values as text instead of check
    /// markers.
    /// </summary>
    private Text[] _reduceActionPoint;
    private Text[] _translationCount;
    private Text[] _rebuildCount;
    private Text[] _freeGroupWarpCount;

    public override void Awake()
    {
        // The size 11 ties the rows to config ids 1 to 11. The second loop runs over this array's
        // length, so adding a row needs a longer array, a new path and a new switch case.
        this._rightNames = new Text[11]
        {
            transform.Find<Text>("List/01/Text"),
            transform.Find<Text>("List/02/Text"),
            transform.Find<Text>("List/03/Text"),
            transform.Find<Text>("List/04/Text"),
            transform.Find<Text>("List/05/Text"),
            transform.Find<Text>("List/06/Text"),
            transform.Find<Text>("List/07/Text"),
            transform.Find<Text>("List/08/Text"),
            transform.Find<Text>("List/09/Text"),
            transform.Find<Text>("List/10/Text"),
            transform.Find<Text>("List/11/Text")
        };

        _modifyAnnounceChecks = new GameObject[5];
        _onlineNoticeChecks = new GameObject[5];
        _setApprovalChecks = new GameObject[5];
        _approvalChecks = new GameObject[5];
        _removeMemberChecks = new GameObject[5];
        _appointChecks = new GameObject[5];
        _crossDomainDeclare = new GameObject[5];

        _reduceActionPoint = new Text[5];
        _translationCount = new Text[5];
        _rebuildCount = new Text[5];
        _freeGroupWarpCount = new Text[5];

        // Five columns per row. A missing Check path makes `Transform.Find` return null, and
        // reading `.gameObject` from it then throws.
        for (int i = 0, max = 5; i < max; ++i)
        {
            _modifyAnnounceChecks[i] = transform.Find($"List/01/Check{i}").gameObject;
            _onlineNoticeChecks[i] = transform.Find($"List/02/Check{i}").gameObject;
            _setApprovalChecks[i] = transform.Find($"List/07/Check{i}").gameObject;
            _approvalChecks[i] = transform.Find($"List/08/Check{i}").gameObject;
            _removeMemberChecks[i] = transform.Find($"List/09/Check{i}").gameObject;
            _appointChecks[i] = transform.Find($"List/10/Check{i}").gameObject;
            _crossDomainDeclare[i] = transform.Find($"List/11/Check{i}").gameObject;

            _reduceActionPoint[i] = transform.Find<Text>($"List/03/Num{i}");
            _translationCount[i] = transform.Find<Text>($"List/04/Num{i}");
            _rebuildCount[i] = transform.Find<Text>($"List/05/Num{i}");
            _freeGroupWarpCount[i] = transform.Find<Text>($"List/06/Num{i}");
        }

        var configs = _rightNames;
        for (int i = 0, max = configs.Length; i < max; ++i)
        {
            // Row index i reads config id i+1, so i = 0 reads id 1 and fills List/01.
            var rightConfig = Cfg.ChiefRights.GetChiefRightsById(i + 1);
            _rightNames[i].text = rightConfig.note;
            // Every case maps the columns as 0 to job0, 1 to job1, 2 to job2, 3 to job5 and 4 to
            // job3. Column 3 reads job5 and column 4 reads job3, and any new case must keep this
            // order.
            switch (i + 1)
            {
                // Rows 1, 2, 7 and 8 show a check only when the value is exactly 1. A value of 2
                // shows nothing in these rows.
                case 1:
                    _modifyAnnounceChecks[0].SetActive(rightConfig.job0 == 1);
                    _modifyAnnounceChecks[1].SetActive(rightConfig.job1 == 1);
                    _modifyAnnounceChecks[2].SetActive(rightConfig.job2 == 1);
                    _modifyAnnounceChecks[3].SetActive(rightConfig.job5 == 1);
                    _modifyAnnounceChecks[4].SetActive(rightConfig.job3 == 1);
                    break;
                case 2:
                    _onlineNoticeChecks[0].SetActive(rightConfig.job0 == 1);
                    _onlineNoticeChecks[1].SetActive(rightConfig.job1 == 1);
                    _onlineNoticeChecks[2].SetActive(rightConfig.job2 == 1);
                    _onlineNoticeChecks[3].SetActive(rightConfig.job5 == 1);
                    _onlineNoticeChecks[4].SetActive(rightConfig.job3 == 1);
                    break;
                case 3:
                    // Numeric rows print the raw value. For example, job5 = 3 shows "3" in column
                    // 3.
                    _reduceActionPoint[0].text = rightConfig.job0.ToString();
                    _reduceActionPoint[1].text = rightConfig.job1.ToString();
                    _reduceActionPoint[2].text = rightConfig.job2.ToString();
                    _reduceActionPoint[3].text = rightConfig.job5.ToString();
                    _reduceActionPoint[4].text = rightConfig.job3.ToString();
                    break;
                case 4:
                    _translationCount[0].text = rightConfig.job0.ToString();
                    _translationCount[1].text = rightConfig.job1.ToString();
                    _translationCount[2].text = rightConfig.job2.ToString();
                    _translationCount[3].text = rightConfig.job5.ToString();
                    _translationCount[4].text = rightConfig.job3.ToString();
                    break;
                case 5:
                    _rebuildCount[0].text = rightConfig.job0.ToString();
                    _rebuildCount[1].text = rightConfig.job1.ToString();
                    _rebuildCount[2].text = rightConfig.job2.ToString();
                    _rebuildCount[3].text = rightConfig.job5.ToString();
                    _rebuildCount[4].text = rightConfig.job3.ToString();
                    break;
                case 6:
                    _freeGroupWarpCount[0].text = rightConfig.job0.ToString();
                    _freeGroupWarpCount[1].text = rightConfig.job1.ToString();
                    _freeGroupWarpCount[2].text = rightConfig.job2.ToString();
                    _freeGroupWarpCount[3].text = rightConfig.job5.ToString();
                    _freeGroupWarpCount[4].text = rightConfig.job3.ToString();
                    break;
                case 7:
                    _setApprovalChecks[0].SetActive(rightConfig.job0 == 1);
                    _setApprovalChecks[1].SetActive(rightConfig.job1 == 1);
                    _setApprovalChecks[2].SetActive(rightConfig.job2 == 1);
                    _setApprovalChecks[3].SetActive(rightConfig.job5 == 1);
                    _setApprovalChecks[4].SetActive(rightConfig.job3 == 1);
                    break;
                case 8:
                    _approvalChecks[0].SetActive(rightConfig.job0 == 1);
                    _approvalChecks[1].SetActive(rightConfig.job1 == 1);
                    _approvalChecks[2].SetActive(rightConfig.job2 == 1);
                    _approvalChecks[3].SetActive(rightConfig.job5 == 1);
                    _approvalChecks[4].SetActive(rightConfig.job3 == 1);
                    break;
                // Rows 9, 10 and 11 show a check for any non-zero value, so a 2 still checks here,
                // unlike rows 1, 2, 7 and 8.
                case 9:
                    _removeMemberChecks[0].SetActive(rightConfig.job0 != 0);
                    _removeMemberChecks[1].SetActive(rightConfig.job1 != 0);
                    _removeMemberChecks[2].SetActive(rightConfig.job2 != 0);
                    _removeMemberChecks[3].SetActive(rightConfig.job5 != 0);
                    _removeMemberChecks[4].SetActive(rightConfig.job3 != 0);
                    break;
                case 10:
                    _appointChecks[0].SetActive(rightConfig.job0 != 0);
                    _appointChecks[1].SetActive(rightConfig.job1 != 0);
                    _appointChecks[2].SetActive(rightConfig.job2 != 0);
                    _appointChecks[3].SetActive(rightConfig.job5 != 0);
                    _appointChecks[4].SetActive(rightConfig.job3 != 0);
                    break;
                case 11:
                    _crossDomainDeclare[0].SetActive(rightConfig.job0 != 0);
                    _crossDomainDeclare[1].SetActive(rightConfig.job1 != 0);
                    _crossDomainDeclare[2].SetActive(rightConfig.job2 != 0);
                    _crossDomainDeclare[3].SetActive(rightConfig.job5 != 0);
                    _crossDomainDeclare[4].SetActive(rightConfig.job3 != 0);
                    break;
            }
        }
    }
}
