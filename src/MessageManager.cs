/*
 * Queues typed messages, optionally delayed, and delivers them to registered callbacks from
 * Update, which runs as a GameModule through the singleton base. A Message carries its type, its
 * remaining delay and a delivered flag. Update counts delays down, calls each callback for due
 * messages, marks them delivered and removes them after the pass.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Message
{
    private eMessage m_kMessageType;
    public float DelayTime;
    public bool Delivered;

    public Message(eMessage _kMessageType)
    {
        DelayTime = 0f;
        Delivered = false;
        m_kMessageType = _kMessageType;
    }

    public Message(eMessage _kMessageType, float _fDelayTime)
    {
        DelayTime = _fDelayTime;
        Delivered = false;
        m_kMessageType = _kMessageType;
    }

    public eMessage GetMessageType()
    {
        return m_kMessageType;
    }
}

public class MessageManager : SingletonObject<MessageManager>
{
    List<Message> m_kMessages = new List<Message>();

    public delegate void MessageCallback();
    Dictionary<eMessage, List<MessageCallback>> m_dMessageCallbacks = new Dictionary<eMessage, List<MessageCallback>>();
    //////////////////////////////////////////////////////////////////////////
    public override void Update()
    {
        if (null == m_kMessages || 0 == m_kMessages.Count)
        {
            return;
        }

        foreach (Message kMessage in m_kMessages)
        {
            // The delay is counted down by frame time and checked again on the next Update. A
            // delay of 0.05 with 0.02-second frames reads 0.05, 0.03, 0.01, then -0.01, and the
            // message is delivered on the fourth Update.
            if (0 < kMessage.DelayTime)
            {
                kMessage.DelayTime -= Time.deltaTime;
                continue;
            }

            List<MessageCallback> lFuncs = null;

            if (m_dMessageCallbacks.TryGetValue(kMessage.GetMessageType(), out lFuncs))
            {
                foreach (MessageCallback kFunc in lFuncs)
                {
                    if (null != kFunc)
                        kFunc();
                }
            }

            // A message with no registered callbacks is still marked delivered, so it is dropped
            // rather than kept.
            kMessage.Delivered = true;
        }

        // Removal happens after the loop because the list cannot change while it is being
        // enumerated.
        m_kMessages.RemoveAll((Message _kMessage) =>
        {
            return _kMessage.Delivered;

        });
    }

    public void SendMessage(eMessage _kMessageType)
    {
        m_kMessages.Add(new Message(_kMessageType));
    }

    public void SendMessage(eMessage _kMessageType, float _fDelayTime)
    {
        m_kMessages.Add(new Message(_kMessageType, _fDelayTime));
    }

    public enum ERROR_INFO
    {
        REGISTER_MESSAGE_OK,
        MESSAGE_ALREADY_REGISTER
    }

    public ERROR_INFO RegisterMessage(eMessage _kType, MessageCallback _kCallback)
    {
        // Only one callback per type is accepted. A second registration for a type already in the
        // map is refused without adding it.
        if (m_dMessageCallbacks.ContainsKey(_kType))
        {
            return ERROR_INFO.MESSAGE_ALREADY_REGISTER;
        }
        else
        {
            m_dMessageCallbacks[_kType] = new List<MessageCallback>();
            m_dMessageCallbacks[_kType].Add(_kCallback);
        }
        return ERROR_INFO.REGISTER_MESSAGE_OK;
    }

    public void UnRegisterMessage(eMessage _kType, MessageCallback _kCallback)
    {
        List<MessageCallback> lMessageCallbackList;
        if (m_dMessageCallbacks.TryGetValue(_kType, out lMessageCallbackList))
        {
            lMessageCallbackList.Remove(_kCallback);
        }
    }
}
