/*
 * Fills a tab of up to three travel routes for an item: sections 01, 02 and 03, each with config
 * text, an icon and a map-step lock. The constructor finds the widgets by path. OnCreate stores
 * the item id and callback, then runs Init, InitNew and InitListener in that order. Every route
 * button closes all dialogs, switches to the World scene and invokes the callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuickGetPropTab2
{
    [Tooltip("前往海盗")]
    private UnityEngine.UI.Button _goPirates;//前往海盗
    [Tooltip("前往星体")]
    private UnityEngine.UI.Button _goStar;
    [Tooltip("海盗说明")]
    private UnityEngine.UI.Text _piratesLevel;
    [Tooltip("星体说明")]
    private UnityEngine.UI.Text _starLevel;
    [Tooltip("海盗图标")]
    private UnityEngine.UI.Image _piratesIcon;
    [Tooltip("星体图标")]
    private UnityEngine.UI.Image _starIcon;
    private UnityEngine.GameObject _piratesButton;
    private UnityEngine.GameObject _piratesLimit;
    private UnityEngine.UI.Text _piratesLimitText;
    private UnityEngine.GameObject _starButton;
    private UnityEngine.GameObject _starLimit;
    private UnityEngine.UI.Text _starLimitText;

    private GameObject Pirates1;
    private GameObject Pirates2;
    
    [Tooltip("前往海盗")]
    private UnityEngine.UI.Button _goPirates3;//前往海盗
    [Tooltip("海盗图标")]
    private UnityEngine.UI.Image _piratesIcon3;
    [Tooltip("海盗说明")]
    private UnityEngine.UI.Text _piratesLevel3;
    private UnityEngine.GameObject _piratesButton3;
    private UnityEngine.GameObject _piratesLimit3;
    private UnityEngine.UI.Text _piratesLimitText3;
    
    private int _itemId;
    private Action _callback;

    /// <summary>
    /// Root of the tab; every path lookup is relative to it.
    /// </summary>
    private Transform transform;


    public QuickGetPropTab2(Transform trs)
    {
        transform = trs;
        _goPirates = transform.FindButton("Scorll View/ViewPort/Content/01/Button");
        _goStar = transform.FindButton("Scorll View/ViewPort/Content/02/Button");
        _piratesLevel = transform.FindText("Scorll View/ViewPort/Content/01/Text");
        _starLevel = transform.FindText("Scorll View/ViewPort/Content/02/Text");
        _piratesIcon = transform.Find<Image>("Scorll View/ViewPort/Content/01/ImageP/Image");
        _starIcon = transform.Find<Image>("Scorll View/ViewPort/Content/02/ImageP/Image");
        _piratesButton = transform.Find<Transform>("Scorll View/ViewPort/Content/01/Button").gameObject;
        _piratesLimit = transform.Find<Transform>("Scorll View/ViewPort/Content/01/Level restrictions").gameObject;
        _piratesLimitText = transform.FindText("Scorll View/ViewPort/Content/01/Level restrictions/Text");
        _starButton = transform.Find<Transform>("Scorll View/ViewPort/Content/02/Button").gameObject;
        _starLimit = transform.Find<Transform>("Scorll View/ViewPort/Content/02/Level restrictions").gameObject;
        _starLimitText = transform.FindText("Scorll View/ViewPort/Content/02/Level restrictions/Text");
        
        
        Pirates1 = transform.Find<Transform>("Scorll View/ViewPort/Content/01").gameObject;
        Pirates2 = transform.Find<Transform>("Scorll View/ViewPort/Content/03").gameObject;

        _goPirates3 = transform.FindButton("Scorll View/ViewPort/Content/03/Button");//前往海盗
        _piratesIcon3 = transform.Find<Image>("Scorll View/ViewPort/Content/03/ImageP/Image");
        _piratesLevel3 = transform.FindText("Scorll View/ViewPort/Content/03/Text");
        _piratesButton3 = transform.Find<Transform>("Scorll View/ViewPort/Content/03/Button").gameObject;
        _piratesLimit3 = transform.Find<Transform>("Scorll View/ViewPort/Content/03/Level restrictions").gameObject;
        _piratesLimitText3 = transform.FindText("Scorll View/ViewPort/Content/03/Level restrictions/Text");
    }

    /// <summary>
    /// The count argument is not stored. Listeners are rebound with SetListener on each call, so
    /// reuse does not stack handlers.
    /// </summary>
    public void OnCreate(int itemID, int count, Action callback)
    {
        _itemId = itemID;
        _callback = callback;
        Init();
        InitNew();
        InitListener();
    }
    /// <summary>
    /// Section 01 takes its text from GetItemWay3 and its icon from GetItemWay3Icon. Section 02
    /// takes its text from GetItemWay2 and its icon from GetItemWay2Icon.
    /// </summary>
    public void Init()
    {
        var itemway2 = Cfg.ItemWay.GetItemWay3(_itemId);
        var itemway3 = Cfg.ItemWay.GetItemWay2(_itemId);
        var itemway3ICON = Cfg.ItemWay.GetItemWay3Icon(_itemId);
        var itemway2ICON = Cfg.ItemWay.GetItemWay2Icon(_itemId);
        // Section 01 is shown only when its text is non-empty and not "0". Section 02 stays
        // visible either way and keeps its previous text if the entry is empty.
        if (!string.IsNullOrEmpty(itemway2) && !itemway2.Equals("0"))
        {
            _piratesLevel.text = itemway2;
            _goPirates.gameObject.SetActive(true);
            Pirates1.gameObject.SetActive(true);
        }
        else
        {
            Pirates1.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(itemway3) && !itemway3.Equals("0"))
        {
            _starLevel.text = itemway3;
        }
        // An empty or "0" icon entry leaves whatever sprite the image already had.
        if (!string.IsNullOrEmpty(itemway3ICON) && !itemway3ICON.Equals("0"))
        {
            _piratesIcon.sprite = JDResources.Load<Sprite>(itemway3ICON);
        }
        if (!string.IsNullOrEmpty(itemway2ICON) && !itemway2ICON.Equals("0"))
        {
            _starIcon.sprite = JDResources.Load<Sprite>(itemway2ICON);
        }

        // Both locks compare the current map step with the step required by a limit entry. Section
        // 01 reads the way-1 limit and section 02 the way-2 limit. When locked, the button is
        // hidden and the label names the required step.
        var mapStep = WorldUtils.Inst.GetMapStep();
        var step2 = Cfg.ItemWay.GetItemOpenStep(Cfg.ItemWay.GetItemWay1Limit(_itemId));
        if (mapStep < step2)
        {
            _piratesButton.SetActive(false);
            _piratesLimit.SetActive(true);
            _piratesLimitText.text = string.Format(Lang.Get("{0}\n阶段开启"), MapStep.GetMapStepString(step2));
        }
        else
        {
            _piratesButton.SetActive(true);
            _piratesLimit.SetActive(false);
        }
        var step3 = Cfg.ItemWay.GetItemOpenStep(Cfg.ItemWay.GetItemWay2Limit(_itemId));
        if (mapStep < step3)
        {
            _starButton.SetActive(false);
            _starLimit.SetActive(true);
            _starLimitText.text = string.Format(Lang.Get("{0}\n阶段开启"), MapStep.GetMapStepString(step3));
        }
        else
        {
            _starButton.SetActive(true);
            _starLimit.SetActive(false);
        }
    }
    /// <summary>
    /// Section 03 is shown first. If its text entry is empty or "0", it is hidden and the method
    /// returns before loading the icon or applying the lock.
    /// </summary>
    public void InitNew()
    {
        Pirates2.SetActive(true);
        var itemway4 = Cfg.ItemWay.GetItemWay4(_itemId);
        var itemway4ICON = Cfg.ItemWay.GetItemWay4Icon(_itemId);
        if (!string.IsNullOrEmpty(itemway4) && !itemway4.Equals("0"))
        {
            _piratesLevel3.text = itemway4;
        }
        else
        {
            Pirates2.SetActive(false);
            return;
        }
        if (!string.IsNullOrEmpty(itemway4ICON) && !itemway4ICON.Equals("0"))
        {
            _piratesIcon3.sprite = JDResources.Load<Sprite>(itemway4ICON);
        }

        var mapStep = WorldUtils.Inst.GetMapStep();
        // Uses the way-4 limit. For example, map step 1 against a required step 3 hides the button
        // and shows the limit label.
        var step3 = Cfg.ItemWay.GetItemOpenStep(Cfg.ItemWay.GetItemWay4Limit(_itemId));
        if (mapStep < step3)
        {
            _piratesButton3.SetActive(false);
            _piratesLimit3.SetActive(true);
            _piratesLimitText3.text = string.Format(Lang.Get("{0}\n阶段开启"), MapStep.GetMapStepString(step3));
        }
        else
        {
            _piratesButton3.SetActive(true);
            _piratesLimit3.SetActive(false);
        }
        
    }

    /// <summary>
    /// All three buttons act the same. The callback runs after the scene switch is requested and
    /// may be null, so it is checked first.
    /// </summary>
    public void InitListener()
    {
        _goPirates.onClick.SetListener(() =>
        {
            DialogManager.CloseAllDialog();
            _GameSceneManager.Instance.SwitchScene("World");
            if (_callback != null)
            {
                _callback.Invoke();
            }
            
        });
        _goStar.onClick.SetListener(() =>
        {
            DialogManager.CloseAllDialog();
            _GameSceneManager.Instance.SwitchScene("World");
            if (_callback != null)
            {
                _callback.Invoke();
            }

        });
        _goPirates3.onClick.SetListener(() =>
        {
            DialogManager.CloseAllDialog();
            _GameSceneManager.Instance.SwitchScene("World");
            if (_callback != null)
            {
                _callback.Invoke();
            }

        });
    }
}
