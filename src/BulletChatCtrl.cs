/*
 * Shows scrolling messages about recent winners while the object is enabled and game data has
 * loaded. Whichever comes second, Awake's message listener or OnEnable, calls Init. Init fetches
 * the winner list from the server once and caches it in winList. After that one message is sent at
 * once and another every 10 seconds from a looping timer. Messages reuse idle BulletChatItem
 * objects, and OnDisable cancels the timer and recycles every item.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using DG.Tweening;
using UnityTimer;

public class BulletChatCtrl : MonoBehaviour
{
    public BulletChatItem BulletChat;
    public List<BulletChatItem> BulletChatList = new List<BulletChatItem>();

    private JArray winList;
    private bool isInit = false;
    private bool isEnable = false;
    public int count;
    private Timer _timer;
    private void Awake()
    {
        Messenger.AddListener(Constant.MSG_DataInitOver, () =>
        {
            isInit = true;
            if (isEnable) Init();
        });
    }

    private void OnEnable()
    {
        isEnable = true;
        if (isInit)
        {
            Init();
        }
    }

    private void Init()
    {
        if(winList==null)
        {
            HttpHandler.RequestWinList((token) =>
            {
                winList = token.Value<JArray>("winnerPlayers");
                // Disabled before the reply came: OnEnable starts the chat instead.
                if (isEnable) StartShowBulletChat();
            });
        }
        else
        {
            StartShowBulletChat();
        }
    }

    public void StartShowBulletChat()
    {
        MoveBulletChat();
        _timer = Timer.Register(10, MoveBulletChat, null, true);
    }
    public void MoveBulletChat()
    {
        if (winList.Count == 0) return;
        count+=1;
        // This local hides the BulletChat field; the field is the prefab cloned below.
        BulletChatItem BulletChat = null;
        // The loop keeps the last idle item in the list; when no item is idle, the pool grows by
        // one.
        foreach (var item in BulletChatList)
        {
            if(item.IsRecovery)
            {
                BulletChat = item;
            }
        }
        if(BulletChat==null)
        {
            BulletChat = Instantiate(this.BulletChat, transform);
            BulletChat.IsRecovery = true;
            BulletChatList.Add(BulletChat);
        }
        // count is raised before it is used, so the first message shows entry 1, and the list
        // wraps by modulo. An empty list shows nothing.
        JToken record = winList[count%winList.Count];
        var randomId = record.Value<string>("randId");
        var amount = record.Value<int>("amount");
        // Random.Range with int arguments excludes the top value, so y runs from -95 to 52.
        BulletChat.StartMove($"恭喜ID: {randomId} 提现 {amount} 元", UnityEngine.Random.Range(-95, 53));
    }

    private void OnDisable()
    {
        isEnable = false;
        if(_timer!=null)
        {
            _timer.Cancel();
            _timer = null;
        }
        foreach (var item in BulletChatList)
        {
            item.Recovery();
        }
    }
}
