/*
 * A panel that suggests one way to raise power after a battle and jumps there when Go is pressed.
 * OnShow picks the rebel state for the battle's stage, stores its power_up entry and the callback,
 * and fills the texts. The Go handler branches on the entry's id to open the stages, ship factory
 * or tech center dialog, or to enter the world map. Close only invokes the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class _PromotePowerUi : JDBehaviour
{
    private Text _tittle;
    private Image _iconImg;
    private Text _contentText;
    private Button _goBtn;
    private System.Action _callback;

    /// <summary>
    /// The power_up id of the chosen rebel state; 0 means no entry.
    /// </summary>
    private int _wid;
    P_Rebel_state _rebelInfo;
    cfg_rebel_power_up _info;

    public override void Awake()
    {
        _tittle = transform.Find<JDText>("TypeName/Image/TextName", true);
        _iconImg = transform.Find<Image>("TypeName/Icon/Image", true);
        _contentText = transform.Find<JDText>("TypeName/Detail/Cotent/TextName", true);
        _goBtn = transform.Find<Button>("ButtonGo", true);

        InitListener();
    }

    private void InitListener()
    {
        _goBtn.onClick.SetListener(() =>
        {
            // With no entry, id is 0, which falls through to the tech center branch.
            int id = _info != null ? _info.id : 0;
            if (id == 1)
            {
                var _d = DialogManager.Show<_D_Stages>();
                _d.OpenAndShowSweep(-1, 0.5f, null);
                Close();
            }
            else if (id == 2)
            {
                //逃出囚牢 跳转战舰工厂
                var _d = DialogManager.Show<_D_ShipFactory>();
                _d.OnShow();
                Close();
            }
            else if (id == 3)
            {
                // 提升赫尔墨斯号战力伙伴 弹出光明大陆
                AudioManager.Instace.PlaySound(AudioType.UI, 9);
                // When the battle contrast dialog is open, it is told not to return to its
                // previous scene before the world map is entered.
                var contrast = DialogManager.GetInstanceOfDialog<_D_BattleContrast>();
                if (contrast != null)
                {
                    contrast.DontReturnBeforScene();
                }

                WorldConfig.WorldController.EnterWorld(false, 0);
                Close();
            }
            else if (id == 4)
            {
                //秦兵虚影 打开已经占领的据点
                //如果没有据点 打开所在区域的NPC星球
                Rpc.Send<List<P_StatePlanet>>("getStatePlanetInfo", null, (list) => {
                    // 关闭战争对比
                    var contrast = DialogManager.GetInstanceOfDialog<_D_BattleContrast>();
                    if (contrast != null)
                    {
                        contrast.DontReturnBeforScene();
                    }

                    System.Random ran = new System.Random();
                    //当数量大于0
                    if (list.Count > 0)
                    {
                        Close();
                        // Next(0, Count) returns an index from 0 up to Count - 1, so any held
                        // planet can be picked.
                        int randomIndex = ran.Next(0, list.Count);
                        var _info = list[randomIndex];
                        WorldConfig.WorldController.EnterWorld(false, _info.castle_id);
                    }
                    else
                    {
                        //没有据点的时候 随机打开所在区域的NPC星球
                        int playerAreaIndex = WorldPosition.GetPlayerAreaIndex();
                        // With no held planets, a second request asks for the NPC planets of the
                        // player's area.
                        Rpc.Send("getAreaMap", Json.ToJsonString(playerAreaIndex, PlanetTypeID.GetTypeID(PlanetType.NPC)), (List<P_getAreaMap> data) =>
                        {
                            // Close runs even when the area list is empty; in that case the world
                            // map is not entered.
                            Close();
                            if (data.Count>0)
                            {
                                int randomIndex = ran.Next(0, data.Count);
                                WorldConfig.WorldController.EnterWorld(false, data[randomIndex].planet_id);
                            }
                        });
                    }
                });
            }
            else if (id == 5)
            {
                // 普通关卡
                var stageDlg = DialogManager.Show<_D_Stages>();
                stageDlg.OnShow(-1, 0.5f, null);
                Close();
            }
            else 
            {
                // 跳转科技中心
                var techCenterDlg = DialogManager.Show<_D_TechCenter>();
                techCenterDlg.OnShow(6);
                Close();
            }
        });
    }
    public void OnShow(P_Battle battleLog, System.Action callback = null)
    {
        // The rebel state list is indexed from 0 while mid starts at 1, so mid 1 reads element 0.
        _rebelInfo = StageInfo.Instance.RebelStatesInfo[battleLog.mid-1];
        _wid = _rebelInfo.power_up; 
        _callback = callback;

        // With a zero power_up, _info is cleared and the texts are not repainted.
        _info = null;
        if (_wid!= 0)
        {
            _info = Cfg.Rebel.GetPowerUp(_wid);
            _tittle.text = _info.type_name;
            _contentText.text = _info.name;
            _iconImg.sprite = Cfg.Rebel.GetPowerUpIcon(_wid);
        }

    }

    /// <summary>
    /// The callback is optional; with none given, Close does nothing.
    /// </summary>
    private void Close()
    {
        if (_callback != null)
        {
            _callback();
        }
    }

}
