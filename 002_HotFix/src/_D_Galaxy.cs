/*
 * Shows a full-screen galaxy map whose buttons stand for areas, where the player picks an area and
 * enters it. OnShow stores the owning _Galaxy, hides every area and lock, places the selection tag
 * on the given area and a marker on the player's own area, and then asks the server for area
 * states. The reply shows areas in state 1 or 2 and adds lock overlays over state-1 areas of level
 * 0. Clicking an area moves the tag, and clicking the same area again, or pressing either enter
 * button, calls _Galaxy.Refresh with that index and closes the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Galaxy : Dialog
{
    #region Variables

    private Button[] _galaxies;
    private Button _btnReturnToGalaxy;
    private Button _btnEnterLeft;
    private Button _btnEnterRight;

    private Text _txtGalaxy;
    private Text _tagTxtLeft;
    private Text _tagTxtRight;
    private GameObject _tagLeft;
    private GameObject _tagRight;
    private GameObject _tagLeft_me;
    private GameObject _tagRight_me;
    private RectTransform _tagRoot_me;

    private GameObject _galaxyRoot;

    private Transform _btnLock0;
    List<Transform> _locks;

    private RectTransform _tagRoot;

    /// <summary>
    /// Area under the selection tag. A click on this same index enters the area instead of moving
    /// the tag.
    /// </summary>
    private int _clickIndex = 0;
    /// <summary>
    /// The player's own area, taken from WorldPosition; the "me" marker is hidden while the
    /// selection tag sits on it.
    /// </summary>
    private int _baseIndex = 0;
    List<int> dataList = new List<int>();
    /// <summary>
    /// Maps area index to the state from the last server reply; ClickArea reads it to refuse some
    /// areas.
    /// </summary>
    Dictionary<int, int> areaStates = new Dictionary<int, int>();


    private _Galaxy _myGalaxy;
    int _areaIndex;
    #endregion

    #region PropertyAccess

    #endregion

    #region Override

    protected override void InitRef()
    {

        _btnReturnToGalaxy = cuh.Get<Button>("_btnReturnToGalaxy");
        _btnEnterLeft = cuh.Get<Button>("_btnEnterLeft");
        _btnEnterRight = cuh.Get<Button>("_btnEnterRight");
        _txtGalaxy = cuh.Get<Text>("_txtGalaxy");
        _tagTxtLeft = cuh.Get<Text>("_tagTxtLeft");
        _tagTxtRight = cuh.Get<Text>("_tagTxtRight");
        _tagLeft = cuh.Get<Transform>("_tagLeft").gameObject;
        _tagRight = cuh.Get<Transform>("_tagRight").gameObject;
        _tagLeft_me = cuh.Get<Transform>("_tagLeft_me").gameObject;
        _tagRight_me = cuh.Get<Transform>("_tagRight_me").gameObject;
        _galaxyRoot = cuh.Get<Transform>("_galaxyRoot").gameObject;
        _tagRoot_me = cuh.Get<RectTransform>("_tagRoot_me");
        _tagRoot = cuh.Get<RectTransform>("_tagRoot");
        _btnLock0 = cuh.Get<Transform>("Lock");
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _galaxies = _galaxyRoot.GetComponentsInChildren<Button>();

        int index = 0;
        foreach (var item in _galaxies)
        {
            // Each listener needs its own copy of the index; capturing index itself would give
            // every button the final loop value.
            int _index = index;
            item.onClick.AddListener(() =>
            {
                ClickArea(_index);
            });
            index++;
        }

        _btnEnterLeft.onClick.AddListener(() =>
        {
            EnterArea();
        });

        _btnEnterRight.onClick.AddListener(() =>
        {
            EnterArea();
        });

        _btnReturnToGalaxy.onClick.AddListener(() =>
        {
            this.Close();
        });

        this.helpType = HelpType.StarMap;

        _locks = new List<Transform>();
    }
    private void EnterArea()
    {
        _myGalaxy.Refresh(_clickIndex);
        this.Close();
    }
    public void ClickArea(int areaIndex)
    {
        // A known area in state 0 or 1 whose level is 0 cannot be selected; areas with no state
        // entry pass this check.
        if (areaStates.ContainsKey(areaIndex))
        {
            // 1有人占领,0无人占领,2正在解放中
            if (areaStates[areaIndex] < 2)
            {
                if (WorldConfig.GetAreaLevel(areaIndex) == 0)
                {
                    return;
                }
            }
        }
        if (_clickIndex == areaIndex)
        {
            EnterArea();
            return;
        }
        // The tag takes the button's position, so button index and area index must follow the same
        // order as GetComponentsInChildren returns them.
        this._tagRoot.anchoredPosition3D = _galaxies[areaIndex].GetComponent<RectTransform>().anchoredPosition3D;
        _tagTxtLeft.text = Cfg.CastleName.GetAreaName(areaIndex);
        _tagTxtRight.text = Cfg.CastleName.GetAreaName(areaIndex);

        _clickIndex = areaIndex;

        _tagRight.SetActive(false);
        _tagLeft.SetActive(false);

        // The label side depends on the x position. At x = -350 the right-hand label shows, and at
        // x = 0 the left-hand one does.
        if (this._tagRoot.anchoredPosition3D.x < -200)
        {
            _tagRight.SetActive(true);
        }
        else
        {
            _tagLeft.SetActive(true);
        }

        if (_clickIndex == _baseIndex)
        {
            this._tagRoot_me.gameObject.SetActive(false);
        }
        else
        {
            this._tagRoot_me.gameObject.SetActive(true);
        }
    }
    private void SetBaseArea()
    {
        this._tagRoot_me.anchoredPosition3D = _galaxies[_baseIndex].GetComponent<RectTransform>().anchoredPosition3D;

        _tagRight_me.SetActive(false);
        _tagLeft_me.SetActive(false);

        if (this._tagRoot_me.anchoredPosition3D.x < -200)
        {
            _tagRight_me.SetActive(true);
        }
        else
        {
            _tagLeft_me.SetActive(true);
        }
    }
    private void SetDefaultArea()
    {
        // Setting -1 makes sure the following ClickArea places the tag instead of taking the
        // same-area path and entering.
        _clickIndex = -1;
        _baseIndex = WorldPosition.GetPlayerAreaIndex();
        ClickArea(_areaIndex);
        SetBaseArea();
    }

    #endregion

    #region Notification

    public void OnShow(_Galaxy _galaxy, int areaIndex)
    {
        this._myGalaxy = _galaxy;
        _areaIndex = areaIndex;
        _txtGalaxy.text = Cfg.CastleName.GetAreaName(areaIndex);
        this.SetDefaultArea();
        foreach (var item in _galaxies)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in _locks)
        {
            item.gameObject.SetActive(false);
        }
        // The request is answered later, so the SetDefaultArea call above checks areaStates from
        // the previous reply, or an empty map on the first showing.
        Rpc.Send<string>("getViewMapPos", null, (string data) => {
            this.dataList.Clear();
            this.areaStates.Clear();
            // The reply is a flat list of area and state pairs. For example, "3,1,5,2" gives area
            // 3 the state 1 and area 5 the state 2. A piece that is not an integer makes int.Parse
            // throw.
            string[] _list = data.Split(',');
            foreach (var c in _list)
            {
                dataList.Add(int.Parse(c));
            }
            JDDebug.Dump(dataList, "getViewMapPos");
            int lockCount = 0;
            // An odd trailing value is ignored by the pair count. A repeated area id makes
            // Dictionary.Add throw, and areas in state 0 or missing from the reply stay hidden.
            for (int i = 0; i < dataList.Count / 2; i++)
            {
                int first = dataList[i * 2];
                int second = dataList[i * 2 + 1];
                areaStates.Add(first, second);
                // 1有人占领,0无人占领,2正在解放中
                if (second == 1)
                {
                    _galaxies[first].gameObject.SetActive(true);
                    if (WorldConfig.GetAreaLevel(first) == 0)
                    {
                        // The lock pool grows on demand and copies are reused on later showings.
                        // lockCount counts the locks used in this reply.
                        if (lockCount >= _locks.Count)
                        {
                            _locks.Add(GameObject.Instantiate(_btnLock0));
                            _locks[lockCount].SetParent(_galaxyRoot.transform, false);
                        }
                        _locks[lockCount].gameObject.SetActive(true);
                        _locks[lockCount].localPosition = _galaxies[first].transform.localPosition;
                        lockCount++;
                    }
                }
                else if (second == 2)
                {
                    // Areas in state 2 are shown without a lock overlay, whatever their level.
                    _galaxies[first].gameObject.SetActive(true);
                }
            }
        }, null, true);
    }
    
    #endregion

}
