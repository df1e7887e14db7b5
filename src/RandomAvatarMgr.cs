/*
 * Runs a pool of avatar items that walk to answer buttons, stack beside them and may hop to
 * another answer. The manager instantiates RandomAvatarCount copies of the template at
 * construction; StartSelect activates 3 to 5, sending about half to the correct button and the
 * rest to the others. ItemMove takes an item out of its old stack in the shared sortAvatarDic,
 * tweens it beside its button, then adds it to the new stack and SortAvatar fans that stack out.
 * HideAllAvatar ends the round by clearing Alive, deactivating items and rebuilding the stacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;

/// <summary>
/// SelectBtn is a zero-based button index and IsLeft the side; together they name the sortAvatarDic
/// stack the item joins once it arrives.
/// </summary>
public class RandomAvatarItem : MonoBehaviour
{
    public RawImage Image;
    public bool IsLeft;
    public RectTransform Rtf;

    public bool Alive;

    public int SelectBtn;

    private void Awake()
    {
        Rtf = transform as RectTransform;
    }

    public void SetRawImage(Texture2D texture)
    {
        Image.texture = texture;
    }

    private readonly float randomJumpPro = 0.3f;
    public bool IsJumped;

    public void RandomJump()
    {
        // Rolls once with a 30% chance; a scheduled jump picks one of the other two buttons at
        // random and lands on the opposite side.
        if (Utils.RandomProbability(randomJumpPro))
        {
            IsJumped = true;
            Timer.Register(UnityEngine.Random.Range(0.5f, 1.5f), () =>
            {
                // A round that has ended leaves its avatars where HideAllAvatar put them.
                if (!Alive) return;
                // SelectBtn is zero-based while GetAntherAnswer takes a one-based answer, hence
                // the + 1: SelectBtn 0 gives answer 1 and returns buttons 1 and 2.
                var anotherIndex = MonoSingleton<RandomAvatarMgr>.Inst.GetAntherAnswer(SelectBtn + 1);
                var r = Utils.RandomProbability(0.5f)
                    ? 0
                    : 1;
                ItemMove(anotherIndex[r], !IsLeft);
            });
        }
    }


    private bool _isMoving;

    public void ItemMove(int btn, bool isleft, bool isRandomJump = true)
    {
        // Requests made while a move tween runs are dropped, including a jump whose timer fires
        // mid-flight.
        if (_isMoving)
        {
            return;
        }

        Rtf.localScale = Vector3.one;
        // On the first move of a round the item is in no stack yet, so nothing is removed;
        // otherwise the old stack closes the gap.
        if (MonoSingleton<RandomAvatarMgr>.Inst.sortAvatarDic[SelectBtn][IsLeft].Contains(this))
        {
            MonoSingleton<RandomAvatarMgr>.Inst.sortAvatarDic[SelectBtn][IsLeft].Remove(this);
            MonoSingleton<RandomAvatarMgr>.Inst.SortAvatar(SelectBtn, IsLeft);
        }

        SelectBtn = btn;
        IsLeft = isleft;
        _isMoving = true;
        Vector2 aimPos;
        if (IsLeft)
        {
            aimPos = new Vector2(MonoSingleton<GameMgr>.Inst.btnPosList[btn].x - 150,
                MonoSingleton<GameMgr>.Inst.btnPosList[btn].y);
        }
        else
        {
            aimPos = new Vector2(MonoSingleton<GameMgr>.Inst.btnPosList[btn].x + 150,
                MonoSingleton<GameMgr>.Inst.btnPosList[btn].y);
        }

        Rtf.DOAnchorPos(aimPos, 0.5f).OnComplete(() =>
        {
            // The item joins its new stack only once it arrives, so SortAvatar never lays out an
            // avatar still in motion, and only while its round goes on.
            if (!Alive)
            {
                _isMoving = false;
                return;
            }
            MonoSingleton<RandomAvatarMgr>.Inst.sortAvatarDic[SelectBtn][IsLeft].Add(this);
            _isMoving = false;
            MonoSingleton<RandomAvatarMgr>.Inst.SortAvatar(SelectBtn, IsLeft);
            // IsJumped stays set once a jump is scheduled, so the jump's own arrival does not roll
            // again until HideAllAvatar clears it.
            if (isRandomJump && !IsJumped)
            {
                RandomJump();
            }
        });
    }

    private Vector3 aimMovePos;

    public void MoveBakcOrForward(Vector2 pos, Vector3 scale)
    {
        Rtf.DOAnchorPos(pos, 0.2f).SetAutoKill();
        Rtf.DOScale(scale, 0.2f).SetAutoKill();
    }
}

public class RandomAvatarMgr : MonoSingleton<RandomAvatarMgr>
{
    public List<RandomAvatarItem> randomAvatarCollection = new List<RandomAvatarItem>();

    public Dictionary<int, Dictionary<bool, List<RandomAvatarItem>>> sortAvatarDic;

    protected override void Construct()
    {
        InitRanmodAvatarList();
        ResetDic();
    }

    public void ResetDic()
    {
        sortAvatarDic = new Dictionary<int, Dictionary<bool, List<RandomAvatarItem>>>();
        for (int i = 0; i < 3; i++)
        {
            var selected = new Dictionary<bool, List<RandomAvatarItem>>();
            selected.Add(true, new List<RandomAvatarItem>());
            selected.Add(false, new List<RandomAvatarItem>());
            sortAvatarDic.Add(i, selected);
        }
    }

    public RandomAvatarItem RandomAvatarItem;

    protected override void Release()
    {
    }

    /// <summary>
    /// 初始化随机头像物体
    /// </summary>
    private void InitRanmodAvatarList()
    {
        // StartSelect indexes up to five items from this pool, so RandomAvatarCount must be at
        // least 5.
        for (int i = 0; i < MonoSingleton<GameMgr>.Inst.RandomAvatarCount; i++)
        {
            var item = Instantiate(RandomAvatarItem, transform);
            item.gameObject.SetActive(false);
            randomAvatarCollection.Add(item);
        }
    }

    public void SetRandomAvatar()
    {
        var list = MonoSingleton<GameMgr>.Inst.GetRandomAvatarList();
        for (int i = 0; i < MonoSingleton<GameMgr>.Inst.RandomAvatarCount; i++)
        {
            // The list from GetRandomAvatarList must hold at least RandomAvatarCount textures,
            // matched to items by position.
            randomAvatarCollection[i].SetRawImage(list[i]);
        }
    }

    public void StartSelect(bool isRandomJump)
    {
        // Nothing is shown unless isRandomJump is true, so the ItemMove calls below always pass
        // true.
        if (!isRandomJump) return;
        var now = UserInfo.NowLevelAnswer;
        var randomCount = UnityEngine.Random.Range(3, 6);
        // Range(3, 6) yields 3 to 5 avatars and the rounded-up half go to the right answer: 3 or 4
        // send 2, 5 sends 3.
        var halfRandomIndex = Mathf.Ceil(randomCount / 2f); //选择自己的头像或者正确的向上取整
        for (int i = 0; i < randomCount; i++)
        {
            randomAvatarCollection[i].Alive = true;
            var isLeft = Utils.RandomProbability(0.5f);
            //首先是生成人物
            //首先随机出现在那一个位置
            randomAvatarCollection[i].Rtf.anchoredPosition = Utils.RandomProbability(0.5f)
                ? new Vector2(450, 0)
                : new Vector2(-450, 0);
            randomAvatarCollection[i].gameObject.SetActive(true);

            if (i < halfRandomIndex) //如果小于一半就像正确的位置移动
            {
                // NowLevelAnswer is one-based and buttons zero-based, so answer 2 targets button
                // 1.
                randomAvatarCollection[i].ItemMove(now - 1, isLeft, isRandomJump);
            }
            else
            {
                var antherIndex = GetAntherAnswer(UserInfo.NowLevelAnswer);
                if (Utils.RandomProbability(0.5f))
                {
                    randomAvatarCollection[i].ItemMove(antherIndex[0], isLeft, isRandomJump);
                }
                else
                {
                    randomAvatarCollection[i].ItemMove(antherIndex[1], isLeft, isRandomJump);
                }
            }
        }
    }


    /// <summary>
    /// 进行排序
    /// </summary>
    public void SortAvatar(int btn, bool isleft)
    {
        var listData = sortAvatarDic[btn][isleft];
        var space = isleft
            ? -15
            : 15;
        var basePos = isleft
            ? -150
            : 150;
        var offC = new Vector3(0.1f, 0.1f, 0.1f);
        // Walking from the newest entry, dicIndex 0 is the newest; on the left it sits at x -150
        // at full scale, and dicIndex 2 at -180 with scale 0.8.
        for (var index = listData.Count - 1; index >= 0; index--)
        {
            var item = listData[index];
            // Sibling order follows list order, so later arrivals draw above earlier ones.
            item.Rtf.SetSiblingIndex(index);
            var dicIndex = listData.Count - index - 1;
            // Items already at their x are not tweened, so their scale is left as it is.
            if (item.Rtf.anchoredPosition.x != basePos + space * dicIndex)
            {
                item.MoveBakcOrForward(
                    new Vector2(basePos + space * dicIndex, item.Rtf.anchoredPosition.y),
                    Vector3.one - offC * dicIndex
                );
            }
        }
    }

    public int[] GetAntherAnswer(int answer)
    {
        // Answers outside 1 to 3 fall through and return {0, 0}.
        var antherIndex = new int[2];
        switch (answer)
        {
            case 1:
                antherIndex = new[] {1, 2};
                break;
            case 2:
                antherIndex = new[] {0, 2};
                break;
            case 3:
                antherIndex = new[] {0, 1};
                break;
        }

        return antherIndex;
    }

    public void HideAllAvatar()
    {
        foreach (var item in randomAvatarCollection)
        {
            item.Alive = false;
            item.IsJumped = false;
            item.Rtf.localScale = Vector3.one;
            item.gameObject.SetActive(false);
        }

        ResetDic();
    }
}
