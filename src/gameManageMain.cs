/*
 * Runs the main menu: applies forces that keep the player model bobbing near its start point, and
 * lets the user browse and buy bodies and weapons (wq). Ownership is saved as body<n> or wq<n> set
 * to 1, and the equipped indexes as bodyUse and wqUse. Every browse or purchase calls check_body
 * or check_wq to refresh the preview, price and button label. Without enough coins, a rewarded ad
 * can unlock the item instead. A daily coin offer follows the same three-offers-per-24-hours rule
 * as the game scene, but with its own keys.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameManageMain : MonoBehaviour
{
    public Text coinText, pieceText_body, pieceText_wq, succesText, HPbodyText, atkWqText;
    public Text btnBuyText_body, btnBuyText_wq;
    public SpriteRenderer bodyImage;
    /// <summary>
    /// Per-item tables indexed by bodyNum or wqNum. The body tables need an entry for every body
    /// sprite, and the wq tables one for every wq prefab, since browsing wraps on body.Length and
    /// wq.Length.
    /// </summary>
    public Sprite[] body, wqIcon;
    public int[] pieceCount_body,pieceCount_wq;
    public float[] HPbody, atkWq;
    public GameObject[] wq;
    [HideInInspector]
    public int coinCount;
    public Transform player;
    public float forceCount;
    /// <summary>
    /// The start position that FixedUpdate keeps the player near.
    /// </summary>
    Vector3 posTemp;
    Rigidbody rig;
    public GameObject bodyObj, wqObj;
    int wqNum = 0;int bodyNum = 0;
    /// <summary>
    /// The current weapon preview; check_wq replaces it.
    /// </summary>
    GameObject wqTemp;
    public GameObject noMoneyUI;
    public GameObject mainGoldUI;
    public GameObject goldAdBtn;
    void Start()
    {
        posTemp = player.position;
        rig = player.gameObject.GetComponent<Rigidbody>();
        // An initial push up and to the left starts the idle motion, which FixedUpdate then keeps
        // within bounds.
        rig.AddForce(Vector3.up * forceCount);
        rig.AddForce(Vector3.left * forceCount / 3);

        coinCount = PlayerPrefs.GetInt("coin");
        coinText.text = string.Empty + coinCount;
        bodyNum = PlayerPrefs.GetInt("bodyUse");
        wqNum = PlayerPrefs.GetInt("wqUse");
        // Index 0 of each list is marked owned, so the default body and weapon are usable without
        // buying.
        if (PlayerPrefs.GetInt("body0") == 0)
            PlayerPrefs.SetInt("body0", 1);
        if (PlayerPrefs.GetInt("wq0") == 0)
            PlayerPrefs.SetInt("wq0", 1);
        check_body();
        check_wq();
        // These are hidden after the checks, so bodyObj and wqObj start hidden even if check_body
        // or check_wq enabled them.
        bodyObj.SetActive(false);
        wqObj.SetActive(false);
        PlatformControl.Instance.sdkCallBack = InsterCallBack;
        PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.INIT);
    }
    public void InsterCallBack(bool result)
    {
        
    }
    private void FixedUpdate()
    {
        // Each physics step pushes the player back when it drifts more than 1 unit left or right
        // of its start, and up when it sinks more than 1 unit below. For example, at start x + 1.5
        // a leftward force of forceCount/3 is applied.
        if (player.position.x > posTemp.x + 1)
        {
            rig.AddForce(Vector3.left * forceCount / 3);
        }
        else if (player.position.x < posTemp.x - 1)
        {
            rig.AddForce(Vector3.right * forceCount / 3);
        }
        if (player.position.y < posTemp.y - 1)
        {
            rig.AddForce(Vector3.up * forceCount);
        }
    }
    public void btnPlay()
    {
        SceneManager.LoadScene("game");
    }
    public void btnGoldAd()
    {
        PlatformControl.Instance.sdkCallBack = goldCallBack;
        PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.REWARDINDEX);
    }
    public void goldCallBack(bool result)
    {
        if (result)
        {
            // This ad pays 10 coins, while the daily offer through mainGoldBtn pays 20.
            coinCount += 10;
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = string.Empty + coinCount;
        }
    }
    public void mainGoldBtn()
    {
        PlatformControl.Instance.sdkCallBack = mainGoldCallBack;
        PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.REWARDGAMEER);
    }
    public void mainGoldCallBack(bool result)
    {
        if (result)
        {
            mainGoldUI.SetActive(false);
            coinCount += 20;
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = string.Empty + coinCount;
            // Claiming the daily offer also starts its 24-hour cooldown and clears the offer
            // count.
            ResetNextRewardTime();
        }
    }
    public void mainGoldHide()
    {
        mainGoldUI.SetActive(false);
    }
    public void btnBodyPrevious()
    {
        bodyNum--;
        // Browsing wraps around: with 3 bodies, Previous from 0 goes to 2, and Next from 2 goes to
        // 0.
        if (bodyNum < 0)
        {
            bodyNum = body.Length - 1;
        }
        check_body();
    }
    public void btnBodyNext()
    {
        bodyNum++;
        if (bodyNum > body.Length - 1)
        {
            bodyNum = 0;
        }
        check_body();
    }
    public void btnBuy_body()
    {
        // An owned body is equipped, an affordable one is bought and equipped, and otherwise a
        // rewarded ad is requested.
        if (PlayerPrefs.GetInt("body" + bodyNum) == 1)
        {
            // If this body is already equipped, nothing changes.
            if (PlayerPrefs.GetInt("bodyUse") != bodyNum)
            {
                PlayerPrefs.SetInt("bodyUse", bodyNum);
                btnBuyText_body.text = "使用中";
            }
        }
        else if (coinCount >= pieceCount_body[bodyNum])
        {
            coinCount -= pieceCount_body[bodyNum];
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = string.Empty + coinCount;
            PlayerPrefs.SetInt("body" + bodyNum, 1);
            succesText.text = "购买成功";
            // Switching the message off and on reruns its enable-time behaviour, so it replays on
            // every purchase.
            succesText.gameObject.SetActive(false);
            succesText.gameObject.SetActive(true);
            pieceText_body.gameObject.SetActive(false);
            btnBuyText_body.text = "使用中";
            PlayerPrefs.SetInt("bodyUse", bodyNum);
        }
        else
        {
            PlatformControl.Instance.sdkCallBack = bodyBuyCallBack;
            PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.REWARDATK);
        }
    }
    public void bodyBuyCallBack(bool result)
    {
        if (result)
        {
            // The callback reads bodyNum when it runs, so it unlocks whichever body is shown at
            // that moment, and charges no coins.
            PlayerPrefs.SetInt("body" + bodyNum, 1);
            succesText.text = "购买成功";
            succesText.gameObject.SetActive(false);
            succesText.gameObject.SetActive(true);
            pieceText_body.gameObject.SetActive(false);
            btnBuyText_body.text = "使用中";
            PlayerPrefs.SetInt("bodyUse", bodyNum);
            bodyObj.SetActive(false);
        }
    }
    void check_body()
    {
        bodyImage.sprite = body[bodyNum];
        // Expects a child named icon under the same parent as the price text.
        pieceText_body.transform.parent.Find("icon").gameObject.GetComponent<Image>().sprite = body[bodyNum];
        pieceText_body.text = string.Empty + pieceCount_body[bodyNum];
        HPbodyText.text = "血量: " + HPbody[bodyNum];
        int use = PlayerPrefs.GetInt("body" + bodyNum);
        // Label rules: an owned body shows 使用 and hides bodyObj. An unowned body shows 购买 if
        // affordable, otherwise 免费获得 with bodyObj shown. Whichever body is equipped then overrides
        // the label with 使用中.
        if (use == 1)
        {
            pieceText_body.gameObject.SetActive(false);
            btnBuyText_body.text = "使用";
            bodyObj.SetActive(false);
        }
        else
        {
            pieceText_body.gameObject.SetActive(true);
            if (coinCount >= pieceCount_body[bodyNum])
            {
                btnBuyText_body.text = "购买";
                bodyObj.SetActive(false);
            }
            else
            {
                btnBuyText_body.text = "免费获得";
                bodyObj.SetActive(true);
            }
        }
        if (bodyNum == PlayerPrefs.GetInt("bodyUse"))
        {
            btnBuyText_body.text = "使用中";
            bodyObj.SetActive(false);
        }
    }

    public void btnWqPrevious()
    {
        wqNum--;
        if (wqNum < 0)
        {
            wqNum = wq.Length - 1;
        }
        check_wq();
    }
    public void btnWqNext()
    {
        wqNum++;
        if (wqNum > wq.Length - 1)
        {
            wqNum = 0;
        }
        check_wq();
    }
    public void btnBuy_wq()
    {
        if (PlayerPrefs.GetInt("wq" + wqNum) == 1)
        {
            if (PlayerPrefs.GetInt("wqUse") != wqNum)
            {
                // Equipping an owned weapon also hides wqObj, which the equivalent body branch
                // leaves unchanged.
                PlayerPrefs.SetInt("wqUse", wqNum);
                btnBuyText_wq.text = "使用中";
                wqObj.SetActive(false);
            }   
        }
        else if (coinCount >= pieceCount_wq[wqNum])
        {
            coinCount -= pieceCount_wq[wqNum];
            PlayerPrefs.SetInt("coin", coinCount);
            coinText.text = string.Empty + coinCount;
            PlayerPrefs.SetInt("wq" + wqNum, 1);
            succesText.text = "购买成功";
            succesText.gameObject.SetActive(false);
            succesText.gameObject.SetActive(true);
            pieceText_wq.gameObject.SetActive(false);
            btnBuyText_wq.text = "使用中";
            PlayerPrefs.SetInt("wqUse", wqNum);
        }
        else
        {
            // Same flow as the body purchase, but using the REWARDSPEED ad type and wqBuyCallBack.
            PlatformControl.Instance.sdkCallBack = wqBuyCallBack;
            PlatformControl.Instance.SDKCallBack(PlatformControl.ADTYPE.REWARDSPEED);
        }
    }
    public void wqBuyCallBack(bool result)
    {
        if (result)
        {
            // As with bodies, the callback unlocks whichever weapon wqNum points to when it runs,
            // and charges no coins.
            PlayerPrefs.SetInt("wq" + wqNum, 1);
            succesText.text = "购买成功";
            succesText.gameObject.SetActive(false);
            succesText.gameObject.SetActive(true);
            pieceText_wq.gameObject.SetActive(false);
            btnBuyText_wq.text = "使用中";
            PlayerPrefs.SetInt("wqUse", wqNum);
            wqObj.SetActive(false);
        }

    }
    void check_wq()
    {
        // The previous preview is destroyed first, so only one weapon hangs from the player.
        if (wqTemp)
        {
            Destroy(wqTemp);
        }
        wqTemp = Instantiate(wq[wqNum], player.position, player.rotation);
        wqTemp.transform.SetParent(player.parent);
        // The weapon is turned 90 degrees about y and hinged to the player's rigidbody, so it
        // swings as the player bobs.
        wqTemp.transform.eulerAngles += new Vector3(0, 90, 0);
        wqTemp.GetComponent<HingeJoint>().connectedBody = player.gameObject.GetComponent<Rigidbody>();
        pieceText_wq.transform.parent.Find("icon").gameObject.GetComponent<Image>().sprite = wqIcon[wqNum];
        pieceText_wq.text = string.Empty + pieceCount_wq[wqNum];
        atkWqText.text = "伤害: " + atkWq[wqNum];
        int use = PlayerPrefs.GetInt("wq" + wqNum);
        // Uses the same label rules as check_body, with wqObj in place of bodyObj.
        if (use == 1)
        {
            pieceText_wq.gameObject.SetActive(false);
            btnBuyText_wq.text = "使用";
            wqObj.SetActive(false);
        }
        else
        {
            pieceText_wq.gameObject.SetActive(true);
            if (coinCount >= pieceCount_wq[wqNum])
            {
                btnBuyText_wq.text = "购买";
                wqObj.SetActive(false);
            }
            else
            {
                btnBuyText_wq.text = "免费获得";
                wqObj.SetActive(true);
            }
        }
        if (wqNum == PlayerPrefs.GetInt("wqUse"))
        {
            btnBuyText_wq.text = "使用中";
            wqObj.SetActive(false);
        }
    }
    // 重置下次浏览广告奖励的时间
    public void ResetNextRewardTime()
    {
        // NEXT_TIME and MAINREWARDCOUNT are separate from the game scene's keys, so the two offers
        // keep independent 24-hour windows.
        DateTime time = DateTime.Now.Add(new TimeSpan(24, 0, 0));
        NextRewardTime(time);
        PlayerPrefs.SetInt("MAINREWARDCOUNT", 0);
    }
    private void NextRewardTime(DateTime time)
    {
        PlayerPrefs.SetString("NEXT_TIME", time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    // 获取下次浏览广告奖励的时间
    private DateTime GetNextRewardTime()
    {
        string rewardTime = PlayerPrefs.GetString("NEXT_TIME", string.Empty);
        if (!string.IsNullOrEmpty(rewardTime))
        {
            return DateTime.FromBinary(Convert.ToInt64(rewardTime));
        }
        // With nothing saved the deadline is the current time, so CanRewardNow returns true.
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
    private void Update()
    {
        // The static flag is cleared on first read, so the offer is checked only once each time
        // the flag is set, not every frame.
        if(PlatformControl.gameFirstMain)
        {
            PlatformControl.gameFirstMain = false;
            int gameCount = PlayerPrefs.GetInt("MAINREWARDCOUNT");
            // This follows the same rule as the game scene: each offer raises the count, and the
            // third one starts a 24-hour cooldown and resets the count to 0.
            if (CanRewardNow() && gameCount < 3)
            {
                PlayerPrefs.SetInt("MAINREWARDCOUNT", ++gameCount);
                if (gameCount >= 3)
                {
                    ResetNextRewardTime();
                }
                mainGoldUI.SetActive(true);
            }
        }
    }
}
