/*
 * Grants a daily login coin reward for up to seven days, keeping the last claim date and the
 * claimed-day count in PlayerPrefs. IsRewardDay must run before the popup opens, because it loads
 * the stored count into the static rewardDayCount that OnEnterPopup and the reward callbacks index
 * with. Closing, claiming and escaping all play the same coin animation, grant
 * coins[rewardDayCount], save and close.
 */
using UnityEngine;
using System;

public class DailyRewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
	Camera cam;
    [SerializeField]
    GameObject curtain;

    [SerializeField]
    GameObject[] todays;

    [SerializeField]
    GameObject[] checks;

    [SerializeField]
    tk2dSprite[] icon_coins;

    [SerializeField]
    Transform aniStartPos;

    /// <summary>
    /// Coins per day, indexed by rewardDayCount from 0 to 6.
    /// </summary>
    readonly int[] coins = new int[]{
        20, 25, 30, 40, 50, 60, 70
    };

    static int rewardDayCount = 0;

    /// <summary>
    /// Set when a reward animation starts so further taps cannot grant the reward twice; only
    /// OnEnterPopup clears it.
    /// </summary>
    bool isAnimation = false;

    #region Unity

    #endregion

    #region Public Method

    public void DoDataExchange()
    {
      //No Impl
    }

    public void OnEnterPopup(object param)
    {
        isAnimation = false;
        todays[rewardDayCount].SetActive(true);
        Color color = Color.white;
        color.a = 0.5f;
        // Days already claimed get a tick, and their coin icons are drawn at half alpha.
        for(int i = 0; i < rewardDayCount; ++i)
        {
            checks[i].SetActive(true);
            icon_coins[i].color = color;
        }
    }

    public void OnLeavePopup()
    {
       
    }

    public static bool IsRewardDay()
    {
        bool isReward = true;
        // No reward if the stored local date string equals today's or seven days are already
        // claimed; otherwise the stored count becomes the day index.
        string current = DateTime.Now.ToString("yyyy-MM-dd");
        string prev = PlayerPrefs.GetString("REWARD_TODAY", string.Empty);

        if(current.Equals(prev))
        {
            isReward = false;
        }
        else
        {
            int count = PlayerPrefs.GetInt("REWARD_COUNT", 0);

			if(count >= 7)
			{
				isReward = false;
			}
			else
			{
				rewardDayCount = count;
			}
        }

        return isReward;
    }

    #endregion

    #region Private Method
    void OnClose()
    {
        if(isAnimation)
        {
            return;
        }

        isAnimation = true;
        Vector3 screen = cam.WorldToScreenPoint (aniStartPos.position);
        PlayOverlayHandler.CoinAnimation (screen, () => {
            PlayOverlayHandler.OnUpdateCoin(coins[rewardDayCount], "DailyReward");
            SaveData();
            Scene.ClosePopup("DailyRewardPopup");
        });
    }

    void OnClaim()
    {
        if(isAnimation)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        isAnimation = true;
        Vector3 screen = cam.WorldToScreenPoint (aniStartPos.position);
        PlayOverlayHandler.CoinAnimation (screen, () => {
            PlayOverlayHandler.OnUpdateCoin(coins[rewardDayCount], "DailyReward");
            SaveData();
            Scene.ClosePopup("DailyRewardPopup");
        });
    }


    void OnEscape()
    {
        if(isAnimation)
        {
            return;
        }

        isAnimation = true;
        Vector3 screen = cam.WorldToScreenPoint (aniStartPos.position);
        PlayOverlayHandler.CoinAnimation (screen, () => {
            PlayOverlayHandler.OnUpdateCoin(coins[rewardDayCount], "DailyReward");
            SaveData();
            Scene.ClosePopup("DailyRewardPopup");
        });
    }

    void SaveData()
    {
        // The pre-increment saves the next day index: claiming day index 2 grants 30 coins and
        // stores a count of 3.
        PlayerPrefs.SetInt("REWARD_COUNT", ++rewardDayCount);
        PlayerPrefs.SetString("REWARD_TODAY", DateTime.Now.ToString("yyyy-MM-dd"));
    }
    #endregion
}
