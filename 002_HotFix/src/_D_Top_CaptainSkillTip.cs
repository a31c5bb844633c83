/*
 * Fills a small, non-fullscreen tooltip dialog that describes a captain skill, a boss skill or a
 * support-arm skill, then resizes its panels to fit the text. InitRef finds the child objects and
 * records the original size and position of each resizable panel. Every Show variant writes a name
 * and a level 1 description, and some add per-level lines whose colour depends on the level
 * reached. Each variant then fills or hides the three tip items and calls UpdateLayout.
 * UpdateLayout measures the rebuilt text and moves or stretches the backgrounds by how much the
 * text grew against those recorded values, so InitRef must run before any Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using P_2081SupportArm = msg.proto.SmallStarActivity.P_2081SupportArm;

public class _D_Top_CaptainSkillTip : Dialog
    {
        private JDText _textName;//技能名字
        private JDText _textDesc;//Lv1描述
        private JDText _textLvUpInfo;//其余等级描述
        private List<_captainSkillPartDescItem> _listDescTips;   //技能小Tips
        private GameObject _objSkillUnlock;//舰长0级 解锁该技能
        private Button _btnBlackBack;//切换舰长 阻止快速切换 禁用其他ui组件    

        private readonly string _colorWhite = "#C8FFFDFF";
        private readonly string _colorGrey = "#4fae97";
        private readonly string _colorYellow = "#ffff66ff";
        private readonly string _colorRed = "#FF6262FF";
        /// <summary>
        /// Only ShowBossSkill assigns this, moving the whole dialog 2000 units along x.
        /// </summary>
        private readonly Vector3 _inVisiblePos = new Vector3(2000, 0, 0);

        private RectTransform _rectTextDesc1;
        private RectTransform _rectTextDesc2;
        private RectTransform _rectDesc1Bg;
        private RectTransform _rectDesc2Bg;
        private RectTransform _rectBack;
        private Transform _tipsRoot;

        /// <summary>
        /// Snapshots taken once in InitRef. UpdateLayout always offsets from these rather than from
        /// current values, so repeated Show calls do not pile up growth.
        /// </summary>
        private Vector2 _rectTextDesc1OriginSize;
        private Vector2 _rectTextDesc2OriginSize;
        private Vector2 _rectTextDesc2OriginPos;
        private Vector2 _rectDesc1BgOriginSize;
        private Vector2 _rectDesc2BgOriginPos;
        private Vector2 _rectDesc2BgOriginSize;
        private Vector2 _rectBackOriginSize;
        private Vector2 _tipsRootOriginPos;

        private Action _closeCallback;

        protected override void InitRef()
        {
            _btnBlackBack = UguiExtension.Find<Button>(transform, "Bg", true);
            _textName = UguiExtension.Find<JDText>(transform, "List/Inf/Name", true);
            _textDesc = UguiExtension.Find<JDText>(transform, "List/Inf/Desc1", true);
            _textLvUpInfo = UguiExtension.Find<JDText>(transform, "List/Inf/LvUpInfo", true);
            // Exactly three tip slots exist; any tips beyond the third are never shown.
            _listDescTips = new List<_captainSkillPartDescItem>
            {
                new _captainSkillPartDescItem(transform.Find("List/Tips1")),
                new _captainSkillPartDescItem(transform.Find("List/Tips2")),
                new _captainSkillPartDescItem(transform.Find("List/Tips3"))
            };
            _objSkillUnlock = transform.Find("List/Inf/SkillUnlock").gameObject;

            _rectTextDesc1 = _textDesc.GetComponent<RectTransform>();
            _rectTextDesc2 = _textLvUpInfo.GetComponent<RectTransform>();
            _rectDesc1Bg = UguiExtension.Find<RectTransform>(transform, "List/Inf/Desc1Back", true);
            _rectDesc2Bg = UguiExtension.Find<RectTransform>(transform, "List/Inf/Desc2Back", true);
            _rectBack = UguiExtension.Find<RectTransform>(transform, "List/Inf", true);
            _tipsRoot = transform.Find("List");

            // These must be read before any text is set or any layout is rebuilt, or the baseline
            // would already include grown text.
            _rectTextDesc1OriginSize = _rectTextDesc1.sizeDelta;
            _rectTextDesc2OriginPos = _rectTextDesc2.localPosition;
            _rectTextDesc2OriginSize = _rectTextDesc2.sizeDelta;
            _rectDesc1BgOriginSize = _rectDesc1Bg.sizeDelta;
            _rectDesc2BgOriginPos = _rectDesc2Bg.localPosition;
            _rectDesc2BgOriginSize = _rectDesc2Bg.sizeDelta;
            _rectBackOriginSize = _rectBack.sizeDelta;
            _tipsRootOriginPos = _tipsRoot.localPosition;
            
            // UpdateLayout reads sizeDelta.y after a forced rebuild and compares it with the
            // snapshots above, so it depends on these fitters being enabled.
            _rectTextDesc1.GetComponent<ContentHeightFitter>().enabled = true;
            _rectTextDesc2.GetComponent<ContentHeightFitter>().enabled = true;
        }

        public override bool IsFullScreen()
        {
            return false;
        }

        protected override void OnCreate()
        {
        }

        /// <summary>
        /// Returns this so a caller can chain a Show call; the stored callback runs from OnClose.
        /// </summary>
        public _D_Top_CaptainSkillTip Init(Action closeCallback)
        {
            _closeCallback = closeCallback;
            return this;
        }

        /// <summary>
        /// With a captain level of 0 or less, the skill is shown at its maximum quality rather than
        /// at a level-based quality. That quality then decides which lines render as reached.
        /// </summary>
        public void Show(int cid, int sid, bool isUnlockShow = false)
        {
            var captLv = Singleton<CaptainInfo>.Instance.GetCaptainLv(cid);
            int qua;
            if (captLv > 0)
            {
                qua = Cfg.Captain.GetSkillQua(cid, sid, captLv, true);
            }
            else
            {
                qua = Cfg.Captain.GetSkillMaxQua(cid, sid);
            }

            Show(cid, sid, qua, captLv, isUnlockShow);
        }

        public void ShowMax(int cid, int sid)
        {
            Show(cid, sid, Cfg.Captain.GetSkillMaxQua(cid, sid), Singleton<CaptainInfo>.Instance.GetCaptainLv(cid), false);
        }
        
        public void ShowCertainQuaMode(int cid, int sid, int qua)
        {
            Show(cid, sid, qua, Singleton<CaptainInfo>.Instance.GetCaptainLv(cid), false);
        }

        /// <summary>
        /// Takes captLv before qua, and swaps them to match the private overload's order.
        /// </summary>
        public void Show(int cid, int sid, int captLv, int qua)
        {
            Show(cid, sid, qua, captLv, false);
        }

        /// <summary>
        /// Shared renderer for every captain-skill entry point. Here qua is the highest skill level
        /// counted as reached, and captLv is used only to pick the tips.
        /// </summary>
        private void Show(int cid, int sid, int qua, int captLv, bool isUnlockShow)
        {
            _btnBlackBack.gameObject.SetActive(true);
            gameObject.SetActive(true);

            _objSkillUnlock.SetActive(isUnlockShow);
            var isFront = false;
            _textName.text = Cfg.Captain.GetSkillName(sid);
            var ship = Cfg.Captain.GetUniqueDataByCaptainId(cid);
            var isUniqueSkill = ship != null && ship.skillId == sid;//是否是专属战舰绑定的技能
            var lvList = Cfg.Captain.GetSkillGradeUpLv(cid, sid);
            // The first grade-up entry, or 0 when the list is null. Only the final locked branch
            // below prints it.
            var lv = lvList?[0] ?? 0;
            // True only for a sample captain whose current quality does not unlock this skill.
            var isSample = Singleton<CaptainInfo>.Instance.IsCaptainSample(cid) && !Cfg.Captain.IsCaptainSkillUnlockInSample(Singleton<CaptainInfo>.Instance.GetCaptainQua(cid), sid);
            // Branch order matters. An unbound exclusive-ship skill wins over the sample case,
            // which wins over the normal reached/locked split. Every locked branch sets isFront,
            // so the level lines below never add a second red unlock requirement.
            if (isUniqueSkill && qua <= 0)
            {
                var color = _colorGrey;
                _textDesc.text = Lang.Get("<Color={0}>{1}</Color><Color={2}>(委派专属战舰后才能激活)</Color>", color, Cfg.Captain.GetSkillDesc(sid, 1), _colorRed);
                isFront = true;
            }
            else if (isSample)
            {
                var color = _colorGrey;
                _textDesc.text = Lang.Get("<Color={0}>{1}</Color><Color={2}>(获取该舰长后才能激活)</Color>", color, Cfg.Captain.GetSkillDesc(sid, 1), _colorRed);
                isFront = true;
            }
            else if (qua >= 1)
            {
                var color = _colorWhite;
                _textDesc.text = string.Format("<Color={0}>{1}</Color>", color, Cfg.Captain.GetSkillDesc(sid, 1));
            }
            else
            {
                var color = _colorGrey;
                _textDesc.text = Lang.Get("<Color={0}>{1}</Color><Color={3}>(舰长{2}级解锁)</Color>", color, Cfg.Captain.GetSkillDesc(sid, 1), lv, _colorRed);
                isFront = true;
            }
            

            _textLvUpInfo.text = "";
            _textLvUpInfo.gameObject.SetActive(true);
            _rectDesc2Bg.gameObject.SetActive(true);
            // ship is non-null here because isUniqueSkill already required it.
            if (isUniqueSkill)//专属战舰绑定的技能只显示Lv2、3的
            {
                // Starts at index 1 because Lv1 is already shown in the first text. Example with
                // skillQua.Count 3 and qua 2: Lv2 is reached and shown in _colorYellow. Lv3 is
                // locked, and only if isFront is still false does it get the red requirement built
                // from skillQua[2].
                for (var i = 1; i < ship.skillQua.Count; ++i)
                {
                    var lv1 = i + 1;
                    var qua1 = ship.skillQua[i];
                    if (qua >= lv1)
                    {
                        // qua >= lv1 already holds, so _colorYellow marks exactly the current
                        // level (qua == lv1) and lower reached levels get _colorWhite.
                        var color = qua < lv1 + 1 ? _colorYellow : _colorWhite;
                        _textLvUpInfo.text += string.Format("<Color={0}>{1}</Color>\n", color, Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)));
                    }
                    else
                    {
                        var color = _colorGrey;
                        if (!isFront)
                        {
                            // A requirement above Cfg.Ship.MAX_STAR_LV uses the fixed-quality
                            // message; otherwise qua1 itself is printed as the +N needed.
                            if (qua1 > Cfg.Ship.MAX_STAR_LV)
                            {
                                _textLvUpInfo.text += Lang.Get("<Color={0}>{1}</Color><Color={2}>(专属战舰改造至青色品质解锁)</Color>", color,
                                    Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)), _colorRed) + "\n";
                            }
                            else
                            {
                                _textLvUpInfo.text += Lang.Get("<Color={0}>{1}</Color><Color={3}>(专属战舰改造+{2}解锁)</Color>", color,
                                    Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)), qua1, _colorRed) + "\n";
                            }
                            isFront = true;
                        }
                        else
                        {
                            _textLvUpInfo.text += string.Format("<Color={0}>{1}</Color>\n", color, Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)));
                        }
                    }
                }
            }
            else
            {
                // lv is reused here as the captain level required for Lv(i+1), replacing the value
                // printed in the first description.
                for (int i = 1, max = lvList.Count; i < max; ++i)
                {
                    lv = lvList[i];
                    // 0 marks the last entry, so the last reached level can never be drawn in
                    // _colorWhite.
                    var nextLv = i == lvList.Count - 1 ? 0 : lvList[i + 1];
                    // Sample captains always take the locked path. Because isFront is already true
                    // for them, every line becomes plain grey with no requirement.
                    if (qua >= i + 1 && !isSample)
                    {
                        // Example with three entries and qua 3: Lv2 has a next level and qua >= 3,
                        // so it is white. Lv3 is last, so it is yellow. With qua 2, Lv2 is yellow.
                        var color = nextLv != 0 && qua >= i + 2 ? _colorWhite : _colorYellow;
                        _textLvUpInfo.text += string.Format("<Color={0}>{1}</Color>\n", color, Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)));
                    }
                    else
                    {
                        var color = _colorGrey;
                        if (!isFront)
                        {
                            _textLvUpInfo.text += Lang.Get("<Color={0}>{1}</Color><Color={3}>(舰长{2}级解锁)</Color>", color, Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)), lv, _colorRed) + "\n";
                            isFront = true;
                        }
                        else
                        {
                            _textLvUpInfo.text += string.Format("<Color={0}>{1}</Color>\n", color, Lang.Get("Lv.{0}:{1}", i + 1, Cfg.Captain.GetSkillDesc(sid, i + 1)));
                        }
                    }
                }
            }


            // Tips use the quality derived from captLv, not the qua argument. So ShowMax and
            // ShowCertainQuaMode still show tips for the captain's actual level.
            var tips = Cfg.Captain.GetSkillDescTips(sid, Cfg.Captain.GetSkillQua(cid, sid, captLv, true));
            for (int i = 0, max = _listDescTips.Count; i < max; ++i)
            {
                if (tips.Length > i)
                {
                    _listDescTips[i].Show(tips[i]);
                }
                else
                {
                    _listDescTips[i].Hide();
                }
            }

            UpdateLayout(() =>
            {
            });

            // Only an unlock show disables the backdrop button. The scheduler re-enables it after
            // 2 seconds.
            if (!isUnlockShow) return;
            _btnBlackBack.enabled = false;
            _Scheduler.Instance.PerformWithDelay(2.0f, () => { _btnBlackBack.enabled = true; });
        }
        //boss的显示tip
        public void ShowBossSkill(int sid, int qua=0)
        {
            _btnBlackBack.gameObject.SetActive(true);
            gameObject.SetActive(true);

            _objSkillUnlock.SetActive(false);
            transform.localPosition = _inVisiblePos;
            // Levels below 1, including the default 0, are clamped to 1 for both the description
            // and the tips.
            if (qua < 1)
            {
                qua = 1;
            }
            _textName.text = Cfg.Captain.GetSkillName(sid);
            string color = _colorWhite;
            _textDesc.text = string.Format("<Color={0}>{1}</Color>", color, Cfg.Captain.GetSkillDesc(sid, qua));

            _textLvUpInfo.text = "";
            // With this text inactive, UpdateLayout takes the -45 height path and shrinks the
            // second background.
            _textLvUpInfo.gameObject.SetActive(false);
            _rectDesc2Bg.gameObject.SetActive(false);

            var tips = Cfg.Captain.GetSkillDescTips(sid, qua);
            for (int i = 0, max = _listDescTips.Count; i < max; ++i)
            {
                if (tips.Length > i)
                {
                    _listDescTips[i].Show(tips[i]);
                }
                else
                {
                    _listDescTips[i].Hide();
                }
            }

            UpdateLayout(() =>
            {
            });
        }

        /// <summary>
        /// 展示辅助武装技能信息
        /// </summary>
        /// <param name="info"></param>
        public void ShowSupportArmSkill(P_2081SupportArm info)
        {
            var lv = info.lv;
            _btnBlackBack.gameObject.SetActive(true);
            gameObject.SetActive(true);

            _objSkillUnlock.SetActive(false);
            var isFront = false;
            // The name uses the current level, or level 1 when the arm's level is 0 or less. The
            // first description is always level 1 and is greyed when the level is not positive.
            _textName.text = Cfg.Activity2081.GetSupportArmSkillName(info.id, info.lv > 0 ? info.lv : 1);
            var textDesc = Cfg.Activity2081.GetSupportArmSkillDesc(info.id, 1);
            var color = info.lv > 0 ? _colorWhite : _colorGrey;
            _textDesc.text = string.Format("<Color={0}>{1}</Color>", color, textDesc);

            _textLvUpInfo.text = "";
            _textLvUpInfo.gameObject.SetActive(true);
            _rectDesc2Bg.gameObject.SetActive(true);
            var maxLv = Cfg.Activity2081.GetMaxSupportArmLv(info.id);
            // nowLv runs from 2 to maxLv. Example with maxLv 3 and lv 2: Lv2 is reached and yellow
            // because lv < 3. Lv3 is locked, and as the first locked line it shows 3 as its unlock
            // level.
            for(var i = 1; i < maxLv; i++)
            {
                var nowLv = i + 1;
                var nextLv = nowLv + 1 > maxLv ? 0 : nowLv + 1;
                var skillDesc = Cfg.Activity2081.GetSupportArmSkillDesc(info.id, nowLv);
                if (lv >= nowLv)
                {
                    color = nextLv == 0 || lv < nextLv ? _colorYellow : _colorWhite;
                    _textLvUpInfo.text += string.Format("<Color={0}>{1}</Color>\n", color, Lang.Get("Lv.{0}:{1}", nowLv, skillDesc));
                }
                else
                {
                    color = _colorGrey;
                    if (!isFront)
                    {
                        _textLvUpInfo.text += Lang.Get("<Color={0}>{1}</Color><Color={3}>(辅助武装{2}级解锁)</Color>", color, Lang.Get("Lv.{0}:{1}", nowLv, skillDesc), nowLv, _colorRed) + "\n";
                        isFront = true;
                    }
                    else
                    {
                        _textLvUpInfo.text += string.Format("<Color={0}>{1}</Color>\n", color, Lang.Get("Lv.{0}:{1}", nowLv, skillDesc));
                    }
                }
            }

            // Support arms never show tip items, so all three are hidden.
            for (int i = 0, max = _listDescTips.Count; i < max; ++i)
            {
                _listDescTips[i].Hide();
            }

            UpdateLayout(() =>
            {
            });
        }

        private void UpdateLayout(Action callback)
        {
            // 通过重建布局获取文本实际的高度
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTextDesc1);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTextDesc2);
            var heightAdd0 = _rectTextDesc1.sizeDelta.y - _rectTextDesc1OriginSize.y;
            // When the level-up text is inactive, -45 is used as its height. Example with an
            // original height of 40: heightAdd1 is -85, the second background shrinks by 85 and
            // the outer panel by heightAdd0 - 85.
            var heightAdd1 = (_rectTextDesc2.gameObject.activeSelf ? _rectTextDesc2.sizeDelta.y : -45) - _rectTextDesc2OriginSize.y;
            _rectDesc1Bg.sizeDelta = _rectDesc1BgOriginSize + Vector2.up * heightAdd0;
            // The second text and its background move down by exactly what the first text grew,
            // keeping them below it. The outer panel grows by both amounts.
            _rectTextDesc2.localPosition = _rectTextDesc2OriginPos - Vector2.up * heightAdd0;
            _rectDesc2Bg.localPosition = _rectDesc2BgOriginPos - Vector2.up * heightAdd0;
            _rectDesc2Bg.sizeDelta = _rectDesc2BgOriginSize + Vector2.up * heightAdd1;
            _rectBack.sizeDelta = _rectBackOriginSize + Vector2.up * (heightAdd0 + heightAdd1);
            
            for (int i = 0, max = _listDescTips.Count; i < max; ++i)
            {
                _listDescTips[i].RefreshLayout();
            }
            

            callback?.Invoke();
        }

        /// <summary>
        /// Sums the heights of the active tip items and removes 18 for each gap between them.
        /// Example: items of 100 and 80 give 180 - 18 = 162. With no active item the result is 18.
        /// </summary>
        private float GetTipsHeight()
        {
            var height = 0f;
            var count = 0f;
            for (var i = 0; i < _listDescTips.Count; ++i)
            {
                var item = _listDescTips[i];
                if (!item.gameObject.activeSelf) continue;
                height += item.transform.rect.height;
                count += 1;
            }

            return height - (count - 1) * 18;
        }

        /// <summary>
        /// Measures against the topmost dialog's RectTransform; GetComponentInChildren checks the
        /// object itself first. Example: height 1000, tips root at y -300, tips 250 gives y = 500 -
        /// 300 - 250 = -50, so it returns true.
        /// </summary>
        private bool CheckTipIsHide(out float y)
        {
            var trans = DialogManager.GetTopDialog().transform;
            var height = trans.GetComponentInChildren<RectTransform>().rect.height;
            var posY = trans.InverseTransformPoint(_tipsRoot.position).y;

            y = height / 2 + posY - GetTipsHeight();
            return y < 0;
        }

        protected override void OnClose()
        {
            // The base close runs before the caller's callback, which is skipped when Init was
            // never called or was given null.
            base.OnClose();
            _closeCallback?.Invoke();
        }
    }
