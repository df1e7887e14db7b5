/*
 * Fills six scratch-card images with a random mix of zero to two copies of the prize sprite plus
 * distinct decoy sprites, then shuffles them before assigning.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScratchImageCtrl : MonoBehaviour {

    public Image[] Images;
    //红包和金币coin的 icon 用NotRewardSprite下标
    public Sprite[] NotRewardSprite;
    //不同领取数量
    public Sprite[] RewardSprite;
    

    /// <summary>
    /// 根据奖品ID重置图片精灵
    /// </summary>
    /// <param name="rewardId"></param>
    public void ResetImage(int rewardId)
    {
        // Random.Range with int arguments excludes the upper bound, so 0, 1 or 2 slots get the
        // prize sprite; rewardId is a 1-based index into RewardSprite.
        int haveRandCount = Random.Range(0,3);
        List<Sprite> sprites = new List<Sprite>();

        List<int> usedIndexes = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            if(i < haveRandCount)
            {
                sprites.Add(RewardSprite[rewardId - 1]);
            }
            else
            {
                // Draws again until it finds an unused decoy whose name, parsed as an integer
                // minus 19, differs from rewardId. Decoy names must parse as integers, and there
                // must be enough eligible decoys to fill the remaining slots or the loop never
                // ends.
                int curRand;
                do
                {
                    curRand = Random.Range(0, NotRewardSprite.Length);
                }
                while (int.Parse( NotRewardSprite[curRand].name) - 19 == rewardId || usedIndexes.Contains(curRand));

                usedIndexes.Add(curRand);
                sprites.Add(NotRewardSprite[curRand]);
            }


            
        }
        //随机排序
        sprites = sprites.RandomSort();

        //根据sprites设置图片精灵
        for (int i = 0; i < 6; i++)
        {
            // Images needs at least six entries, one for each sprite in the list.
            Images[i].sprite = sprites[i];
            Images[i].SetNativeSize();
        }
    }
}
