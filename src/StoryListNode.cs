/*
 * Displays one row of the story list. SetData fills the texts, the free icon and exactly one of
 * buy, paid or locked from the situation's is_charge_item and is_purchased strings, then loads the
 * thumbnail and starts the row animation after a delay based on its position. Taps store this
 * situation and the row index in TDramaManager, then route to a TopSceneController popup or to
 * StoryList's detail popup. is_charge_item is handled as "0" free, "1" charged and "2" special,
 * where a special item is playable only when isOpen is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 1件のボイスト情報を表示する管理クラス
/// </summary>
public class StoryListNode : MonoBehaviour
{
    // サムネ
    public Image Thum;
    public GameObject MiniLoading;

    // フリーアイコン
    public GameObject FreeIcon;
    public GameObject PaidIcon;
    /// <summary>
    /// Shown only for a special ("2") item whose isOpen is false.
    /// </summary>
    public GameObject NoClear;
    public GameObject BuyBtn;
    public GameObject PaidBtn;
    public GameObject SampleBtn;

    // SITUATION数
    public Text Titile;

    // VOICE-PACK タイトル
    public Text StoryTitile;
    // VOCIE-PACK内容
    public Text StoryDetail;
    // 作品数と順番表示
    public Text VoicePackTitile;

    public TSituation situation;

    /// <summary>
    /// The row position given to SetData. It is copied into TDramaManager.selectIndex on tap.
    /// </summary>
    public int selectIndex;


    #region イベント

    /// <summary>
    /// 再生ボタン
    /// </summary>
    public void TappedSampleVoice()
    {
        // セリフ名作成
        string voice_name = "sample_" + situation.drama_id.PadLeft(2, '0') + "_" + situation.situation_id.PadLeft(2, '0');

        // The ids are left-padded to two digits: drama "3" and situation "12" give "sample_03_12".
        // Longer ids are kept whole.
        GameObject.FindObjectOfType<TopSceneController>().PlaySingle(voice_name);
    }

    /// <summary>
    /// VOICE-PACKのブロック自体
    /// </summary>
    public void TappedThis()
    {
        Debug.Log("TappedThis :: " + selectIndex);
        // Stops any sample playing before a popup opens. This needs an active object named
        // "VoicePlayer" that has an AudioSource.
        GameObject.Find("VoicePlayer").GetComponent<AudioSource>().Stop();
        TDramaManager.instance.SetCurrentSituation(situation);
        TDramaManager.instance.selectIndex = selectIndex;
        // Free items, purchased items and open special items all go to the prologue popup. Locked
        // special items show the special popup, and any other unpurchased item shows the buy popup
        // with this row's thumbnail and pack title.
        if (situation.is_charge_item.Equals("0"))
        {
            GameObject.FindObjectOfType<TopSceneController>().ViewProlougePopUP();
        }
        else
        {
            if (situation.is_purchased.Equals("1"))
            {
                GameObject.FindObjectOfType<TopSceneController>().ViewProlougePopUP();
            }
            else if (situation.is_charge_item.Equals("2"))
            {
                if (!situation.isOpen)
                {
                    GameObject.FindObjectOfType<TopSceneController>().ViewSpecialVoicePackPopup(situation.title_text);
                    // Cleared after the special popup, so a locked item does not stay selected.
                    TDramaManager.instance.selectIndex = -1;
                }
                else
                {
                    GameObject.FindObjectOfType<TopSceneController>().ViewProlougePopUP();
                }
            }
            else
            {
                GameObject.FindObjectOfType<TopSceneController>().ViewBuyPopup(Thum.sprite, VoicePackTitile.text);
            }
        }
    }

    public void TappedRead()
    {
        TDramaManager.instance.SetCurrentSituation(situation);
        if (situation.Equals("1"))    // 無料時
        {
            TappedThis();
        }
        else// 有料時
        {
            // A product_id of "0" plays directly through TappedThis. Any other id opens
            // StoryList's detail popup, which offers read or buy.
            if (situation.product_id.Equals("0"))
            {
                TappedThis();
            }
            else
            {
                GameObject.FindObjectOfType<StoryList>().TappedDetailPopUP(situation);
            }
        }
    }
    #endregion

    #region セットアップ

    /// <summary>
    /// データ投入
    /// </summary>
    /// <param name="index"> list上の描画順 </param>
    /// <param name="situation_"> ノードデータ </param>
    /// <param name="resR"> リクエスト </param>
    public void SetData(int index, TSituation situation_, Api.ResRequest resR)
    {
        // selectIndex and situation are set first, because the tap handlers and the thumbnail
        // callback rely on them.
        selectIndex = index;
        situation = situation_;
        //SATUATION数
        Titile.text = situation.title;

        int n = index + 1;
        // Special items keep the prefab's title text. Others are numbered from 1, so index 2 gives
        // "#3".
        if (!situation.is_charge_item.Equals("2"))
        {
            VoicePackTitile.text = "V O I C E  P A C K   #" + n;
        }

        //VOICE-PACK タイトル
        StoryTitile.text = situation.title_text;

        //VOCIE-PACK詳細
        StoryDetail.text = situation.mini_description;

        // Only "0" and "1" change the free icon. A "2" item keeps the icon and sample button as
        // set in the prefab.
        if (situation.is_charge_item.Equals("0"))
        {
            FreeIcon.SetActive(true);
            SampleBtn.SetActive(false);
        }
        else if (situation.is_charge_item.Equals("1"))
        {
            FreeIcon.SetActive(false);
        }

        // All three are hidden first so that only the branch below decides which one shows.
        BuyBtn.SetActive(false);
        PaidBtn.SetActive(false);
        NoClear.SetActive(false);
        if (situation.is_purchased.Equals("1") || situation.is_charge_item.Equals("0"))
        {
            PaidBtn.SetActive(true);
        }
        else
        {
            if (situation.is_charge_item.Equals("2"))
            {
                if (situation.isOpen)
                {
                    PaidBtn.SetActive(true);
                    BuyBtn.SetActive(false);
                }
                else
                {
                    NoClear.SetActive(true);
                    BuyBtn.SetActive(false);
                }
            }
            else
            {
                BuyBtn.SetActive(true);
            }
        }

        // Row thumbnails use the small image set: situation "12" loads
        // "product_thum/product_thum_12.png".
        resR.GetThumbnailImage("product_thum/product_thum_" + situation.situation_id + ".png", (isSuccess, sp) =>
        {
            if (isSuccess)
            {
                Thum.sprite = sp;
                // Restarts the Animator's current state on layer 0 from time 0. startAnime then
                // sets its speed to 1 after the delay.
                gameObject.GetComponent<Animator>().Play(gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash, 0, 0.0f);
                MiniLoading.SetActive(false);
                StartCoroutine(startAnime(index));
            }
            else
            {
                Debug.Log("読み込み失敗");
            }
        });
    }

    #endregion

    public IEnumerator startAnime(int index)
    {
        // Float division staggers the rows by 0.2 s each: index 0 starts at once, index 3 after
        // 0.6 s and index 10 after 2 s.
        float deley = index / 5.0f;
        yield return new WaitForSeconds(deley);
        gameObject.GetComponent<Animator>().speed = 1.0f;
        yield return null;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }


}
