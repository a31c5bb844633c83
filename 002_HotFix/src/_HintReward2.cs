/*
 * Stacks reward batches on screen. Each Show clones the RewardList template into Grid, fills its
 * inner grid with one cell per item, pushes earlier batches up by SpaceY, and fades and destroys
 * the new batch later. A batch's GameObject name serves as its state: "stay" while its cells
 * appear, then "move", which Update reads to drift it upward every frame. _rewardList holds the
 * live batches and is shared by Show, the fade callback and Update.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _HintReward2: JDBehaviour, IUpdate
{
    private Transform _gridTrans;
    private GameObject _rewardGoList;
    private Transform _rewardItem;
    private List<Transform> _rewardList = new List<Transform>();
    /// <summary>
    /// Vertical step by which older batches are pushed up when a new one arrives.
    /// </summary>
    private const float SpaceY = 114f;
    
    public override void Awake()
    {
        _gridTrans = transform.Find("Grid");
        _rewardGoList = transform.Find<GameObject>("RewardList", true);
        _rewardItem = transform.Find("RewardItem");
        _rewardList.Clear();
    }

    public void Show(List<IItemData> itemList)
    {
        AudioManager.Instace.PlaySound(AudioType.UI,11);

        // New batches always start at local y = 50 in Grid.
        var go = Instantiate(_rewardGoList, _gridTrans) as GameObject;
        go.transform.localPosition = new Vector3(0, 50, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        if (_rewardList.Count > 0)
        {
            // Older batches slide up one step in 0.1 s so the new batch at y = 50 does not overlap
            // them.
            for (int i = 0; i < _rewardList.Count; i++)
            {
                var rewardTrans = _rewardList[i];
                rewardTrans.DOLocalMoveY(rewardTrans.localPosition.y + SpaceY, 0.1f);
            }
        }
        _rewardList.Add(go.transform);
        DefineItemList(go.transform,itemList);

        var canvasGroup = go.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = go.AddComponent<CanvasGroup>();
        }

        // Fade-out starts 1.5 s after Show and lasts 0.5 s. The batch is removed from the list
        // before being destroyed, so a batch lives about 2 s.
        StartCoroutine(JDCoroutine.Delay(1.5f, () =>
        {
            canvasGroup.DOFade(0, 0.5f).OnComplete(()=>
            {
                _rewardList.Remove(go.transform);
                JDBehaviour.Destroy(go);
            });
        }));
        
        // The template must carry an Animation component; the result is used without a check.
        go.GetComponent<Animation>().Play();

        go.name = "stay";
        // Drift starts after max(1, 0.1n + 0.8) seconds, which comes after the last cell appears
        // at 0.1n s. For 3 items that is 1.1 s; for 1 item, 0.9 rounds up to 1 s.
        StartCoroutine(JDCoroutine.Delay(Mathf.Max(1, 0.1f * itemList.Count + 0.8f), () =>
        {
            go.name = "move";
        }));
    }

    private void DefineItemList(Transform trans, List<IItemData> itemList)
    {
        var grid = trans.Find("Grid");

        for (int i = 0; i < itemList.Count; i++)
        {
            var item = Instantiate(_rewardItem.gameObject, grid);
            item.SetActive(true);
            item.transform.localScale = Vector3.one;
            var canvas = item.GetComponent<CanvasGroup>();
            // Each cell starts invisible and is revealed at 0.1 × (i + 1) s: the first at 0.1 s,
            // the third at 0.3 s.
            canvas.alpha = 0;

            var icon = item.transform.Find<Image>("Icon", true);

            var text = item.transform.Find<Text>("Text", true);

            var imgProred = item.GetComponent<Image>();

            var goChangeType = item.transform.Find("Corner");

            StartCoroutine(JDCoroutine.Delay(0.1f * (i + 1), () =>
            {
                canvas.alpha = 1;
            }));
            
            var iconItem = ItemForShow.Create(itemList[i].Id, itemList[i].Num, itemList[i].Extra);
            icon.sprite = iconItem.GetIcon();

            imgProred.color = _ColorConfig.GetQuaColorHSV(iconItem.GetQua());
            // The quality-coloured background is hidden for head-frame items.
            imgProred.gameObject.SetActive(!iconItem.IsHeadFrame());

            text.text = iconItem.GetCountText();

            // The corner badge is optional on the template; it is hidden by default and labelled
            // only for id 501 or Extra 2087.
            if (goChangeType != null)
            {
                goChangeType.gameObject.SetActive(false);
                if (itemList[i].Id == 501)
                {
                    goChangeType.gameObject.SetActive(true);
                    goChangeType.Find<JDText>("Text",true).text = Lang.Get("体验");
                }
                else if (itemList[i].Extra == 2087)
                {
                    goChangeType.gameObject.SetActive(true);
                    goChangeType.Find<JDText>("Text", true).text = Lang.Get("额外");
                }
            }
        }
    }

    public void Update()
    {
        for (int i = 0; i < _rewardList.Count; ++i)
        {
            var rewardTrans = _rewardList[i];

            // For Unity objects a null comparison also matches destroyed ones.
            if (rewardTrans != null)
            {
                if (rewardTrans.name.Equals("move"))
                {
                    // A fixed step per frame, not scaled by time, so drift speed depends on frame
                    // rate: about 120 units/s at 60 fps.
                    rewardTrans.localPosition += Vector3.up*2.0f;
                }
            }
        }
    }
}
