/*
 * Plays the reward effect for a shop item or a heart. A box hops up and pauses, then a
 * confirmation dialog opens; if its first callback runs, the item's icon flies to an on-screen
 * target and the item's effect is applied on arrival. SetEffect or SetHeartItemEffect choose the
 * id to deliver and start the state machine that Update advances. The dialog callbacks hand
 * control back by setting the state. Init must run first, because it caches the transform the
 * other methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class GimicGetEffectObject : MonoBehaviour
{

    // 状態定義.
    public enum STATE
    {
        NONE,
        APPEAR_INIT,
        APPEAR_LOOP,
        STAY_INIT,
        STAY_LOOP,
        CHECK_SHOW_DIALOG_INIT,
        CHECK_SHOW_DIALOG_LOOP,
        GET_GIMIC_CHECK_INIT,
        GET_GIMIC_CHECK_LOOP,
        MOVE_INIT,
        MOVE_LOOP,
        CHANGE_JEWEL_INIT,
        CHANGE_JEWEL_LOOP,
    }

    [SerializeField]
    private Sprite[] m_BoxSprites;

    [SerializeField]
    private Image m_BoxImage;

    [SerializeField]
    private Image m_GetGimicImage;

    private Transform m_CacheTransform;
    private STATE m_State;

    /// <summary>
    /// Progress from 0 to 1 for the timed phases, reused as elapsed seconds during STAY_LOOP.
    /// </summary>
    private float m_Ratio;
    /// <summary>
    /// Holds local positions for the hop and world positions for the flight; StartMove overwrites
    /// the hop values.
    /// </summary>
    private Vector3 m_StartPosition;
    private Vector3 m_EndPosition;
    private Vector3 m_MovePosition;
    /// <summary>
    /// Either 0 or 1, because Random.Range's integer upper bound is exclusive; it picks which axis
    /// gets which easing.
    /// </summary>
    private int m_MoveDirection;

    private float m_Speed;

    private MasterData.ShopData m_ShopData;

    /// <summary>
    /// The id actually delivered, which can be jewel 391 in place of the shop's gimic_id.
    /// </summary>
    private int m_GimicId;

    /// <summary>
    /// Hides the object, so Update does not run until SetEffect or SetHeartItemEffect activates it.
    /// </summary>
    public void Init()
    {
        m_Ratio = 0.0f;
        m_CacheTransform = transform;

        gameObject.SetActive(false);

        m_BoxImage.gameObject.SetActive(true);
        m_GetGimicImage.gameObject.SetActive(false);

        ChangeState(STATE.NONE);
    }

    public bool IsAnimation()
    {
        // Stays true from SetEffect until GET_GIMIC_CHECK_LOOP finishes or the dialog's second
        // callback runs.
        return (m_State != STATE.NONE);
    }

    public void SetEffect(MasterData.ShopData shopData, Vector3 position)
    {
        m_GimicId = shopData.gimic_id;
        m_ShopData = shopData;

        m_CacheTransform.position = position;

        gameObject.SetActive(true);

        // Replaces the id assigned above with the converted one, so the tracking check below and
        // every later step use the delivered id.
        m_GimicId = CheckChangeShopItem(shopData);

        string stageName = string.Format("stage_{0}", Singleton<StageManager>.Instance.GetStageNum());
        bool isAvailableAd = (shopData.available_ad == 1);
        // Logs "item_pierrot" only when the shop item offers an ad and was not converted to jewel
        // 391; otherwise it logs "no_ad_item_pierrot".
        if (isAvailableAd == true && m_GimicId != 391)
        {
            Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-blast", stageName, "item_pierrot");
        }
        else
        {
            Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-blast", stageName, "no_ad_item_pierrot");
        }

        m_BoxImage.sprite = m_BoxSprites[0];
        ChangeState(STATE.APPEAR_INIT);
    }

    /// <summary>
    /// Always delivers heart 302 with no shop data, so CheckShowDialog forces the ad flag true and
    /// StartEffectGimic never reaches its default case, which reads m_ShopData.
    /// </summary>
    public void SetHeartItemEffect(Vector3 position)
    {
        m_GimicId = 302;
        m_ShopData = null;

        m_CacheTransform.position = position;

        gameObject.SetActive(true);

        string stageName = string.Format("stage_{0}", Singleton<StageManager>.Instance.GetStageNum());
        Singleton<TapjoyManager>.Instance.Tracking("pierrot", "pierrot-blast", stageName, "heart_pierrot");

        m_BoxImage.sprite = m_BoxSprites[1];
        ChangeState(STATE.APPEAR_INIT);
    }

    /// <summary>
    /// Takes the current world position as the flight start; MOVE_INIT then sizes the speed from
    /// the distance.
    /// </summary>
    private void StartMove(Vector3 destinationPosition)
    {
        m_StartPosition = m_CacheTransform.position;
        m_EndPosition = destinationPosition;

        ChangeState(STATE.MOVE_INIT);
    }

    /// <summary>
    /// Turns an item into jewel 391 when it could not be used. For example, a heart (302) with full
    /// life becomes 391, while a heart with life not full stays 302 without the free-slot check.
    /// Guard 203 converts only when the guard is full. Any other id converts when the free slots
    /// are full and the item offers an ad, or when it is 303, 304 or 305.
    /// </summary>
    private int CheckChangeShopItem(MasterData.ShopData shopData)
    {
        // ハートのフレームがMaxなら宝石にする.
        if (shopData.gimic_id == 302)
        {
            if (Singleton<GameSystem>.Instance.IsLifeFull() == true)
            {
                return 391;
            }
        }
        // MAXの場合は宝石に変更.
        else if (shopData.gimic_id == 203)
        {
            if (Singleton<ViewControllerManager>.Instance.MapGimicViewController.IsFullGuard() == true)
            {
                return 391;
            }
        }
        // 発動枠がいっぱいの場合.
        else if (Singleton<ViewControllerManager>.Instance.GimicSelectViewController.IsFullFreeGimics() == true)
        {
            // リワード保持チェック.
            bool isAvailableAd = (shopData.available_ad == 1);
            // With full slots, an item offering an ad becomes a jewel regardless of its id.
            if (isAvailableAd == true)
            {
                return 391;
            }

            // 空いてないアイテムのジェム変換.
            switch (shopData.gimic_id)
            {
                case 303:
                case 304:
                case 305:
                    return 391;
            }
        }

        // Reached when no conversion applies, including a full-slot item that offers no ad and is
        // not 303–305.
        return shopData.gimic_id;
    }

    /// <summary>
    /// Pauses the game while the dialog is open; each callback resumes it.
    /// </summary>
    private void CheckShowDialog()
    {
        Singleton<GameSystem>.Instance.Pause();

        bool isAvailableAd = false;
        if (m_ShopData != null)
        {
            isAvailableAd = (m_ShopData.available_ad == 1);
        }

        // The ad flag comes from shop data (false when none), then is forced off for jewel 391 and
        // on for heart 302.
        if (m_GimicId == 391)
        {
            isAvailableAd = false;
        }
        else if (m_GimicId == 302)
        {
            isAvailableAd = true;
        }

        // The first callback starts the flight; the second ends the effect without granting
        // anything.
        Singleton<DialogManager>.Instance.ConfirmShowAdDialog.Show(m_GimicId, isAvailableAd,
        () =>
        {
            Singleton<GameSystem>.Instance.Resume();

            SetDestinationPosition();
        },
        () =>
        {
            Singleton<GameSystem>.Instance.Resume();

            gameObject.SetActive(false);
            ChangeState(STATE.NONE);
        });

        // フリーアイテム選択画面にしかただの4択広告がないため先にリセットしておく.
        Singleton<ViewControllerManager>.Instance.GimicSelectViewController.Reset();
    }

    /// <summary>
    /// Picks the flight target by delivered id: the heart gauge, the score (for jewel ids 391–393),
    /// the guard display, or a new free-item slot.
    /// </summary>
    private void SetDestinationPosition()
    {
        switch (m_GimicId)
        {
            // ハートの場合.
            case 302:
                StartMove(Singleton<ViewControllerManager>.Instance.LifeViewController.GetIncreaseHeartPosition());
                break;

            case 391:
            case 392:
            case 393:
                StartMove(Singleton<ViewControllerManager>.Instance.ScoreViewController.GetScorePosition());
                break;

            // ガード.
            case 203:
                // The guard point, and in the default case the select index, are set before the
                // target position is read.
                Singleton<ViewControllerManager>.Instance.MapGimicViewController.SetAddGuardPoint();
                StartMove(Singleton<ViewControllerManager>.Instance.MapGimicViewController.GetAddGuardPosition());
                break;

            default:
                Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetInputSelectIndex();
                StartMove(Singleton<ViewControllerManager>.Instance.GimicSelectViewController.GetPositionNewGimicObject());
                break;
        }
    }

    /// <summary>
    /// Applies the reward once the icon arrives; it runs from GET_GIMIC_CHECK_INIT.
    /// </summary>
    private void StartEffectGimic()
    {
        // gimicData is only read in the jewel case, for its effect_value_1 score.
        MasterData.GimicData gimicData = MasterData.Gimics.Get(m_GimicId);

        switch (m_GimicId)
        {
            // ハートの場合.
            case 302:
                Singleton<GameSystem>.Instance.IncreaseLife();
                break;

            case 391: // ジュエル10pt.
            case 392: // ジュエル50pt.
            case 393: // ジュエル100pt.
                // 空いてなかったら2000pt.
                if (Singleton<ViewControllerManager>.Instance.GimicSelectViewController.IsFullFreeGimics() == true)
                {
                    // When the free slots are full, every jewel gives 2000 points in place of its
                    // own value.
                    Singleton<ViewControllerManager>.Instance.ScoreViewController.UpdateScore(2000);
                }
                else
                {
                    Singleton<ViewControllerManager>.Instance.ScoreViewController.UpdateScore(gimicData.effect_value_1);
                }
                break;

            // ガード.
            case 203:
                Singleton<ViewControllerManager>.Instance.MapGimicViewController.SetGuard(m_GimicId);
                break;

            default:
                // Passes the shop entry's count, so this path needs non-null shop data.
                Singleton<ViewControllerManager>.Instance.GimicSelectViewController.SetGetFromAdGimicObject(m_GimicId, m_ShopData.count);
                break;
        }
    }

	private void Update()
    {
        switch (m_State)
        {
            // 出現開始演算初期化.
            case STATE.APPEAR_INIT:
                m_Ratio = 0.0f;
                m_StartPosition = m_CacheTransform.localPosition;
                m_EndPosition = m_StartPosition + new Vector3(0.0f, 120.0f, 0.0f);

                m_BoxImage.gameObject.SetActive(true);
                m_GetGimicImage.gameObject.SetActive(false);

                ChangeState(STATE.APPEAR_LOOP);
                break;

            // 演算ループ.
            case STATE.APPEAR_LOOP:
                // The ratio grows twice as fast as time, so the hop lasts 0.5 seconds.
                m_Ratio += (Time.deltaTime * 2.0f);
                if (m_Ratio >= 1.0f)
                {
                    m_Ratio = 1.0f;
                    // The state changes before the final position is written, so this frame still
                    // places the object at ratio 1.
                    ChangeState(STATE.STAY_INIT);
                }

                float deg = Util.Lerp.Linear(m_Ratio, 0.0f, 180.0f);
                // sin rises and falls over 0–180°, so the box goes up and comes back. For example,
                // ratio 0.5 gives 90°, t = 1 and the peak 120 units up; ratio 1 gives t = 0 and
                // the start position again.
                float t = Mathf.Sin(Mathf.Deg2Rad * deg);

                m_CacheTransform.localPosition = Util.Lerp.Linear(t, m_StartPosition, m_EndPosition);
                break;

            // 出現完了後の停止初期化.
            case STATE.STAY_INIT:
                m_Ratio = 0.0f;
                ChangeState(STATE.STAY_LOOP);
                break;

            // 停止中.
            case STATE.STAY_LOOP:
                // Pauses for 0.5 seconds before the dialog opens.
                m_Ratio += Time.deltaTime;
                if (m_Ratio >= 0.5f)
                {
                    ChangeState(STATE.CHECK_SHOW_DIALOG_INIT);
                }
                break;

            // ダイアログ表示初期化.
            case STATE.CHECK_SHOW_DIALOG_INIT:
                // The state moves to the idle loop before the dialog opens, so this case does not
                // overwrite a state set by a callback (MOVE_INIT through StartMove, or NONE).
                ChangeState(STATE.CHECK_SHOW_DIALOG_LOOP);

                CheckShowDialog();
                break;

            // ダイアログ表示後の演出.
            case STATE.CHECK_SHOW_DIALOG_LOOP:
                // Idles until a dialog callback changes the state.
                break;

            // 移動演算初期化.
            case STATE.MOVE_INIT:
                m_BoxImage.gameObject.SetActive(false);
                m_GetGimicImage.gameObject.SetActive(true);
                m_GetGimicImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(m_GimicId);
                // Sets a fixed 80×80 icon and centers it on the effect object.
                m_GetGimicImage.rectTransform.sizeDelta = new Vector2(80.0f, 80.0f);
                m_GetGimicImage.transform.localPosition = Vector3.zero;

                m_MoveDirection = Random.Range(0, 2);

                m_Ratio = 0.0f;

                // Progress per second is 16 divided by the distance, because of the ×2 below, so a
                // 4-unit flight takes 0.25 seconds. A zero distance gives infinity, and the ratio
                // reaches 1 on the next frame.
                m_Speed = (8.0f / Mathf.Abs(Vector3.Distance(m_StartPosition, m_EndPosition)));

                ChangeState(STATE.MOVE_LOOP);
                break;

            // 移動演算ループ.
            case STATE.MOVE_LOOP:
                m_Ratio += Time.deltaTime * m_Speed * 2.0f;
                if (m_Ratio >= 1.0f)
                {
                    m_Ratio = 1.0f;
                    ChangeState(STATE.GET_GIMIC_CHECK_INIT);
                }

                // Applies one easing to x and the other to y, and swaps them by m_MoveDirection,
                // so the two axes progress at different rates.
                if (m_MoveDirection == 0)
                {
                    m_MovePosition.x = Util.Lerp.EaseInQuad(m_Ratio, m_StartPosition.x, m_EndPosition.x);
                    m_MovePosition.y = Util.Lerp.EaseOutQuad(m_Ratio, m_StartPosition.y, m_EndPosition.y);

                    m_CacheTransform.position = m_MovePosition;
                }
                else
                {
                    m_MovePosition.x = Util.Lerp.EaseOutQuad(m_Ratio, m_StartPosition.x, m_EndPosition.x);
                    m_MovePosition.y = Util.Lerp.EaseInQuad(m_Ratio, m_StartPosition.y, m_EndPosition.y);

                    m_CacheTransform.position = m_MovePosition;
                }

                break;

            // ジュエルに変換演算初期化.
            case STATE.CHANGE_JEWEL_INIT:
                m_Ratio = 0.0f;
                m_StartPosition = m_CacheTransform.localPosition;
                // Same setup as APPEAR_INIT, but shows the gimic icon in place of the box.
                m_EndPosition = m_StartPosition + new Vector3(0.0f, 120.0f, 0.0f);

                m_BoxImage.gameObject.SetActive(false);
                m_GetGimicImage.gameObject.SetActive(true);
                m_GetGimicImage.sprite = Singleton<ResourceManager>.Instance.GetGimicIconSprite(m_GimicId);
                m_GetGimicImage.rectTransform.sizeDelta = new Vector2(80.0f, 80.0f);

                // Hands over to APPEAR_LOOP, which moves the whole transform.
                ChangeState(STATE.APPEAR_LOOP);
                break;

            // ジュエルに変換演算ループ.
            case STATE.CHANGE_JEWEL_LOOP:
                // Same 0.5-second sine hop as APPEAR_LOOP, but it moves only the icon image.
                m_Ratio += (Time.deltaTime * 2.0f);
                if (m_Ratio >= 1.0f)
                {
                    m_Ratio = 1.0f;
                    ChangeState(STATE.STAY_INIT);
                }

                deg = Util.Lerp.Linear(m_Ratio, 0.0f, 180.0f);
                t = Mathf.Sin(Mathf.Deg2Rad * deg);

                m_GetGimicImage.transform.localPosition = Util.Lerp.Linear(t, m_StartPosition, m_EndPosition);
                break;

            case STATE.GET_GIMIC_CHECK_INIT:
                // Grants the reward once, then spends one frame in GET_GIMIC_CHECK_LOOP before
                // finishing.
                StartEffectGimic();

                ChangeState(STATE.GET_GIMIC_CHECK_LOOP);
                break;

            case STATE.GET_GIMIC_CHECK_LOOP:
                // Returning to NONE makes IsAnimation false, and hiding the object stops Update.
                ChangeState(STATE.NONE);

                gameObject.SetActive(false);
                break;
        }
	}

    /// <summary>
    /// ステートの変更.
    /// </summary>
    /// <param name="state">ステート</param>
    private void ChangeState(STATE state)
    {
        m_State = state;
    }
}
