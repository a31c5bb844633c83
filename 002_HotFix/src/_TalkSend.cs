/*
 * Drives the chat input bar. It holds the current talk type in _type, changes the send button,
 * input field and tip text each time a ChannelSwitch event arrives, and passes typed text to
 * ChatSystem.SendChat. Until a switch arrives, _type keeps its default StateText. Text types must
 * pass CanSend before anything is sent. CanSend checks the commander level, the VIP level and that
 * the text is not empty. Broadcast text also needs one item 14001 in the bag or a confirmed
 * purchase of one.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TalkSend : BindTransform
{
        private Button _sendBtn;
        private InputField _inputField;
        /// <summary>
        /// Two send-button sprites. Index 0 is copied from Input/Img_local. Index 1 is Btn_send's
        /// own sprite as it was at construction, kept here because CheckChatType later overwrites
        /// that image.
        /// </summary>
        private Sprite[] _sendIcons;
        private Text _tipText;
        private int _uitype;
        /// <summary>
        /// Public and set by CheckChatType. SendMessage branches on it, so it decides both the
        /// channel value and which checks run.
        /// </summary>
        public TalkType _type = TalkType.StateText;
        public _TalkSend(Transform trans) : base(trans)
        {
                _sendIcons = new Sprite[2];
                _sendIcons[0] = transform.Find("Input/Img_local").GetComponent<Image>().sprite;
                // Must be read before any CheckChatType call, because that call replaces
                // Btn_send's sprite with index 0 and the original would otherwise be lost.
                _sendIcons[1] = transform.Find("Input/Send/Btn_send").GetComponent<Image>().sprite;
                _inputField = transform.Find("Input/Send/InputField").GetComponent<InputField>();
                _sendBtn = transform.Find("Input/Send/Btn_send").GetComponent<Button>();
                _tipText = transform.Find("Input/Send/SysTip").GetComponent<Text>();
                _sendBtn.onClick.AddListener(delegate
                        {
                                // Voice types are ignored on click, so the button sends only the
                                // text types. Voice sends happen only through a direct call to the
                                // public SendMessage.
                                if (_type == TalkType.StateVoice ||
                                _type == TalkType.BroadcastVoice ||
                                _type == TalkType.WorldVoice)
                                        return;
                                SendMessage(_inputField.text);
                        }
                        );
                // Every channel switch rebuilds the bar's layout through OnShow.
                EventCenter.Instance.ChannelSwitch.AddListener((int type) =>
                {
                        OnShow(type);
                });
        }

        public void OnShow(int type)
        {
                CheckChatType(type);
        }

        private void CheckChatType(int type)
        {
                _uitype = type;
                // Resets every widget to the default text-channel look first, so a previous Sys or
                // broadcast layout does not carry over into the next channel.
                _sendBtn.gameObject.SetActive(true);
                _sendBtn.GetComponent<Image>().sprite = _sendIcons[0];
                _inputField.gameObject.SetActive(true);
                _tipText.gameObject.SetActive(false);
                switch ((ChatUiChannelType)type)
                {
                        case ChatUiChannelType.State:
                                _type = TalkType.StateText;
                                break;
                        case ChatUiChannelType.World:
                                _type = TalkType.WorldText;
                                break;
                        // Broadcast is the only case that swaps in the second icon.
                        case ChatUiChannelType.Breadcast:
                                _type = TalkType.BroadcastText;
                                _sendBtn.GetComponent<Image>().sprite = _sendIcons[1];
                                break;
                        // Sys hides the input and the button and shows a localized tip. It does
                        // not change _type, so _type keeps the previous channel's value. Values
                        // outside these four cases also leave _type unchanged.
                        case ChatUiChannelType.Sys:
                                _sendBtn.gameObject.SetActive(false);
                                _inputField.gameObject.SetActive(false);
                                _tipText.gameObject.SetActive(true);
                                _tipText.text = Lang.Get("系统频道不支持发送信息");
                                break;
                }
        }

        private bool CheckVipLv(TalkType type)
        {
                // The minimum VIP shop level comes from the TalkLimit row keyed by the talk type's
                // integer value. For example, shop_lv 3 passes for shop_level 3 or more; a
                // shop_level of 2 shows an alert and returns false.
                int vipLv = Cfg.TalkLimit.GetData((int)type).shop_lv;
                if (Uinfo.Instance.VipShop.GetShopInfo().shop_level >= vipLv)
                        return true;
                Alert.Ok(string.Format(Lang.Get("需要VIP{0}以上", vipLv)));
                return false;
        }

        public void SendMessage(string msg)
        {
                // The ifs are independent, but _type holds one value, so at most one branch runs.
                // Voice types pass mtype 10000 and text types the default 0. Any other value sends
                // nothing.
                if (_type == TalkType.StateText)
                        SendStateMessage(msg);
                if (_type == TalkType.BroadcastText)
                        SendBroadcastMessage(msg);
                if (_type == TalkType.WorldText)
                        SendWorldMessage(msg);

                if (_type == TalkType.WorldVoice)
                        SendWorldMessage(msg, 10000);

                if (_type == TalkType.StateVoice)
                        SendStateMessage(msg, 10000);
                if (_type == TalkType.BroadcastVoice)
                        SendBroadcastMessage(msg, 10000);
        }


        private void SendStateMessage(string msg, int mtype = 0)
        {
                // Voice sends skip CanSend and leave the input field untouched. Text sends go
                // through CanSend and clear the field only after SendChat is called.
                if (_type == TalkType.StateVoice)
                {
                        // State chat passes channel value 1 together with the player's ustate.
                        Singleton<ChatSystem>.Instance.SendChat(msg, 1, Uinfo.Instance.Player.Info.ustate, mtype);
                        return;
                }

                if (CanSend(_type, msg))
                {
                        Singleton<ChatSystem>.Instance.SendChat(msg, 1, Uinfo.Instance.Player.Info.ustate, mtype);
                        _inputField.text = "";
                }
        }

        private void SendWorldMessage(string msg, int mtype = 0)
        {
                // Same split as the state path, with channel value 3.
                if (_type == TalkType.WorldVoice)
                        Singleton<ChatSystem>.Instance.SendChat(msg, 3, Uinfo.Instance.Player.Info.ustate, mtype);
                else if (CanSend(_type, msg))
                {
                        Singleton<ChatSystem>.Instance.SendChat(msg, 3, Uinfo.Instance.Player.Info.ustate, mtype);
                        _inputField.text = "";
                }
        }

        private void SendBroadcastMessage(string msg, int mtype = 0)
        {
                // Broadcast voice skips the checks and the item cost. Broadcast uses channel value
                // 100.
                if (_type == TalkType.BroadcastVoice)
                        Singleton<ChatSystem>.Instance.SendChat(msg, 100,
                                Uinfo.Instance.Player.Info.ustate, mtype);
                else if (CanSend(_type, msg))
                {
                        // With at least one item 14001 in the bag, only a confirmation is asked.
                        // Sending, clearing the field and closing the dialog all happen in the Yes
                        // callback.
                        if (Uinfo.Instance.Bag.GetItemCount(14001) > 0)
                        {
                                var d = Alert.YesNo(Lang.Get("确认发送星际广播么？"));
                                d.SetYesCallback(() =>
                                        {
                                                Singleton<ChatSystem>.Instance.SendChat(msg, 100,
                                                        Uinfo.Instance.Player.Info.ustate, mtype);
                                                _inputField.text = "";
                                                d.Close();
                                        }
                                );
                        }
                        else
                        {
                                // Without the item, the gold price of one 14001 is read from the
                                // shop config and offered in a Yes/No dialog.
                                var price = Cfg.ShopItem.GetItemGoldPrice(14001);
                                var d = Alert.YesNo(string.Format(Lang.Get("{0}不足，是否花费{1}氪晶购买？"), Lang.Get("星际广播"), price));
                                d.SetYesCallback(() =>
                                        {
                                                // The currency check runs only when Yes is pressed.
                                                // On failure the dialog just closes and nothing is
                                                // sent. On success the dialog closes before BuyItem,
                                                // and the message is sent and the field cleared only
                                                // in BuyItem's completion callback.
                                                if (ItemHelper.IsCountEnough(10, price))
                                                {
                                                        d.Close();
                                                        Uinfo.Instance.Player.BuyItem(14001, 1, delegate
                                                        {
                                                                MessageManager.Show(Lang.Get("购买成功"));
                                                                Singleton<ChatSystem>.Instance.SendChat(msg,
                                                                        100,
                                                                        Uinfo.Instance.Player.Info.ustate, mtype);
                                                                _inputField.text = "";
                                                        });
                                                }
                                                else
                                                        d.Close();
                                        }
                                );
                        }
                }
        }

        private bool CanSend(TalkType type, string msg)
        {
                // Checks run in a fixed order: commander level, VIP level, then non-empty text.
                // They stop at the first failure, so each attempt shows a single message.
                if (!IsReachLv(type))
                        return false;

                if (!CheckVipLv(type))
                        return false;

                if (string.IsNullOrEmpty(msg))
                {
                        MessageManager.Show(Lang.Get("请输入聊天信息"));
                        return false;
                }

                return true;
        }


        public bool IsReachLv(TalkType type)
        {
                // The required commander level comes from the same TalkLimit row. For example,
                // user_lv 10 rejects ulevel 9 with an alert and accepts 10.
                int lv = Cfg.TalkLimit.GetData((int)type).user_lv;

                if (Uinfo.Instance.Player.Info.ulevel < lv)
                {
                        Alert.Ok(string.Format(Lang.Get("需要指挥官{0}级才能发送消息"), lv));
                        return false;
                }

                return true;
        }


        public void SetInputText(string text)
        {
                _inputField.text = text;
        }
}
