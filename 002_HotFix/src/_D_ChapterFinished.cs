/*
 * A completion popup for a chapter or for one of two prologues. OnShow fills the title, name and
 * icon from chapterId and tag. The button either opens the mission dialog or runs the chapter's
 * guide flow, then closes. A Block object stays active for the length of the Main animation clip,
 * which is read once in InitRef.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战役通关提示,暂用于任务系统完成
/// </summary>
public class _D_ChapterFinished : Dialog
{
    private Button _btn;
    private Image _icon;
    private Text _name;
    private int _chapterId = 0;
    private Text _title;
    //非战役章节标记，1基地序章，2死星序章
    private int _tag;
    private Animation _anim;
    private float _animPlayTime;
    private GameObject _block;

    protected override void InitRef()
    {
        _btn = transform.FindButton("Main/Bg/Button");
        _icon = transform.FindImage("Main/Bg/Icon/Image");
        _name = transform.FindText("Main/Bg/Text_Name");
        _title = transform.FindText("Main/Bg/Title");
        _anim = transform.Find("Main").GetComponent<Animation>();
        _animPlayTime = _anim.clip.length;
        _block = transform.Find("Block").gameObject;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _btn.onClick.AddListener(() =>
        {
            // Chapter id 0 opens the mission dialog at 0 for tag 1 and at 1 for any other tag,
            // while other chapters run the chapter's configured guide flow.
            if (_chapterId == 0)
            {
                if (_tag == 1)
                {
                    DialogManager.Show<_D_Mission>().OnShow(0);
                }
                else
                {
                    DialogManager.Show<_D_Mission>().OnShow(1);
                }
                Close();
            }
            else
            {
                MissionUtils.DoCustomFlow(Cfg.Chapter.GetGuide(_chapterId), null);
                Close();
            }
        });

    }

    public override bool SkipWhenCloseAll()
    {
        return true;
    }


    public void OnShow(int chapterId, int tag = 0)
    {
        StartCoroutine(WaitAnimDone());
        _chapterId = chapterId;
        _tag = tag;

        string iconName;
        // Chapter 0 sets the name and icon here, but with tag 0 the else branch below overwrites
        // them from chapter config.
        if (chapterId == 0)
        {
            _name.text = Lang.Get("任务系统");
            iconName = "btn_65";
            _icon.sprite = JDResources.Load<Sprite>("Item/" + iconName);


        }

        if (tag == 1)
        {
            _title.text = Lang.Get("基地序章完成");
        }
        else if (tag == 2)
        {
            _title.text = Lang.Get("死星序章完成");
        }
        else
        {
            // For example, OnShow(5) takes the title, name and icon of chapter 5 from config.
            string name = Cfg.Chapter.GetChapterName(chapterId);
            _title.text = Lang.Get("{0}完成", name);

            string funName = Cfg.Chapter.GetFuncName(chapterId);
            _name.text = Lang.Get(funName);

            _icon.sprite = Cfg.Chapter.GetFuncIcon(chapterId);
        }
    }

    IEnumerator WaitAnimDone()
    {
        _block.SetActive(true);
        // Waits for the clip length with _WaitForSeconds before hiding the block again.
        yield return new _WaitForSeconds(_animPlayTime);
        _block.SetActive(false);
    }
}
