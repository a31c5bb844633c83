/*
 * Treats every child of a root transform as a tab button and marks the selected one by giving its
 * Image the busy sprite, with free on the one before. Clicking a tab other than the current one
 * runs ClickTab and then the caller's callback with that index. _index starts at 0 and the
 * constructor assigns no sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class _TabBtns
{
    public _TabBtns(Transform root,Sprite busy,Sprite free,Action<int>ac)
    {
        _busy = busy;
        _free = free;
        _btns = new Button[root.childCount];

        for(int i =0;i<root.childCount;i++)
        {
            _btns[i] = root.GetChild(i).GetComponent<Button>();
        }
        for(int i =0;i<_btns.Length;i++)
        {
            // Copying the loop variable gives each listener its own index; capturing i directly
            // would give every button the final value.
            int tabIndex = i;
            _btns[i].onClick.AddListener(()=>{
                // Clicking the current tab does nothing, so the callback fires only on a real
                // change.
                if(tabIndex!=_index)
                {
                    ClickTab(tabIndex);
                    ac(tabIndex);
                }
            });
        }
    }
    private Sprite _busy;
    private Sprite _free;
    public int _index;
    private Button[] _btns;
    /// <summary>
    /// Only the previous and the new button change sprite, which works because a single tab holds
    /// the busy sprite at a time.
    /// </summary>
    public virtual void ClickTab(int i)
    {
        _btns[_index].GetComponent<Image>().sprite = _free;
        _btns[i].GetComponent<Image>().sprite = _busy;
        _index = i;

    }
    public void SetBtnsNum(int num)
    {
        // Asking for more tabs than children throws; with 5 buttons and num 3, buttons 0 to 2 are
        // shown and 3 to 4 hidden.
        if(num>_btns.Length)
        {
            throw new Exception($"only have {_btns.Length} btns,when param is {num}");
        }
        for(int i =0;i<num;i++)
        {
            _btns[i].gameObject.SetActive(true);
        }
        for(int i =num;i<_btns.Length;i++)
        {
            _btns[i].gameObject.SetActive(false);
        }
    }
}
