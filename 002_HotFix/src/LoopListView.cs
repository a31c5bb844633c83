/*
 * Scrolls a ListView vertically by hand each frame, with the ScrollRect's own dragging switched
 * off in SetListView. While the mouse is held inside the viewport, the content follows the
 * pointer. On release, the velocity is clamped to SpeedLimit; after that it decays every frame
 * until it stops and OnScrollStop fires. Content local y is kept between 0 and content height
 * minus ViewPortY. After each move, MoveCallback fires AddAfter or AddPrevious near either end so
 * callers can add rows. The row methods disable layout, collect an offset and trim at
 * MaxAddedListNum; AddDeleteLineEnd must follow to apply the offset and reopen movement a frame
 * later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class LoopListView : IUpdate
{
    #region  一、属性、变量

    /// <summary>
    /// Distance in content units from either end within which MoveCallback asks for more rows.
    /// </summary>
    public int MinBorderDistance = 20;

    /// <summary>
    /// Count of rows; SetListView counts active children, and each add or remove adjusts it by one.
    /// </summary>
    public int childCount { get; private set; }
    /// <summary>
    /// Viewport height, taken in SetListView; the bottom limit for content y is content height
    /// minus this.
    /// </summary>
    public int ViewPortY = 0;
    /// <summary>
    /// 速度限制，避免快速滚动
    /// </summary>
    public int SpeedLimit = 7500; 
    public float DecayRate = 0.85f;//值越大，减速越慢。主要作用是滚动之后再松手，速度会缓缓减慢后停止滚动。
    /// <summary>
    /// Once the list holds this many items, AddNewLine first removes one row from the end opposite
    /// the insert.
    /// </summary>
    public int MaxAddedListNum = 40;

    private bool _isTouchDown = false;
    /// <summary>
    /// A value under 0.01 means no previous sample time, so the next held frame only records the
    /// time.
    /// </summary>
    private float _originTime = 0.0f;
    /// <summary>
    /// Any value of 0 or less (-999, -100 or 0 are used) means no previous touch sample; the next
    /// held frame then only records y.
    /// </summary>
    private float _originTouchY = -999;
    private float _velocity = 0.0f;

    private bool _canMove = false;
    /// <summary>
    /// While true, Update does nothing if another dialog is on top of this one.
    /// </summary>
    private bool _dontMoveBehindDialog = true;
    /// <summary>
    /// Duration used by ScrollToCenter when the caller passes 0.01 or less.
    /// </summary>
    private float _scrollTime = 2f;
    /// <summary>
    /// World y of the content at the last MoveCallback; it is passed to LateMove on the next move,
    /// so LateMove gets the previous position.
    /// </summary>
    private float _preY;
    /// <summary>
    /// Correction collected by the row methods and added to content y by AddDeleteLineEnd.
    /// </summary>
    private float _contentOffset;
    private GameObject _gameObject;
    public GameObject gameObject { get { return _gameObject; } }
    private readonly Dialog _dialog;
    private readonly RectTransform _dialogRect;
    public ListView ListView;
    public RectTransform ListContent;
    private LayoutGroup _layoutContent;
    private ContentSizeFitter _sizeFitterContent;
    private Camera _dialogCamera;

    private Tween _tweener;
    /// <summary>
    /// Set by every add or remove; AddDeleteLineEnd only applies the offset when it is set.
    /// </summary>
    private bool _isInAddDeleteLine;

    private bool _needAutoSetOffset;
    /// <summary>
    /// Added to the offset when AddNewLine inserts at the top without an explicit offset, and taken
    /// off again when a top row is trimmed.
    /// </summary>
    private float _defaultOffset;

    public Action AddPrevious;
    public Action AddAfter;
    public Action OnScrollStop;
    public Action<float> LateMove;

    #endregion 属性、变量

    #region  二、构造

    public LoopListView(Dialog dialog)
    {
        // Movement starts closed; Update stays idle until Clear or OpenMoveSwitch opens it.
        CloseMoveSwitch();
        _dialog = dialog;
        _dialogRect = this._dialog.transform.GetComponent<RectTransform>();
        _dialogCamera = DialogManager.GetDialogCamera();
        // Registers this object so Update is called every frame.
        JDBehaviourManager.RegisterUpdateBehaviour(this);
        CloseMoveSwitch();
    }
    #endregion

    /// <summary>
    /// Resets all drag and fling state, empties the list and puts the content back at the top (y
    /// 0), then reopens movement; ListView must already be set.
    /// </summary>
    public void Clear()
    {
        CloseMoveSwitch();
        childCount = 0;
        _preY = 0;
        _originTime = 0.0f;
        _originTouchY = -999;
        _velocity = 0.0f;
        _contentOffset = 0;
        _isTouchDown = false;

        ListView.Clear();
        ListContent.localPosition = new Vector3(ListContent.localPosition.x, 0, 0);
        OpenMoveSwitch();
    }

    public ListView ListViewStart<T>(Transform scrollRect) where T : ListItem
    {
        // A list of prefab type T is built under scrollRect, then SetListView takes its content
        // and viewport.
        ListView = ListView.Create<T>(scrollRect);
        _gameObject = scrollRect.gameObject;
        SetListView(ListView);
        return ListView;
    }

    public void SetDefaultOffset(float offset, bool needAutoSetOffset = true)
    {
        _needAutoSetOffset = needAutoSetOffset;
        _defaultOffset = offset;
    }

    public void SetContentOffset(float offset)
    {
        _contentOffset = offset;
    }



    public void Update()
    {
        // Because of the short-circuit, gameObject is not read while movement is closed, so Update
        // is harmless before SetListView.
        if (!_dialog.IsShowing  || !_canMove || !gameObject.activeInHierarchy)
        {
            return;
        }

        if(_dontMoveBehindDialog)
        {
            Dialog dialog = DialogManager.GetTopDialog();
            if (dialog != null)
            {
                if (dialog.Name != _dialog.Name)
                {
                    return;
                }

            }
        }

        float oldValueY = ListContent.localPosition.y;
        if (Input.GetMouseButton(0))
        {
           
            // A press outside the viewport is ignored entirely, so this frame neither moves the
            // list nor records a sample.
            if(!RectTransformUtility.RectangleContainsScreenPoint(ListView.ScrollRect.viewport, Input.mousePosition, _dialogCamera))
            {
                return;
            }
            // wait,获取移动距离时，考虑到缩放问题
            float deltaMove = 0.0f;
            float y = Input.mousePosition.y;
            if (_originTouchY <= 0)
            {
                _originTouchY = y;
            }
            else
            {
                // Screen pixels are scaled to dialog units: a 54 px move on a 1080-high screen
                // with a 1920-high dialog gives 54 / 1080 * 1920 = 96.
                deltaMove = (y - _originTouchY) / Screen.height * _dialogRect.rect.height;
                _originTouchY = y;
            }
            // The first sample of a press gives 0 and moves nothing; later moves under 0.05 are
            // also skipped.
            if (Math.Abs(deltaMove) > 0.05f)
            {
                float tempPos_Y = deltaMove + ListContent.localPosition.y;
                // A move that would pass the top snaps to y 0; one past the bottom snaps to height
                // minus ViewPortY, or to 0 when the content is shorter than the viewport.
                if (tempPos_Y <= 0)
                {
                    ListContent.localPosition = Vector3.zero;
                }
                else if (tempPos_Y > ListContent.rect.height - ViewPortY)
                {
                    //2016.08.08 确保次数显示区在滑动区域底部,当list长度小于视窗值时，坐标会为负值（文字区）
                    if (ListContent.rect.height > ViewPortY)
                    {
                        ListContent.localPosition = Vector3.up * (ListContent.rect.height - ViewPortY);
                    }
                    else
                    {
                        ListContent.localPosition = Vector3.zero;
                    }
                }
                else
                {
                    ListContent.localPosition += Vector3.up * deltaMove;
                }
                
            }
            

            // Velocity is the last move divided by the time since the previous sample, in content
            // units per second.
            if (_originTime < 0.01f)
            {
                _originTime = Time.time;
            }
            else
            {
                
                float deltaTime = Time.time - _originTime;
                _velocity = deltaMove / deltaTime;
                _originTime = Time.time;

            }
            _isTouchDown = true;
        }
        else if (_isTouchDown)
        {
            // On release, -100 clears the touch sample and the fling velocity is clamped to plus
            // or minus SpeedLimit.
            _originTouchY = -100;
            
            if (_velocity > SpeedLimit)
            {
                _velocity = SpeedLimit;
            }
            else if (_velocity < -SpeedLimit)
            {
                _velocity = -SpeedLimit;
            }
            _originTime = 0.0f;
            _isTouchDown = false;
        }
        else
        {
            if (Mathf.Abs(_velocity) >= 0.05f)
            {
                // Decay is per frame, not per second: starting at 1000, multiplying by 0.85 each
                // frame drops below 0.05 after about 61 frames.
                _velocity *= DecayRate;
            }
            else
            {
                float preVelocity = _velocity;
                _velocity = 0.0f;

                // OnScrollStop fires once when a fling dies out; later idle frames find the
                // velocity already 0 and fire nothing.
                if (preVelocity != 0.0f)
                {
                    if (OnScrollStop != null)
                    {
                        OnScrollStop();
                    }
                }

                return;
            }

            //滑动距离
            float distance = _velocity * Time.deltaTime;
            // 当前的位移
            float currentDistance = ListContent.localPosition.y;
            float nextDistacne = distance + currentDistance;
            // Hitting either end stops the fling at once and reports the stop; the velocity is
            // zeroed so the stop is reported only once.
            if (nextDistacne < 0)
            {
                ListContent.localPosition = Vector3.zero;
                _velocity = 0.0f;

                if (OnScrollStop != null)
                {
                    OnScrollStop();
                }
            }
            else if (nextDistacne > (ListContent.rect.height - ViewPortY))
            {
                if (ListContent.rect.height > ViewPortY)
                {
                    ListContent.localPosition = Vector3.up * (ListContent.rect.height - ViewPortY);
                }
                else
                {
                    ListContent.localPosition = Vector3.zero;
                }
                _velocity = 0.0f;

                if (OnScrollStop != null)
                {
                    OnScrollStop();
                }
            }
            else
            {
                ListContent.localPosition += Vector3.up * _velocity * Time.deltaTime;
            }
        }

        // While held, MoveCallback runs every frame; otherwise it runs only when the content moved
        // more than 0.01.
        if (_isTouchDown || Math.Abs(ListContent.localPosition.y - oldValueY) > 0.01f)
        {
            MoveCallback();
        }

    }

    private void MoveCallback()
    {
        if (!_canMove)
        {
            return;
        }
        float currY = ListContent.transform.localPosition.y;

        // Example: height 1000, ViewPortY 600 and currY 390 give backPos 10, which is below 20, so
        // AddAfter fires.
        float backPos = ListContent.rect.height - currY - ViewPortY;//剩余下方可移动空间

        // AddAfter takes priority; AddPrevious is only checked when not near the bottom, and
        // either one fires every frame the content stays in its band.
        if (backPos >= 0 && backPos < MinBorderDistance)
        {
            if (AddAfter != null)
            {
                AddAfter();
            }
        }
        else if (currY < MinBorderDistance)
        {
            if (AddPrevious != null)
            {
                AddPrevious();
            }
        }

        // LateMove is skipped while _preY is about 0, as after AddDeleteLineEnd resets it.
        if (Math.Abs(_preY) > 0.1f)
        {
            if (LateMove != null)
            {
                LateMove(_preY);
            }
        }
        // This stores the world y, while the checks above use local y.
        _preY = ListContent.position.y;
    }

    public void JumpToCenter(Transform t)
    {
        JumpToScreenPos(t, 0.5f);
    }

    public void JumpToBottom(Transform t)
    {
        JumpToScreenPos(t, 0f);
    }

    /// <summary>
    /// 滚动到t在屏幕的指定高度比例处
    /// </summary>
    public void JumpToScreenPos(Transform t, float screenPercent)
    {
        RectTransform parent = ListView.ScrollRect.content;
        ScrollRect srtect = ListView.ScrollRect;
        Vector3 vpPoint = new Vector3(0.5f, screenPercent, t.position.z);
        // The point at viewport height screenPercent on the dialog camera is converted into
        // content space, so the content can be shifted to bring t to that height.
        Vector3 screenPercentPoint33 = parent.InverseTransformPoint(_dialogCamera.ViewportToWorldPoint(vpPoint));

        Vector3 targetPoint = parent.InverseTransformPoint(t.position);

        parent.localPosition += Vector3.up * (screenPercentPoint33.y - targetPoint.y);

        Rect viewportRect = ListView.ScrollRect.viewport.rect;

        float localY = parent.localPosition.y;
        float pivotY = parent.pivot.y;
        float hight = parent.rect.height;
        float top = (parent.anchorMax.y + parent.anchorMin.y) / 2;

        // The content's edges are worked out from pivot, height and anchor midpoint; if the shift
        // went past one end, the ScrollRect's normalized position is set to that end (0 bottom, 1
        // top).
        if (localY - pivotY * hight + top * viewportRect.height > 0)
        {
            srtect.verticalNormalizedPosition = 0;
        }
        else if (localY + (1f - pivotY) * hight - ((1f - top) * viewportRect.height) < 0)
        {
            srtect.verticalNormalizedPosition = 1;
        }
        _preY = ListContent.position.y;

    }

    private void WaitToOpenMoveSwitch()
    {
        // Movement is reopened one frame later, so Update does not move the list in the same frame
        // the layout is re-enabled.
        _Scheduler.Instance.PerformInNextFrame(OpenMoveSwitch);
    }

    public void OpenMoveSwitch()
    {
        _canMove = true;
    }

    public void CloseMoveSwitch()
    {
        _canMove = false;
    }

    public void ScrollToCenter(Transform t, float scrollTime = 0f, Action callback = null)
    {
        Vector3 vpPoint = new Vector3(0f, 0.5f, _dialog.transform.position.z);

        if (scrollTime <= 0.01)
        {
            scrollTime = _scrollTime;
        }

        // The target world y is the content y plus the gap from t to the dialog's vertical middle,
        // so the tween brings t to the centre.
        Vector3 toPost = ListContent.position + _dialogCamera.ViewportToWorldPoint(vpPoint) - t.position;
       // Stops the tween early once it pushes past either end of the scroll range; the kill
       // leaves the content where it stopped, and the OnKill handler still runs.
       _tweener = ListContent.DOMoveY(toPost.y, scrollTime).OnUpdate(() =>
        {
            float currentValue = ListView.ScrollRect.verticalNormalizedPosition;
            if (currentValue > 1)
            {
                ListView.ScrollRect.verticalNormalizedPosition = 1;
                KillMoveTweener();
            }
            else if (currentValue < 0)
            {
                ListView.ScrollRect.verticalNormalizedPosition = 0;
                KillMoveTweener();
            }
        }).OnKill(() =>
       {
           if(OnScrollStop != null)
           {
               OnScrollStop();
           }

            if (callback != null)
           {
               callback();
           }
        });
    }

    public void KillMoveTweener()
    {
        // Only the latest tween is tracked; StopMovement also calls this.
        if(_tweener != null)
        {
            _tweener.Kill(false);
        }
    }


    #region  四. 增加/删除一行
    /// <summary>
    /// 增加一行
    /// </summary>
    /// <param name="addToBottom">追加到底部</param>
    public T AddNewLine<T>(
        bool addToBottom = true,
        Action callbackRemoveBegin = null,
		Action callbackRemoveEnd = null,
		int offset = 0,
        bool useDefaultOffset = true
        ) where T : ListItem
    {

        // Counting, closing movement and marking the pending add come first; AddDeleteLineEnd must
        // be called afterwards to undo them.
        childCount += 1;
        _isInAddDeleteLine = true;
        CloseMoveSwitch();

        // An explicit offset wins; otherwise only a top insert adds the default offset, and only
        // when auto offset is on.
        if (offset != 0)
        {
            this._contentOffset += offset;
        }
        else if (_needAutoSetOffset && useDefaultOffset && !addToBottom)
        {
            this._contentOffset += _defaultOffset;
        }

        // Layout and size fitter stay off until AddDeleteLineEnd turns them back on.
        if (_layoutContent != null)
        {
            _layoutContent.enabled = false;
        }

        if (_sizeFitterContent != null)
        {
            _sizeFitterContent.enabled = false;
        }
        // At the cap, an insert at the bottom drops the first row and an insert at the top drops
        // the last, each calling its own callback.
        if (ListView._listItems.Count >= MaxAddedListNum)
        {
            if (addToBottom)
            {
                ListView.RemoveBegin();
                childCount--;

                // Dropping a top row subtracts the default offset, the opposite of what a top
                // insert adds.
                if (_needAutoSetOffset && useDefaultOffset && (offset == 0))
                {
                    this._contentOffset -= _defaultOffset;
                }
                if (callbackRemoveBegin != null)
                {
                    callbackRemoveBegin();
                }
            }
            else
            {
                ListView.RemoveEnd();
                childCount--;
                if (callbackRemoveEnd != null)
                {
                    callbackRemoveEnd();
                }
            }
        }

        if (!addToBottom)
        {
            // A top insert goes through InsertItem with -1; a bottom insert appends with AddItem.
            return this.ListView.InsertItem<T>(-1);
        }

        return this.ListView.AddItem<T>();
    }
    #endregion

    public T AddNewLineAtIndex<T>(int index, float offset = 0, Action callback = null) where T : ListItem
    {
        childCount += 1;
        _isInAddDeleteLine = true;
        CloseMoveSwitch();

        // The offset is always added here; its sign also decides which end is trimmed at the cap.
        _contentOffset += offset;

        if (_layoutContent != null)
        {
            _layoutContent.enabled = false;
        }

        if (_sizeFitterContent != null)
        {
            _sizeFitterContent.enabled = false;
        }

        if (ListView._listItems.Count >= MaxAddedListNum)
        {
            // At the cap, a negative offset drops the first row and a positive one drops the last;
            // with 0 nothing is dropped and the callback is not called.
            if (offset < 0)
            {
                ListView.RemoveBegin();
                childCount--;
                if (callback != null)
                {
                    callback();
                }
            }
            else if (offset > 0)
            {
                ListView.RemoveEnd();
                childCount--;

                if (callback != null)
                {
                    callback();
                }
            }
        }

        return this.ListView.InsertItem_Index<T>(index);
    }


    /// <summary>
    /// 删除一行
    /// </summary>
    /// <param name="item">要删除的行</param>
    /// <param name="removeFromBottom">从底部删除</param>
    public void RemoveLine(ListItem item, bool removeFromBottom = false)
    {

        childCount -= 1;
        _isInAddDeleteLine = true;
        CloseMoveSwitch();

        ListView.RemoveItem(item, true);
        // The removed row's height is read after RemoveItem.
        float height = item.transform.GetComponent<RectTransform>().rect.height;

        if (!removeFromBottom)
        {
            // Removing a row above the view subtracts its height: a 120-high row makes the offset
            // -120, so AddDeleteLineEnd lowers content y by 120.
            _contentOffset -= height;
        }

    }
    #region 五. 增加/删除一行的结尾
    /// <summary>
    /// 增加/删除一行的结尾
    /// </summary>
    /// <param name="offsetCallback">有修正的时候使用的回调</param>
    /// <param name="motionlessCallback">无修正的时候使用的回调</param>

    public void AddDeleteLineEnd(Action offsetCallback = null, Action motionlessCallback = null)
    {
        // If no add or remove is pending, movement reopens at once and nothing else is done.
        if (_isInAddDeleteLine)
        {
            _isInAddDeleteLine = false;
        }
        else
        {
            OpenMoveSwitch();
            return;
        }
        // Only an offset above 0.05 moves the content; then the offset is cleared and
        // offsetCallback runs, otherwise motionlessCallback runs.
        if (Math.Abs(_contentOffset) > 0.05f)
        {
            float y = this._contentOffset;
            this._contentOffset = 0.0f;
            this.ListContent.localPosition = new Vector3(this.ListContent.localPosition.x, this.ListContent.localPosition.y + y, this.ListContent.localPosition.z);

            if (_layoutContent != null)
            {
                _layoutContent.enabled = true;
            }

            if (_sizeFitterContent != null)
            {
                _sizeFitterContent.enabled = true;
            }

            // With _preY cleared, the next MoveCallback skips LateMove.
            _preY = 0.0f;

            if (offsetCallback != null)
            {
                offsetCallback();
            }
        }
        else
        {
            if (_layoutContent != null)
            {
                _layoutContent.enabled = true;
            }

            if (_sizeFitterContent != null)
            {
                _sizeFitterContent.enabled = true;
            }
            if (motionlessCallback != null)
            {
                motionlessCallback();
            }
        }
        WaitToOpenMoveSwitch();
    }

    #endregion


    #region 转移滚动方法

    public void SetListView(ListView listview)
    {
        ListView = listview;
        _gameObject = listview.ScrollRect.gameObject;
        ListContent = listview.ScrollRect.content;

        // Both directions are turned off, so only Update scrolls the content.
        listview.ScrollRect.horizontal = false;
        listview.ScrollRect.vertical = false;
        _layoutContent = ListContent.GetComponent<LayoutGroup>();
        _sizeFitterContent = ListContent.GetComponent<ContentSizeFitter>();
        // The viewport height is truncated to an int.
        ViewPortY = (int)ListView.ScrollRect.viewport.rect.height;

        childCount = 0;
        // Only children that are activeSelf are counted.
        for (int i = 0; i < ListContent.childCount; i++)
        {
            if (ListContent.GetChild(i).gameObject.activeSelf)
            {
                childCount++;
            }
        }
    }

    #endregion

    public bool IsListMoving()
    {
        // Only drag or fling velocity counts; a running ScrollToCenter tween does not.
        return Math.Abs(_velocity) >= 0.05f;
    }

    public void StopMovement()
    {
        KillMoveTweener();
        // A 0 touch sample makes the next held frame start a fresh drag.
        this._originTouchY = 0;
        this._velocity = 0;
    }

    public void SetMoveBehindDialog(bool isMove)
    {
        _dontMoveBehindDialog = !isMove;
    }

    public void MoveListContent(float offset, Action callback = null)
    {
        // A zero-duration tween is used, and the callback runs when it completes.
        ListContent.DOLocalMoveY(ListContent.localPosition.y + offset, 0f).OnComplete(() => {
            if (callback != null)
                callback();
        });
    }


}
