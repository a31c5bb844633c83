/*
 * Lets the player pick a crystal production recipe in the workshop and start it. Three quality
 * buttons (_btnType 3, 4, 5) switch between groups of 3, 2 and 1 recipe cards. A row of up to six
 * material icons shows which bag materials would cover the need, and a produce button submits the
 * choice. Refreshes flow OnShow → SetQuaButton → RefreshProduceMode → RefreshCostMat, and a card
 * click re-enters through OnSelectTeamType. The shared selection lives in _btnType and
 * _chooseTeamType. OnShow supplies _info, _type and _produceInfo, so it must run before produce is
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#pragma warning disable 109

internal class _WorkShopCombatCrystalSelect : JDBehaviour
{
  private Button[] _btnsCrystal;

  /// <summary>
  /// The selected (index 0) and unselected (index 1) sprites are read from the green and yellow
  /// buttons' prefab images in Awake, before any refresh changes them.
  /// </summary>
  private Sprite[] _spBtnSelect;
  private GameObject[] _objModeRoot;
  private _CrystalProduceMode[] _produceModes3;
  private _CrystalProduceMode[] _produceModes2;
  private _CrystalProduceMode[] _produceModes1;
  private _CrystalCostMatItem[] _costMatItems;
  private Button _btnProduce;

  /// <summary>
  /// Holds a WorkShopTimeCrystalBtnType value. _btnType - 3 is the index into _btnsCrystal and
  /// _objModeRoot.
  /// </summary>
  private int _btnType;
  /// <summary>
  /// The team_type of the chosen recipe. RefreshCostMat uses it as the config key, and it is passed
  /// on when production starts.
  /// </summary>
  private int _chooseTeamType;
  private P_ProduceItem _info;
  private WorkshopProduceType _type;
  private MatProduceInfo _produceInfo;

  public override void Awake()
  {
    _btnsCrystal = new Button[3]
    {
      transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonGreen"),
      transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonYellow"),
      transform.Find<Button>("Menu/Scroll View/Viewport/Content/ButtonRed"),
    };

    _spBtnSelect = new Sprite[2]
    {
      _btnsCrystal[0].image.sprite,
      _btnsCrystal[1].image.sprite,
    };

    _objModeRoot = new GameObject[3]
    {
      transform.Find("Button01").gameObject, transform.Find("Button02").gameObject,
      transform.Find("Button03").gameObject,
    };

    // Card counts per group are fixed: type 5 has one card, type 4 two, type 3 three.
    // RefreshProduceMode indexes these arrays by config row, so config must not return more rows
    // for a type than it has cards.
    _produceModes3 = new _CrystalProduceMode[1]
    {transform.Find("Button03/Button_01").gameObject.AddBehaviour<_CrystalProduceMode>()};

    _produceModes2 = new _CrystalProduceMode[2]
    {
      transform.Find("Button02/Button_01").gameObject.AddBehaviour<_CrystalProduceMode>(),
      transform.Find("Button02/Button_02").gameObject.AddBehaviour<_CrystalProduceMode>()
    };

    _produceModes1 = new _CrystalProduceMode[3]
    {
      transform.Find("Button01/Button_01").gameObject.AddBehaviour<_CrystalProduceMode>(),
      transform.Find("Button01/Button_02").gameObject.AddBehaviour<_CrystalProduceMode>(),
      transform.Find("Button01/Button_03").gameObject.AddBehaviour<_CrystalProduceMode>()
    };

    // Six icons are the most materials a recipe can list. RefreshCostMat indexes them by each
    // material's position after sorting.
    _costMatItems = new _CrystalCostMatItem[6]
    {
      transform.Find("Icon/01").gameObject.AddBehaviour<_CrystalCostMatItem>(),
      transform.Find("Icon/02").gameObject.AddBehaviour<_CrystalCostMatItem>(),
      transform.Find("Icon/03").gameObject.AddBehaviour<_CrystalCostMatItem>(),
      transform.Find("Icon/04").gameObject.AddBehaviour<_CrystalCostMatItem>(),
      transform.Find("Icon/05").gameObject.AddBehaviour<_CrystalCostMatItem>(),
      transform.Find("Icon/06").gameObject.AddBehaviour<_CrystalCostMatItem>()
    };
    _btnProduce = transform.Find<Button>("Button");

    // Each quality button plays the click sound and switches quality, which resets the chosen
    // recipe. It then redraws the cards and the material row.
    _btnsCrystal[0].onClick.SetListener((() =>
    {
      var f = AudioType.Button01;
      var f1 = 110;
      var f2 = 1f;
      var f3 = 0f;
      var f4 = 0f;
      var f5 = 1f;
      var f6 = true;
      AudioManager.Instace.PlaySound(f, f1, f2, f3, f4, f5, f6);


      SetQuaButton(WorkShopTimeCrystalBtnType.ButtonGreen);
      RefreshProduceMode();
    }));
    _btnsCrystal[1].onClick.SetListener(() =>
    {
      AudioManager.Instace.PlaySound(AudioType.Button01, 110, 1f, 0f, 0f, 1f, true);
      SetQuaButton(WorkShopTimeCrystalBtnType.ButtonYellow);
      RefreshProduceMode();
    });
    _btnsCrystal[2].onClick.SetListener(() =>
    {
      AudioManager.Instace.PlaySound(AudioType.Button01, 110, 1, 0, 0, 1, true);
      SetQuaButton(WorkShopTimeCrystalBtnType.ButtonRed);
      RefreshProduceMode();
    });

    // Sends an empty bag item (id 0, count 0) with the chosen team_type and _info.id. Produce and
    // ResetProduce go through AddProduceTeam and refresh the workshop dialog via OnShow(-1). Every
    // other type goes through AddPreProduceTeam and refreshes _tab4 instead. Both paths close the
    // selection dialog in the callback.
    _btnProduce.onClick.AddListener((() =>
    {
      Game.Instance.AudioManager.PlaySound(AudioType.Button01, 8, 1f, 0f, 0f, 1f, true);
      var itemInBag = new P_ItemInBag()
      {
        itemid = 0,
        count = 0
      };
      if (_type == WorkshopProduceType.ResetProduce || _type == WorkshopProduceType.Produce)
      {
        _produceInfo.AddProduceTeam(itemInBag, _chooseTeamType, _info.id, _type,
          (() =>
          {
            var D = DialogManager.GetInstanceOfDialog<_D_Workshop>();
            if (D != null)
            {
              D.OnShow(-1);
            }

            DialogManager.CloseDialog<_D_WorkshopSelect>();
          }));
      }
      else
      {
        _produceInfo.AddPreProduceTeam(itemInBag, _chooseTeamType, _info.id, _type,
          (() =>
          {
            var D = DialogManager.GetInstanceOfDialog<_D_Workshop>();
            if (D != null)
            {
              D._tab4.OnShow(28, false);
            }

            DialogManager.CloseDialog<_D_WorkshopSelect>();
          }));
      }
    }));
  }

  /// <summary>
  /// Button i tests unlock for quality i + 3 and is hidden when that quality is locked. For
  /// example, _btnType 4 makes index 1 (yellow) take sprite 0, and the other buttons take sprite 1.
  /// </summary>
  private void RefreshQuaBtns()
  {
    var select = _btnType - 3;
    for (int i = 0; i < _btnsCrystal.Length; i++)
    {
      var quaType = i + 3;
      _btnsCrystal[i].gameObject.SetActive(Cfg.Mat.IsBtnTypeUnlock(quaType));
      _btnsCrystal[i].image.sprite = select == i ? _spBtnSelect[0] : _spBtnSelect[1];
    }
  }

  /// <summary>
  /// Shows only the card group for the current quality and fills one card per config row. Each card
  /// gets the current team_type so it can mark itself, and its click leads back to
  /// OnSelectTeamType.
  /// </summary>
  private void RefreshProduceMode()
  {
    var lv = Singleton<BuildingInfo>.Instance.GetBuildingLv((int) BuildingType.Workshop);
    _CrystalProduceMode[] pmodes;
    switch (_btnType)
    {
      case 3:
        pmodes = _produceModes1;
        break;
      case 4:
        pmodes = _produceModes2;
        break;
      case 5:
        pmodes = _produceModes3;
        break;
      default:
        pmodes = null;
        break;
    }

    for (int i = 0; i < _objModeRoot.Length; i++)
    {
      _objModeRoot[i].SetActive(i == _btnType - 3);
    }

    var datas = Cfg.Mat.GetDatasByBtnType(_btnType);
    for (int i = 0; i < datas.Count; i++)
    {
      var d = datas[i];
      pmodes[i].Refresh(d, _chooseTeamType,
        (int i1) => { OnSelectTeamType(i1); });
    }

    RefreshCostMat();
  }

  /// <summary>
  /// Materials are sorted by bag count, largest first, and the need is taken from each in turn. For
  /// example, a need of 10 with counts 7, 5, 2 takes 7, then 3, then 0, so the first two icons are
  /// checked and the third is masked. Produce becomes clickable only when the bag covers the whole
  /// need.
  /// </summary>
  private void RefreshCostMat()
  {
    var selectMode = Cfg.Mat.GetData(_chooseTeamType);
    List<int> costMatIds = selectMode.product_need_material.Split(',')
      .Select(int.Parse).ToList();
    int totalCount = selectMode.product_need_material_num;
   costMatIds.Sort((a, b) =>
    {
      var ca = Singleton<BagInfo>.Instance.GetItemCount(a);
      var cb = Singleton<BagInfo>.Instance.GetItemCount(b);
      if (ca != cb)
      {
        return cb.CompareTo(ca);
      }

      return 0;
    });
    // Hides every icon first, so icons past this recipe's material count don't keep the last
    // recipe's state.
    for (int i = 0; i < _costMatItems.Length; i++)
    {
      _costMatItems[i].Hide();
    }

    for (int i = 0; i < costMatIds.Count; i++)
    {
      int costCount = 0;
      int itemId = costMatIds[i];
      if (totalCount > 0)
      {
        costCount = (int) Math.Min(Singleton<BagInfo>.Instance.GetItemCount(itemId), totalCount);
        totalCount -= costCount;
      }

      _costMatItems[i].Refresh(itemId, costCount > 0);
    }

    _btnProduce.interactable = totalCount <= 0;
  }

  /// <summary>
  /// Looks up the workshop's production team as a MatProduceInfo. Every show starts on the green
  /// quality.
  /// </summary>
  public void OnShow(P_ProduceItem info, WorkshopProduceType type)
  {
    _info = info;
    _type = type;
    _produceInfo =
      Singleton<ProduceManager>.Instance.GetProduceTeam((int) BuildingType.Workshop) as MatProduceInfo;
    SetQuaButton(WorkShopTimeCrystalBtnType.ButtonGreen);

    RefreshProduceMode();
  }

  /// <summary>
  /// A locked quality falls back to 3 for the buttons and the card group. Changing quality always
  /// resets the chosen recipe to the lowest-level entry returned by config.
  /// </summary>
  private void SetQuaButton(int btnType)
  {
    this._btnType = btnType;
    if (!Cfg.Mat.IsBtnTypeUnlock(btnType))
    {
      _btnType = 3;
    }

    _chooseTeamType = Cfg.Mat.GetLowestLevelByBtnType(btnType).team_type;
    RefreshQuaBtns();
  }

  /// <summary>
  /// A full redraw is needed so the card selected before loses its sprite and the material row
  /// follows the new recipe.
  /// </summary>
  private void OnSelectTeamType(int teamType)
  {
    _chooseTeamType = teamType;
    RefreshProduceMode();
  }
}

/// <summary>
/// One recipe card. Refresh stores the config row and the callback. A click forwards team_type only
/// when the workshop level is at least blv_need, the same test that shows the mask.
/// </summary>
internal class _CrystalProduceMode : JDBehaviour
{
  private JDText _textModeName;
  private Image _iconCostCatalyzer;
  private JDText _textCostCatalyzer;
  private JDText _textCostMat;
  private JDText _textCostTime;
  private JDText _textGetCrystal;
  private Button _btnSelect;

  private GameObject _objBlock;
  private JDText _textBlockDesc;
  private Sprite[] _spBtnSelect;

  private cfg_work_shop _data;
  private bool _selected;
  private Action<int> _callback;

  public override void Awake()
  {
    _textModeName = transform.Find<JDText>("Title/Text");
    _textCostCatalyzer = transform.Find<JDText>("1/Text");
    _textCostMat = transform.Find<JDText>("2/Text");
    _textCostTime = transform.Find<JDText>("3/Text");
    _textGetCrystal = transform.Find<JDText>("4/Text/Icon/TextGetCount");
    _objBlock = transform.Find<GameObject>("Mask");
    _textBlockDesc = transform.Find<JDText>("Mask/Text");
    _btnSelect = transform.GetComponent<Button>();

    // Index 0 is the selected look and index 1 the unselected one, as used at the end of Refresh.
    _spBtnSelect = new Sprite[2]
    {
      JDResources.Load<Sprite>("Image/img_196_01"),
      JDResources.Load<Sprite>("Image/img_196"),
    };

    _btnSelect.onClick.AddListener((() =>
    {
      var lv = Singleton<BuildingInfo>.Instance.GetBuildingLv((int) BuildingType.Workshop);
      if (lv >= _data.blv_need)
      {
        _callback(_data.team_type);
      }
    }));
  }

  public void Refresh(cfg_work_shop data, int selectTeamType, Action<int> onSelect)
  {
    _data = data;
    _selected = selectTeamType == _data.team_type;
    _callback = onSelect;

    // The last digit of team_type picks the mode name; for example, a team_type ending in 4 picks
    // the second label. Any digit other than 3, 4 or 5 leaves the text from the previous Refresh.
    var rate = _data.team_type % 10;
    switch (rate)
    {
      case 3:
        _textModeName.text = Lang.Get("常规生产");
        break;
      case 4:
        _textModeName.text = Lang.Get("集中生产");
        break;
      case 5:
        _textModeName.text = Lang.Get("扩大化生产");
        break;
    }

    // Only the first item parsed from product_need is shown. The count is drawn in 00ffcc when the
    // bag holds enough and in red otherwise; for example, holding 2 of 5 shows a red "2/5".
    var costCrystalItem = GlobalUtils.ParseItem(_data.product_need)[0];
    var costCrystalCount = Singleton<BagInfo>.Instance.GetItemCount(costCrystalItem.id);
    var needCount = costCrystalItem.count;
    _textCostCatalyzer.text = string.Format("<Color=#{2}>{0}</Color>/{1}", costCrystalCount, needCount,
      needCount <= costCrystalCount ? "00ffcc" : "ff0000");

    // product_need_material is a comma-separated list of item ids, and int.Parse throws on an
    // empty or non-numeric entry.
    var costMatIds = _data.product_need_material.Split(',')
      .Select(int.Parse).ToList();
    int totalHasCount = 0;
    for (int i = 0; i < costMatIds.Count; i++)
    {
      totalHasCount += (int) Singleton<BagInfo>.Instance.GetItemCount(costMatIds[i]);
    }

    // The first listed material's quality picks both the text color and the label. A quality
    // outside 3–5 changes the color but leaves the old label.
    var mainMatQua = Cfg.Item.GetItemQua(costMatIds[0]);
    _textCostMat.color = _ColorConfig.GetQuaColor(mainMatQua);
    switch (mainMatQua)
    {
      case 3:
        _textCostMat.text = Lang.Get("绿色材料 x{0}", _data.product_need_material_num);
        break;
      case 4:
        _textCostMat.text = Lang.Get("金色材料 x{0}", _data.product_need_material_num);
        break;
      case 5:
        _textCostMat.text = Lang.Get("红色材料 x{0}", _data.product_need_material_num);
        break;
    }

    // Shown time is the config time multiplied by the workshop buff factor; for example, 100 × 0.8
    // shows 80.
    var speedRate = Singleton<BuffInfo>.Instance.GetWorkShopReduce();
    float duration = Cfg.Mat.GetMatProduceTime(_data.team_type) * speedRate;
    _textCostTime.text = string.Format(Lang.Get("耗时 {0}"), GLobal.TimeFormat(duration, false, true));

    _textGetCrystal.text = $"x{_data.show_item_out_num}";
    var lv = Singleton<BuildingInfo>.Instance.GetBuildingLv((int) BuildingType.Workshop);
    // The mask appears while the workshop level is below blv_need, matching the click guard in
    // Awake.
    if (lv < _data.blv_need)
    {
      _objBlock.SetActive(true);
      _textBlockDesc.text = Lang.Get("材料工厂达到Lv.{0}开放", _data.blv_need);
    }
    else
    {
      _objBlock.SetActive(false);
    }

    _btnSelect.image.sprite = _selected ? _spBtnSelect[0] : _spBtnSelect[1];
  }
}

/// <summary>
/// One material icon. The check shows when this material helps cover the need, and the mask shows
/// otherwise. The count shows the full bag amount, not the amount used.
/// </summary>
internal class _CrystalCostMatItem : JDBehaviour
{
  private Image _icon;
  private GameObject _objCheck;
  private GameObject _objMask;
  private JDText _textCount;

  public override void Awake()
  {
    _icon = transform.Find<Image>("ImageIcon");
    _objCheck = transform.Find<GameObject>("Check");
    _objMask = transform.Find<GameObject>("Mask");
    _textCount = transform.Find<JDText>("Text");
  }

  public void Refresh(int itemId, bool isSelect)
  {
    gameObject.SetActive(true);

    _icon.sprite = Cfg.Item.GetItemIcon(itemId);
    _objCheck.SetActive(isSelect);
    _objMask.SetActive(!isSelect);

    _textCount.text = $"x{GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(itemId))}";
  }

  public void Hide()
  {
    gameObject.SetActive(false);
  }
}

/// <summary>
/// These constants also serve as _btnType values. Each value minus 3 indexes the quality buttons
/// and the card-group roots.
/// </summary>
public class WorkShopTimeCrystalBtnType
{
  public const int ButtonGreen = 3;

  public const int ButtonYellow = 4;

  public const int ButtonRed = 5;
}
