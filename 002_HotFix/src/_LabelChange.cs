/*
 * Cross-fades pairs of Text labels on a fixed timer. Add resets a pair so the first label is
 * transparent and the second is opaque. Every 10 s, ChangeLabel shows the second label for a while
 * and then brings back the first. Init must run before Add or Remove because it creates the list
 * and starts the timer on the root object. Logout stops that timer.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class _LabelChange {

    /// <summary>
    /// Fade in 1.5 s, hold 2 s, fade back 1.5 s: 5 s of each 10 s cycle.
    /// </summary>
    private static float _fadeTime = 1.5f;
    private static float _fadeStay = 2.0f;
    private static float _cycleTime = 10f;

    private List<Text[]> _itemList;
    private GameObject _gameObject;
    private ZensaDexObjectTimer _timer;
    private Text _txt0;
    private Text _txt1;

    public void Init(GameObject root) {
        _gameObject = root;
        _itemList = new List<Text[]>();

        EventCenter.Instance.Logout.AddListener(() => {
            if (_timer != null) {
                _timer.Stop();
                _timer = null;
            }
            _gameObject = null;
        });

        _timer = ZensaDexObjectTimer.StartNew(_gameObject, _cycleTime, ChangeLabel);
    }

    /// <summary>
    /// Matches both references, removes only the first match, and restores the Add-time alphas
    /// after killing running tweens.
    /// </summary>
    public void Remove(Text txt0, Text txt1) {
        int max = _itemList.Count;
        for (int i = 0; i < max; i++) {
            Text[] item = _itemList[i];
            if (item[0] == txt0 && item[1] == txt1) {
                item[0].DOKill();
                item[1].DOKill();
                item[0].DOFade(0, 0);
                item[1].DOFade(1, 0);
                _itemList.RemoveAt(i);
                break;
            }
        }
    }

    public void Add(Text txt0, Text txt1) {
        // Killing tweens first stops a pending fade from overriding the reset. Adding the same
        // pair twice stores two entries.
        txt0.DOKill();
        txt1.DOKill();
        txt0.DOFade(0, 0);
        txt1.DOFade(1, 0);
        _itemList.Add(new Text[] { txt0, txt1 });
    }

    public void ChangeLabel() {
        // Iterating backwards lets malformed entries be removed without skipping the next one. If
        // either label is inactive, the other is made opaque and the pair is skipped.
        for (int i = _itemList.Count-1; i >= 0; i--)
        {
            if (_itemList[i].Length == 2)
            {
                _txt0 = _itemList[i][0];
                _txt1 = _itemList[i][1];
                _txt0.DOKill();
                _txt1.DOKill();
                if (!_txt0.gameObject.activeSelf)
                {
                    _txt1.DOFade(1, 0);
                    continue;
                }
                if (!_txt1.gameObject.activeSelf)
                {
                    _txt0.DOFade(1, 0);
                    continue;
                }
                // Locals are captured because the _txt fields are overwritten on the next
                // iteration before the tween callbacks run.
                Text txt0 = _txt0;
                Text txt1 = _txt1;
                txt1.DOFade(1, _fadeTime).OnComplete(() => {
                    txt1.DOFade(1, _fadeStay).OnComplete(() => { txt1.DOFade(0, _fadeTime); });
                });
                txt0.DOFade(0, _fadeTime).OnComplete(() => {
                    txt0.DOFade(0, _fadeStay).OnComplete(() => { txt0.DOFade(1, _fadeTime); });
                });
            }
            else
            {
                _itemList.RemoveAt(i);
            }
        }
    }

}
