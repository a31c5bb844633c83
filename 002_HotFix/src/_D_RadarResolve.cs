/*
 * Lets the player pick up to six radars and dismantle them. The selection lives in the shared list
 * Uinfo.Instance.Radar._resolve: slot buttons open the radar chooser, the ChooseRadarFinish event
 * redraws the six slots from that list, and the place-all button fills the list with the first six
 * free radars. The dismantle button needs at least one radar. When any chosen radar has AlertNum
 * or more extra attributes, it asks for confirmation and then a password before calling
 * ResolveRadar. A reward with items plays a sound, clears the selection through OnShow and opens
 * the rewards dialog.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class _D_RadarResolve : Dialog
{
    private _ResolveItem[] _resolve;
    //放入雷达
    private UnityEngine.UI.Button _placeAll;
    //一键拆解
    private UnityEngine.UI.Button _resolveBtn;
    private UnityEngine.UI.Button _closeBtn;



    /// <summary>
    /// A chosen radar with at least this many extra attributes brings up the confirmation step.
    /// </summary>
    private const int AlertNum = 5;


    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.Delay;
        }
    }

    protected override void InitRef()
    {
        _closeBtn = transform.Find<UnityEngine.UI.Button>("CloseButton", true);
        _placeAll = transform.Find<UnityEngine.UI.Button>("Main/Main/Btn_place", true);
        _resolveBtn = transform.Find<UnityEngine.UI.Button>("Main/Main/Btn_resolve", true);



        // Six slots; AddRadars uses the same limit as a literal 6.
        _resolve = new _ResolveItem[]{new _ResolveItem(transform.Find("Main/Main/01")),
            new _ResolveItem(transform.Find("Main/Main/02")),
            new _ResolveItem(transform.Find("Main/Main/03")),
            new _ResolveItem(transform.Find("Main/Main/04")),
            new _ResolveItem(transform.Find("Main/Main/05")),
            new _ResolveItem(transform.Find("Main/Main/06"))};

        _resolveBtn.onClick.AddListener(() =>
            {
                bool confirm = false;
                List<P_RadarInfo> list = Uinfo.Instance.Radar._resolve;
                if (list.Count == 0)
                {
                    Alert.Ok(Lang.Get("您需要至少放置一个雷达"));
                    return;
                }

                // The loop does not stop early; one radar at or above AlertNum is enough to set
                // confirm.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i]._extraAttr.Count >= AlertNum)
                    {
                        confirm = true;
                    }
                }

                if (confirm)
                {
                    var alert = Alert.YesNo(string.Format(Lang.Get("当前拆解的雷达中存在至少{0}条属性的雷达，是否拆解"), AlertNum));
                    alert.SetYesButonText(Lang.Get("拆解"));
                    alert.SetYesCallback(() =>
                        {
                            alert.Close();
                            // The password check runs only after Yes, and ResolveRadar is called
                            // only from its callback.
                            Singleton<SaveLockInfo>.Instance.ImportantRadarPassword(() =>
                                {
                                    Uinfo.Instance.Radar.ResolveRadar((P_ResolveReward data) =>
                                        {
                                            // With an empty get_items nothing here changes the
                                            // slots or opens the rewards dialog.
                                            if (!string.IsNullOrEmpty(data.get_items))
                                            {
                                                AudioManager.Instace.PlaySound(AudioType.UI, 107, 1f);
                                                OnShow();
                                                DialogManager.Show<_D_ShowRewards>().OnShowRadar(data);
                                            }
                                        });
                                });

                        });
                    return;
                }


                // Without a high-attribute radar, the same reward handling runs with no prompt.
                Uinfo.Instance.Radar.ResolveRadar((P_ResolveReward data) =>
                    {
                        if (!string.IsNullOrEmpty(data.get_items))
                        {
                            AudioManager.Instace.PlaySound(AudioType.UI, 107, 1f);
                            OnShow();
                            DialogManager.Show<_D_ShowRewards>().OnShowRadar(data);
                        }
                    });

            });

    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        for (int i = 0; i < _resolve.Length; i++)
        {
            // Every slot opens the same chooser; which slot was pressed is not passed on.
            _resolve[i]._equip.onClick.AddListener(() =>
                {
                    DialogManager.Show<_D_RadarChoose>().OnShow();
                });
        }
        _placeAll.onClick.AddListener(AddRadars);
        // Refresh runs whenever ChooseRadarFinish is raised, redrawing the slots from the shared
        // list.
        AddEvent(EventCenter.Instance.ChooseRadarFinish, Refresh);
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        // The selection and the slots are cleared before sorting, so every showing starts empty.
        ClearAll();
        Uinfo.Instance.Radar.SortOrder();
    }

    public void Refresh()
    {
        var list = Uinfo.Instance.Radar._resolve;
        int resolveCount = list.Count;

        for (int i = 0; i < _resolve.Length; i++)
        {
            // Slots past the end of the list are cleared, and list entries past the sixth are not
            // shown.
            if (i >= resolveCount)
            {
                _resolve[i].Clear();
            }
            else
            {
                var info = list[i];
                _resolve[i].Refresh(info);
            }
        }
    }

    private void ClearAll()
    {
        // Slot views are reset only while the dialog is alive, but the shared list is cleared in
        // every case.
        if (IsAlive())
        {
            for (int i = 0; i < _resolve.Length; i++)
            {
                _resolve[i].Clear();

            }
        }
        Uinfo.Instance.Radar._resolve.Clear();
    }


    private void AddRadars()
    {
        var list = Uinfo.Instance.Radar.GetFreeRadarList();
        if (list.Count == 0)
        {
            Alert.Ok(Lang.Get("暂无雷达可拆解"));
            return;
        }
        var place = Uinfo.Instance.Radar._resolve;
        // Replaces the current selection rather than adding to it.
        place.Clear();
        for (int i = 0; i < 6 && i < list.Count; i++)
        {
            place.Add(list[i]);
        }

        Refresh();



    }


}
