/*
 * Tracks progress toward the next extra-word cookie-jar reward and pays it out. Goals and coin
 * amounts come from two tables indexed by the number of rewards already claimed, clamped to the
 * last entry. Progress is the lifetime word count minus the goals of all earlier rewards, worked
 * out the same way in CanGetCookieJarReward and Init. Init redraws the coin amount, the counter,
 * the cookie sprites, the character animation, the progress mask and the claim button; it runs on
 * entry, on leave and after each claim.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using Data;

public class ExtraWordPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
	Camera cam;
    [SerializeField]
    GameObject curtain;

    [SerializeField]
    GameObject cookie_full;

    [SerializeField]
    GameObject cookie_half;

    [SerializeField]
    Transform coinTrans;

    [SerializeField]
    TextMeshPro count;

    [SerializeField]
    TextMeshPro findCount;

    [SerializeField]
    tk2dUIMask mask;

    [SerializeField]
    GameObject btn_claim;

    [SerializeField]
    Animator jack;

    bool isAnimation = false;

    int[] rewardCoin;

    /// <summary>
    /// Words needed for each successive reward; from the 22nd reward on, every goal is 60.
    /// </summary>
    static readonly int[] goalExtraWords = new int[] {
        5, 5, 10, 15, 15, 20, 20, 20, 20, 20, 30, 30, 30, 40, 40, 40, 40, 50, 50, 50, 50, 60
    };

    static readonly int[] srewardCoins = new int[] {
        10, 15, 20, 20, 20, 25, 25, 25, 25, 25, 30, 30, 30, 35, 35, 35, 35, 40, 40, 40, 40, 45
    };

    List<string> extraWords;

    string jackAnimation;

    #region Unity
    void Awake()
    {
        rewardCoin = srewardCoins;
    }

    #endregion

    #region Public Method

    public void DoDataExchange()
    {
      //No Impl
    }

    public void OnEnterPopup(object param)
    {
        extraWords = param as List<string>;
        BMSoundHelper.Play("bowwow");
        Init();
    }

    public void OnLeavePopup()
    {
        Init();
    }

    /// <summary>
    /// Example: 12 lifetime words after one claim leaves 12 - 5 = 7, and the next goal is 5, so a
    /// reward is available.
    /// </summary>
    public static bool CanGetCookieJarReward()
    {
        int count = DataContainer<Data.Root>.Data.gameData.record.totalCookieJarCount;
        int goalIndex = 0;

        if (DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount > 0)
        {
            for (int i = 0; i < DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount; ++i)
            {
                goalIndex = CalcCookieJarRewardCount(i);
                count -= goalExtraWords[goalIndex];
            }
        }

        goalIndex = CalcCookieJarRewardCount(DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount);

        if (count >= goalExtraWords[goalIndex])
        {
            return true;
        }

        return false;
    }
    #endregion

    #region Private Method
    void OnList()
    {
        BMSoundHelper.Play("btn_click");
        // Passes the counter text and the word list in the order ExtraWordListPopup reads them.
        object[] objs = new object []{findCount.text, extraWords};
        
        Scene.ShowPopup("ExtraWordListPopup", objs);
    }

    void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("ExtraWordPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("ExtraWordPopup");
    }

    void OnClaim()
    {
        if (!CanGetCookieJarReward())
        {
            return;
        }

        if (isAnimation)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        if (CanGetCookieJarReward())
        {
            isAnimation = true;
            Vector3 screen = cam.WorldToScreenPoint(coinTrans.position);
            PlayOverlayHandler.CoinAnimation(screen, () => {
                // Runs after the coin animation: it pays the clamped coin amount, increments and
                // saves the claim count so the next goal applies, and then redraws through Init.
                int rewardIndex = DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount;
                if (rewardIndex >= rewardCoin.Length)
                {
                    rewardIndex = rewardCoin.Length - 1;
                }
                
                PlayOverlayHandler.OnUpdateCoin(rewardCoin[rewardIndex], "ExtraWordReward");

                DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount++;
                DataContainer<Data.Root>.Data.gameData.SaveContext();

                isAnimation = false;
                Init();
            });
        }
    }

    void OnHowTo()
    {
        if(isAnimation)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        Scene.ShowPopup ("HowToExtraWordPopup");
    }

    void Init()
    {
        isAnimation = false;

        int rewardIndex = DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount;
        if (rewardIndex >= rewardCoin.Length)
        {
            rewardIndex = rewardCoin.Length - 1;
        }

        count.text = string.Format("x{0}", rewardCoin[rewardIndex]);

        //CalcCount
        int collectCount = DataContainer<Data.Root>.Data.gameData.record.totalCookieJarCount;
        int goalIndex = 0;

        if (DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount > 0)
        {
            for (int i = 0; i < DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount; ++i)
            {
                goalIndex = CalcCookieJarRewardCount(i);
                collectCount -= goalExtraWords[goalIndex];
            }
        }

        goalIndex = CalcCookieJarRewardCount(DataContainer<Data.Root>.Data.gameData.record.cookieJarRewardCount);
        findCount.text = string.Format("{0}/{1}", collectCount, goalExtraWords[goalIndex]);

        cookie_full.SetActive(false);
        cookie_half.SetActive(false);

        // goal / 3 is integer division, so with a goal of 5 the half cookie appears from 2 words.
        if (collectCount > goalExtraWords[goalIndex]/3)
        {
            cookie_half.SetActive(true);
        }

        // Clears the previous trigger before setting the new one, so a stale trigger cannot fire
        // after the state changes.
        if (!string.IsNullOrEmpty(jackAnimation))
        {
            jack.ResetTrigger(jackAnimation);
        }

        if (collectCount >= goalExtraWords[goalIndex])
        {
            cookie_full.SetActive(true);
            jack.SetTrigger("jack_charge");
            jackAnimation = "jack_charge";
        }
        else
        {
            jack.SetTrigger("jack_idle");
            jackAnimation = "jack_idle";
        }
        

		// The mask is reset to full width first because the next line scales from mask.size.x;
		// without the reset, each Init would shrink an already shrunk mask.
		mask.size = new Vector2 (7.858939f, 1.13f);
        // The mask covers the part not yet collected: 3 of 5 words gives 7.858939 * 0.4, about
        // 3.14; at or past the goal, the width is clamped to 0.
        float size = mask.size.x * (1f - ((float)collectCount / (float)goalExtraWords[goalIndex]));
        size = size <= 0f ? 0f : size;

        mask.size = new Vector2(size, mask.size.y);
        mask.Build();
        btn_claim.SetActive(CanGetCookieJarReward());
    }

    /// <summary>
    /// Returns count unchanged unless it runs past the goal table, in which case it returns the
    /// last index, 21.
    /// </summary>
    static int CalcCookieJarRewardCount(int count)
    {
        int goalIndex = count;
        if (goalIndex >= goalExtraWords.Length)
        {
            goalIndex = goalExtraWords.Length - 1;
        }

        return goalIndex;
    }
    #endregion
}
