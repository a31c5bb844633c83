/*
 * Keeps chat messages' translation state and sends translation and shared-fleet requests to the
 * server. A single message goes out through TranslateOneMsg. Messages waiting in _msgNeedTrans go
 * out together through TranslateMsgList as one comma-joined id list. Both paths set the P_Chat
 * flags translating, translated and translate_fail on the message objects themselves and broadcast
 * per-message events. A message that is still translating, already translated or failed is not
 * sent again.
 */
using System.Collections.Generic;
using System.Text;
using System;

public class ChatInfo : Singleton<ChatInfo>
{
	/// <summary>
	/// Messages waiting for batch translation, keyed by msgid; an entry is removed as soon as its
	/// translation comes back.
	/// </summary>
	public Dictionary<int, P_Chat> _msgNeedTrans;
    /// <summary>
    /// Reused for every batch; TranslateMsgList clears it before building the id list.
    /// </summary>
    private StringBuilder _sb;
    private bool _first;

    public override void Begin ()
	{
		base.Begin ();
		this._msgNeedTrans = new Dictionary<int, P_Chat>(8);
        this._sb = new StringBuilder();
	}

	public void TranslateOneMsg (P_Chat msg, string langCode)
	{
		// Guards against sending the same message twice while a reply is pending or after it has
		// been translated.
		if (msg.translated || msg.translating || !msg.MsgTypeNeedTranslate ()) {
			return;
		}
		// Set before the request so that a repeat call during the round trip returns early.
		msg.translating = true;
		EventCenter.Instance.TranslateMsgId.Broadcast (msg.msgid);

        
        Rpc.Send<List<P_TransMsg>>("translateMsg", Json.ToJsonString(new object[] { msg.msgid.ToString(), "", langCode }), delegate (List<P_TransMsg> data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                msg.trans_msg = data[0].trans;
                msg.lang = data[0].source;
                msg.translated = true;
                msg.translating = false;
                // The message may also sit in the batch queue, so it is removed there too to keep
                // TranslateMsgList from sending it again.
                if (this._msgNeedTrans.ContainsKey(msg.msgid))
                {
                    this._msgNeedTrans.Remove(msg.msgid);
                }
                EventCenter.Instance.TranslateMsgIdFinish.Broadcast(data[0].id);
            }
        }, delegate (string errorMsg)
        {
            msg.translated = false;
            msg.translating = false;
            // translate_fail stays set; TranslateMsgList skips failed messages from then on.
            msg.translate_fail = true;
        }, false, false, 0);
    }


	public void TranslateMsgList (string langCode)
	{
		if (this._msgNeedTrans.Count == 0) {
			return;
		}
        // Resets the shared builder and the comma flag, because both are fields that hold state
        // from the previous call.
        _sb.Length = 0;
        _first = true;

		foreach (var msg in this._msgNeedTrans) {
			// Only untouched messages go into the batch. For keys 5, 7 and 9 where 7 is already
			// translating, ids becomes "5,9".
			if (msg.Value.translated || msg.Value.translating || msg.Value.translate_fail) {
				continue;
			}
			if (!_first) {
                _sb.Append(",");
			}
            _sb.Append(msg.Key);
			msg.Value.translating = true;
			EventCenter.Instance.TranslateMsgId.Broadcast (msg.Key);
			_first = false;
		}
        string ids = _sb.ToString();
        // Every queued message was skipped, so there is nothing to request.
        if (string.IsNullOrEmpty (ids)) {
			return;
		}

        Rpc.Send<List<P_TransMsg>>("translateMsg", Json.ToJsonString(new object[] { ids, "", langCode }), delegate (List<P_TransMsg> data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                // A reply id that is no longer queued is ignored.
                if (!this._msgNeedTrans.ContainsKey(data[index].id))
                {
                    continue;
                }
                this._msgNeedTrans[data[index].id].trans_msg = data[index].trans;
                this._msgNeedTrans[data[index].id].lang = data[index].source;
                this._msgNeedTrans[data[index].id].translated = true;
                this._msgNeedTrans[data[index].id].translating = false;
                this._msgNeedTrans.Remove(data[index].id);
                EventCenter.Instance.TranslateMsgIdFinish.Broadcast(data[index].id);
            }
            // Fires once per batch, after the per-message events.
            EventCenter.Instance.TransFinish.Broadcast();
        }, delegate (string errorMsg)
        {
            // The error path flags every message still in the queue as failed, not only those in
            // this batch.
            foreach (var msg in this._msgNeedTrans)
            {
                msg.Value.translated = false;
                msg.Value.translating = false;
                msg.Value.translate_fail = true;
            }
        }, false, false, 0);
    }

	// 根据出战舰队请求出战舰队信息
	public void GetShareShipInfo(int shipId, int uid, Action<P_ShipInfo> callback)
    {
        Rpc.SendWithTouchBlocking<P_ShipInfo>("getShareShipInfo", Json.ToJsonString(new object[] { shipId, uid }), delegate (P_ShipInfo data)
        {
            if (null != callback)
            {
                callback(data);
            }
        }, null);
    }

	// 根据分享fid取出战舰队列表数据
	public void GetShareFleetInfo(int fid, Action<List<ShareFleet>> callback)
    {
        Rpc.SendWithTouchBlocking<List<ShareFleet>>("getShareShipTeamInfo", Json.ToJsonString(new object[] { fid }), delegate (List<ShareFleet> data)
        {
            if (null != callback)
            {
                callback(data);
            }
        }, null);
    }
    
}
