/*
 * Runs one game scene: shows the saved level and coin total, and counts enemy deaths against the
 * total that create sets. Clearing the level increments the saved level and reloads the scene 2
 * seconds later. Ads go through PlatformControl, which answers through whichever handler was
 * assigned to sdkCallBack just before the request. After a loss, a coin chest offer may be shown
 * up to three times per 24-hour window, tracked in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameManage : MonoBehaviour
{
    public GameObject gameOverUI;
    public GameObject gameGoldUI;
    public GameObject gameOverObj;
    public GameObject levelCompleteUI;
    public Text coinText;
    public Text reStartText;

    [HideInInspector]
    public int enemyCount;
    public Text levelText;
    public GameObject hitUI;
    int enemyDieCount;
    int coinCount;
    public bool IsRestart = false;
    // Start is called before the first frame update
    void Start()
    {
        int level = PlayerPrefs.GetInt("level");
        if (level == 0)
        {
            level = 1;
            PlayerPrefs.SetInt("level", 1);
        }
        levelText.text = "关卡 " + level;
        coinCount = PlayerPrefs.GetInt("coin");
        coinText.text = string.Empty + coinCount;

    }
    //开局领宝箱
    public void gameGoldBtn()
    {
        // The handler is assigned first because the SDK reports back through this single shared
        // slot.
        PlatformControl.Instance.sdkCallBack = gameGoldCallBack;
        PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.REWARDGAMEER);
    }
    public void gameGoldCallBack(bool result)
    {
        if (result)
        {
            gameGoldUI.SetActive(false);
            // Claiming the chest pays 20 coins and starts a fresh 24-hour cooldown.
            coinCount += 20;
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = string.Empty + coinCount;
            ResetNextRewardTime();
        }
    }
    public void gameGoldHide()
    {
        gameGoldUI.SetActive(false);
    }
    public void niceHit()
    {
    }
    IEnumerator waitNiceHit()
    {
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(0.5f);
    }
    public void enemyDie()
    {
        enemyDieCount++;
        if (enemyDieCount >= enemyCount)
        {
            levelCompleteUI.SetActive(true);
            // The saved level is raised at once, so the reload two seconds later makes create and
            // Start read the next level.
            PlayerPrefs.SetInt("level", PlayerPrefs.GetInt("level") + 1);
            StartCoroutine(levelComplete());
            PlatformControl.Instance.sdkCallBack = winCallBack;
            PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.INSTEREREND);
        }
    }
    public void winCallBack(bool result)
    {
        
    }
    IEnumerator levelComplete()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void coinAdd(int count)
    {
        coinCount += count;
        PlayerPrefs.SetInt("coin", coinCount);
        coinText.text = string.Empty + coinCount;
    }
    public void hit()
    {
        // Switching the object off and on again reruns its enable-time behaviour, so each hit
        // replays it.
        hitUI.SetActive(false);
        hitUI.SetActive(true);
    }
    public void btnRestart()
    {
        PlatformControl.Instance.sdkCallBack = reStartCallBack;
        PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.REWARDGAMEST);
    }
    public void reStartCallBack(bool result)
    {
        if (result)
        {
            gameOverUI.SetActive(false);
            Time.timeScale = 1f;
            IsRestart = true;
        }
    }
    public void btnPause()
    {
        // Time is frozen before the ad is requested; btnResume or btnMain set it back to 1.
        Time.timeScale = 0f;
        PlatformControl.Instance.sdkCallBack = pauseAdCallBack;
        PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.INSTEREND);
    }
    public void pauseAdCallBack(bool result)
    {
        
    }
    public void btnResume()
    {
        Time.timeScale = 1f;
    }
    public void btnMain()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("main");
    }
    public void gameOver()
    {
        gameOverUI.SetActive(true);
        int gameCount = PlayerPrefs.GetInt("GAMEREWARDCOUNT");
        // The chest is offered only when the cooldown has passed and fewer than three offers were
        // counted. Each offer raises the count, and the third starts a 24-hour cooldown and resets
        // the count. For example, counts 0, 1 and 2 become 1, 2 and 3, and the third calls
        // ResetNextRewardTime.
        if(CanRewardNow()&& gameCount < 3)
        {
            PlayerPrefs.SetInt("GAMEREWARDCOUNT", ++gameCount);
            if(gameCount>=3)
            {
                ResetNextRewardTime();
            }
            gameGoldUI.SetActive(true);
        }
    }
    IEnumerator waitGameOver()
    {
        yield return new WaitForSeconds(1);
        gameOverUI.SetActive(true);
    }
    // 重置下次浏览广告奖励的时间
    public void ResetNextRewardTime()
    {
        // Moves the next allowed time 24 hours ahead and clears the offer count.
        DateTime time = DateTime.Now.Add(new TimeSpan(24, 0, 0));
        NextRewardTime(time);
        PlayerPrefs.SetInt("GAMEREWARDCOUNT",0);
    }
    private void NextRewardTime(DateTime time)
    {
        // ToBinary packs the DateTime into a long, which is stored as a string because PlayerPrefs
        // has no 64-bit integer setter.
        PlayerPrefs.SetString("GAME_NEXT_TIME", time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    // 获取下次浏览广告奖励的时间
    private DateTime GetNextRewardTime()
    {
        string rewardTime = PlayerPrefs.GetString("GAME_NEXT_TIME", string.Empty);
        if (!string.IsNullOrEmpty(rewardTime))
        {
            return DateTime.FromBinary(Convert.ToInt64(rewardTime));
        }
        // With nothing saved the deadline is the current time, so TimeUntilReward comes out zero
        // or negative and a reward is allowed.
        return DateTime.Now;
    }
    // 现在距离下次奖励的时间
    public TimeSpan TimeUntilReward
    {
        get
        {
            return GetNextRewardTime().Subtract(DateTime.Now);
        }
    }

    // 是否达到可领取时间
    public bool CanRewardNow()
    {
        return TimeUntilReward <= TimeSpan.Zero;
    }
}
