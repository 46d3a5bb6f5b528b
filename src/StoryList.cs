/*
 * Runs the story list screen for the current drama. SetScroll fills Grid with one StoryListNode
 * row per situation, and TappedDetailPopUP shows a detail popup with a free, read or buy button.
 * TappedBuy runs the purchase chain: native store purchase, then server payment, then local
 * purchased flags in TDramaManager, then a finish popup and a list reload. The close handlers for
 * the finish popups open ComplatePopup only when every charged situation of the selected drama is
 * purchased. Awake adds the request and payment components, which later calls use, and OnEnable
 * reopens the detail popup once for each PlayerPrefs flag it finds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryList : MonoBehaviour
{
    /// <summary>
    /// Hidden only when a thumbnail request succeeds. On failure it stays visible.
    /// </summary>
    public GameObject MiniLoading;
    public GameObject Grid;
    /// <summary>
    /// SetScroll calls GetComponent for StoryListNode and RectTransform on each instance, so the
    /// prefab must carry both.
    /// </summary>
    public GameObject StroyListPrefab;

    //popupBanner
    public GameObject Popup;
    public Text StoryTitile;
    public Text StoryDetail;
    public Image StoryThum;

    public GameObject PaidIcon;
    public GameObject FreeReadBtn;
    public GameObject ReadBtn;
    public GameObject BuyBtn;
    public Text BuyBtnText;

    /// <summary>
    /// Cached in OnEnable from TDramaManager.GetCurrent. SetScroll and SetHeaderImage read its id
    /// and situations.
    /// </summary>
    TDrama drama;

    /// <summary>
    /// Both are added as components on this GameObject in Awake, so they are null for any call made
    /// before Awake runs.
    /// </summary>
    Api.ResRequest resR;
    Api.TPaymentAPI tPaymentAPI;

    /// <summary>
    /// SetScroll leaves this at the index of the last row it built, for example 4 for five
    /// situations. An empty list leaves it unchanged.
    /// </summary>
    public int ii;

    public GameObject BuyPopup;

    /// <summary>
    /// キャンペーン終了表示用
    /// 購入したオブジェクトを入れるイメージ
    /// </summary>
    public GameObject BuyFinishPopup;
    // キャンペーン終了Popup
    public GameObject ComplatePopup;
    //リストアFinish
    public GameObject RestoreFinishPopup;
    public ScrollRect StoryListRect;
    public GameObject CampaginFinishPopup ;

    #region popup

    /// <summary>
    /// In a ScrollRect, a vertical normalized position of 0 is the bottom, so the list jumps there
    /// as the popup starts closing.
    /// </summary>
    public void CloseComplatePopup()
    {
        StoryListRect.verticalNormalizedPosition = 0f;
        PopupManager.instance.CloseLerpAlphaScale(ComplatePopup, () =>
        {
            ComplatePopup.SetActive(false);
        });
    }
    public void CloseCampaginFinishPopup()
    {
        // This stays true only if no situation of the selected drama is both charged ("1") and
        // unpurchased. Items marked "0" or "2" never block it. The value is computed before the
        // close animation, so the callback uses the state at tap time. GetCurrentSituations needs
        // selectedChara to match a drama; otherwise it returns null.
        bool isOpen = true;
        for (int i = 0; i < TDramaManager.instance.GetCurrentSituations().Length; i++)
        {
            if (TDramaManager.instance.GetCurrentSituations()[i].is_purchased == "0" && TDramaManager.instance.GetCurrentSituations()[i].is_charge_item == "1")
            {
                isOpen = false;
            }
        }
        PopupManager.instance.CloseLerpAlphaScale(CampaginFinishPopup, () =>
        {
            CampaginFinishPopup.SetActive(false);
            if (isOpen == true)
            {
                PopupManager.instance.OpenLerpAlphaScale(ComplatePopup, () =>
                {
                });
            }
        });
    }
    public void CloseBuyFinishPopup()
    {
        // Uses the same completeness rule as CloseCampaginFinishPopup. For example, situations
        // (charged, purchased) and (free, unpurchased) leave it true, so ComplatePopup opens after
        // this popup closes.
        bool isOpen = true;
        for (int i = 0; i < TDramaManager.instance.GetCurrentSituations().Length; i++)
        {
            if (TDramaManager.instance.GetCurrentSituations()[i].is_purchased == "0" && TDramaManager.instance.GetCurrentSituations()[i].is_charge_item == "1")
            {
                isOpen = false;
            }
        }
        PopupManager.instance.CloseLerpAlphaScale(BuyFinishPopup, () =>
        {
            BuyFinishPopup.SetActive(false);
            if (isOpen == true)
            {
                PopupManager.instance.OpenLerpAlphaScale(ComplatePopup, () =>
                {
                });
            }
        });
    }

    #region 購入処理
    /// <summary>
    /// The store purchase and the server payment must both succeed before any local flag changes. A
    /// failure at either step hides the loading view and shows the same alert, and the situation
    /// stays unpurchased.
    /// </summary>
    public void TappedBuy()
    {
        Loading.instance.ViewLoading();
        BuyPopup.SetActive(false);

        TSituation situation;
        // The situation is read once, before the asynchronous purchase, so the callbacks act on
        // the item selected at tap time.
        situation = TDramaManager.instance.GetCurrentSituation();
        // The store is addressed by the product's identity_product, while the server payment gets
        // the situation's product_id together with the store receipt data.
        TProduct tProduct = GameObject.FindObjectOfType<NativeReciver>().GetProductById(situation.product_id);
        GameObject.FindObjectOfType<NativeReciver>().PurchaseByProductId(tProduct.identity_product, (isSuccess, SKU, orderId, signature, receipt, json_data) =>
        {
            if (isSuccess == true)
            {
                tPaymentAPI.SendPayment(situation.product_id, SKU, orderId, signature, receipt, json_data, (isSuccess2, paymentStatus) =>
                 {
                     if (isSuccess2 == true)
                     {
                         // Set before any popup opens. It is read outside this file.
                         TDramaManager.instance.isPurchaseing = true;
                         // Marks every matching situation across all dramas. The held situation is
                         // then flagged and stored again as current, so GetCurrentSituation
                         // reports it as purchased.
                         TDramaManager.instance.UpDateIsPurchased(situation.situation_id);
                         situation.is_purchased = "1";
                         TDramaManager.instance.SetCurrentSituation(situation);

                         // When the banner flag is "1", the popup depends on isRestore: the
                         // restore finish popup if true, otherwise the buy finish popup. Any other
                         // value hands off to TopSceneController's campaign finish popup.
                         if (Me.instance.is_present_banner == "1")
                         {
                             if (TDramaManager.instance.isRestore == true)
                             {
                                 PopupManager.instance.OpenLerpAlphaScale(RestoreFinishPopup, () =>
                                 {
                                 });
                             }
                             else
                             {
                                 PopupManager.instance.OpenLerpAlphaScale(BuyFinishPopup, () =>
                                 {
                                 });
                             }
                         }
                         else
                         {
                            //         リストへ
                            GameObject.FindObjectOfType<TopSceneController>().ViewCampaginFinishPopup();
                         }



                         // Loading is hidden before the list reload is requested. The reload
                         // rebuilds rows with the updated purchased flags.
                         Loading.instance.HiddenLoading();
                         //購入後リロード
                         GameObject.FindObjectOfType<TopSceneController>().ReLoadStoryList();
                     }
                     else
                     {
                         Loading.instance.HiddenLoading();
                         PopupManager.instance.ShowAlert("", "購入に失敗しました", "OK", (isSuccess3) =>
                         {

                         });
                     }
                 });
            }
            else
            {
                Loading.instance.HiddenLoading();
                PopupManager.instance.ShowAlert("", "購入に失敗しました", "OK", (isSuccess3) =>
                 {

                 });
            }
        });
    }

    #endregion

    #endregion



    //detailPopUp
    public void CloseDetailPopUp()
    {
        // -1 is the initial "no selection" value in TDramaManager. Both indices are cleared so
        // that a closed popup leaves no row selected.
        TDramaManager.instance.selectIndex = -1;
        TDramaManager.instance.temp_selectIndex = -1;
        Popup.SetActive(false);
    }

    public void TappedDetailPopUP(TSituation situation)
    {
        // Cleared first so the previous story's image does not show while the new one loads.
        StoryThum.sprite = null;
        Popup.SetActive(true);
        StoryTitile.text = situation.title;
        StoryDetail.text = situation.description;

        // All three buttons are reset, so exactly one of them shows.
        FreeReadBtn.SetActive(false);
        ReadBtn.SetActive(false);
        BuyBtn.SetActive(false);
        // A product_id of "0" counts as free. Otherwise a purchased item gets Read, and an
        // unpurchased one gets Buy with its store price, for example 480 gives "480円で購入". That
        // needs NativeReciver to know the product.
        if (situation.product_id == "0")
        {
            FreeReadBtn.SetActive(true);
        }
        else
        {
            if (situation.is_purchased == "1")
            {
                ReadBtn.SetActive(true);
            }
            else
            {
                TProduct tProduct = GameObject.FindObjectOfType<NativeReciver>().GetProductById(situation.product_id);
                BuyBtnText.text = tProduct.price + "円で購入";
                BuyBtn.SetActive(true);
            }
        }



        // The path is built from situation_id, so id "12" requests
        // "product_thum_big/product_thum_big_12.png".
        resR.GetThumbnailImage("product_thum_big/product_thum_big_" + situation.situation_id + ".png", (isSuccess, sp) =>
        {
            if (isSuccess)
            {
                StoryThum.sprite = sp;
                MiniLoading.SetActive(false);
            }
            else
            {
                Debug.Log("読み込み失敗");
            }
        });
    }

    public void TappedDetailPopUP2(TSituation situation)
    {
        if (situation.is_purchased == "0")
        {
            // GameObject.Find returns only active objects, so this needs an active object named
            // "PaidIcon" in the scene.
            GameObject.Find("PaidIcon").SetActive(false);

        }
    }

    private void OnEnable()
    {
        drama = TDramaManager.instance.GetCurrent();

        // Each flag opens the detail popup for the current situation and is then deleted, so it
        // fires once. If both keys exist, the popup is filled twice and both keys are removed.
        if (PlayerPrefs.HasKey("FreeFinishPop"))
        {
            TappedDetailPopUP(TDramaManager.instance.GetCurrentSituation());
            PlayerPrefs.DeleteKey("FreeFinishPop");
        }
        if (PlayerPrefs.HasKey("FreeFinishPop2"))
        {
            TappedDetailPopUP(TDramaManager.instance.GetCurrentSituation());
            PlayerPrefs.DeleteKey("FreeFinishPop2");
        }

    }

    ///キャラバナーヘッダーの表示
    void SetHeaderImage()
    {
        resR.GetThumbnailImage("product_thum/thum_top_banner_" + drama.drama_id + ".png", (isSuccess, sp) =>
        {
            // Success only hides MiniLoading here.
            if (isSuccess)
            {
                MiniLoading.SetActive(false);
            }
            else
            {
                Debug.Log("読み込み失敗");
            }
        });
    }

    void SetScroll()
    {
        Debug.Log("SETSCROLL");
        // Destroy takes effect at the end of the frame. The old rows still exist during this frame
        // while the new ones are added.
        foreach (Transform child in Grid.transform)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < drama.situations.Length; i++)
        {
            // A per-iteration copy of the index. It becomes the row's number and its animation
            // delay.
            var i2 = i;
            ii = i;
            GameObject g = Instantiate(StroyListPrefab);
            g.GetComponent<StoryListNode>().SetData(i2, drama.situations[i], resR);
            // SetParent keeps the world transform by default, which can change the local scale
            // under a scaled canvas, so the scale is reset to 1 afterwards.
            g.transform.SetParent(Grid.transform);
            RectTransform r = g.GetComponent<RectTransform>();
            r.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    void Awake()
    {
        // These must exist before TappedDetailPopUP, SetScroll or TappedBuy run. Unity calls Awake
        // before OnEnable, so OnEnable can use them.
        resR = gameObject.AddComponent<Api.ResRequest>();
        tPaymentAPI = gameObject.AddComponent<Api.TPaymentAPI>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
