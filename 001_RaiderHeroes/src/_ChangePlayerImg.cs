/*
 * Drives a head-icon picker. OnShow marks the current icon and stores a callback. Clicking a
 * select button shows the matching icon, reports its index through that callback and hides the
 * dialog, while the close button hides it without reporting. Instance is set in Awake and cleared
 * in OnDestroy together with the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ChangePlayerImg : MonoBehaviour
{
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button[] _selectBtns;
    [SerializeField]
    private GameObject[] _headIcons;
    public static _ChangePlayerImg Instance;
    private Action<int> _setHeadIconIndex;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        InitListener();
    }
    public void OnShow(int headIconIndex,Action<int> setHeadIcon)
    {
        _setHeadIconIndex = setHeadIcon;
        InitSelect(headIconIndex);
    }
    private void InitListener()
    {
        int length = _selectBtns.Length;
        for (int i = 0; i < length; ++i)
        {
            // Copies the loop variable so each listener passes its own button index. Button i
            // selects _headIcons[i], so that array needs at least as many entries as _selectBtns.
            int index = i;
            _selectBtns[i].onClick.AddListener(()=>
                {
                    OnSelect(index);
                });
        }
       
        _btnClose.onClick.AddListener(()=>
            {
                _DialogChangePlayerImg.Instance.Hide();
            });
    }

    private void InitSelect(int index)
    {
        // index must be within _headIcons; the loop then hides every other icon, leaving exactly
        // one active.
        _headIcons[index].SetActive(true);

        int length = _headIcons.Length;
        for(int i = 0;i<length;++i)
        {
            if(i != index)
            {
                _headIcons[i].SetActive(false);
            }
        }
    }
    private void OnSelect(int index)
    {
        _headIcons[index].SetActive(true);
        int length = _headIcons.Length;
        for (int i = 0; i < length; ++i)
        {
            if (i != index)
            {
                _headIcons[i].SetActive(false);
            }
        }

        //通知
        if(_setHeadIconIndex != null)
        {
            _setHeadIconIndex(index);
        }
        _DialogChangePlayerImg.Instance.Hide();
    }
    void OnDestroy()
    {
        Instance = null;
        _setHeadIconIndex = null;
    }
}
