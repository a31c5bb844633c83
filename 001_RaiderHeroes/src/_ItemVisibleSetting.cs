/*
 * Pairs each button with the item at the same index. A click on a button shows that button and its
 * item and hides every other pair, and SetVisible does the opposite for one pair. _itemList needs
 * at least as many entries as _buttonList.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item显示设置
/// </summary>
public class _ItemVisibleSetting : MonoBehaviour
{
    [SerializeField]
    private Button[] _buttonList;
    [SerializeField]
    private GameObject[] _itemList;

    private void ShowVisible(int index)
    {
        _buttonList[index].gameObject.SetActive(true);
        _itemList[index].gameObject.SetActive(true);
        int length = _buttonList.Length;
        for(int i = 0;i<length;++i)
        {
            if(i != index)
            {
                _buttonList[i].gameObject.SetActive(false);
                _itemList[i].gameObject.SetActive(false);
            }
        }
    }

    private void SetVisible(int index)
    {
        _buttonList[index].gameObject.SetActive(false);
        _itemList[index].gameObject.SetActive(false);
        int length = _buttonList.Length;
        for(int i = 0;i<length;++i)
        {
            if(i != index)
            {
                _buttonList[i].gameObject.SetActive(true);
                _itemList[i].gameObject.SetActive(true);
            }
        }
    }

    void Awake()
    {
        int length = _buttonList.Length;
        for(int i = 0;i<length;++i)
        {
            var index = i;
             // Clears listeners added from script, not ones set in the Inspector, before adding
             // one; the index copy gives each closure its own button number.
             _buttonList[index].onClick.RemoveAllListeners();
            _buttonList[index].onClick.AddListener(() =>
                {
                    ShowVisible(index);
                });
        }
    }
}
