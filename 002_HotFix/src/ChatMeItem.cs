/*
 * Chat bubble for the player's own messages. The head button plays a sound and opens the
 * head-frame dialog, and the bubble is sized to fit its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMeItem : ChatPersonalItem
{
    public override void OnCreate()
    {
        base.OnCreate();

        _headBtn.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 9);
            DialogManager.Show<_D_HeadFrame>().OnShow();
        });
    }

    protected override void SetBgSize()
    {
        base.SetBgSize();
        Vector2 size = _imgBgRect.sizeDelta;
        // Width is capped at the text rect, so long messages wrap. The bubble adds 52 plus the
        // icon width to the text width and 27 to its height, and the row is 33 taller than the
        // bubble.
        float preWidth = Mathf.Min(_textMsg.preferredWidth, _textMsg.rectTransform.rect.width);
        float preHeight = _textMsg.preferredHeight;

        size.x = preWidth + 52f + _iconWidth;
        size.y = preHeight + 27f;

        _imgBgRect.sizeDelta = size;

        _chatRect.sizeDelta = new Vector2(_chatRect.sizeDelta.x, size.y + 33f);

        // Text that fits on one line is right-aligned, while wrapped text is left-aligned.
        if (_textMsg.preferredWidth <= _textMsg.rectTransform.rect.width)
            _textMsg.alignment = TextAnchor.MiddleRight;
        else
        {
            _textMsg.alignment = TextAnchor.MiddleLeft;
        }
    }
}
