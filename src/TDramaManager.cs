/*
 * Holds the loaded drama data and the current selection in one object that survives scene loads.
 * The first instance to wake becomes the static instance, and later copies destroy themselves.
 * Other classes read and write its fields and getters through instance: the selected drama and
 * situation, the selection indices and the restore and purchase flags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TDramaManagerクラス
/// </summary>
public class TDramaManager : MonoBehaviour
{
    /// <summary>
    /// Null until the first instance's Awake runs.
    /// </summary>
    public static TDramaManager instance;
    public TDrama[] dramas;
    public TDrama drama;
    /// <summary>
    /// SITUATION保持用。
    /// </summary>
    public TSituation situation;

    public TStory[] storys;

    public Dictionary<string, AssetBundle> Assetes;
    public string selectedChara;

    //残高シリアル
    public int sum_voucher;

    //リストア用
    public TUser[] RevertUser;
    /// <summary>
    /// リストアの判定用
    /// </summary>
    public bool isRestore;
    /// <summary>
    /// キャンペーン終了時にリストを開く判定用
    /// </summary>
    public bool isPurchaseing;

    /// <summary>
    /// -1 means no row is selected. A row tap sets it, and closing the detail popup resets it.
    /// </summary>
    public int selectIndex = -1;

    public int temp_selectIndex = -1;

    void Awake()
    {
        // Only the kept instance creates Assetes and is marked DontDestroyOnLoad. A duplicate
        // destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Assetes = new Dictionary<string, AssetBundle>();
        }
        else
        {
            Destroy(this.gameObject);
        }

    }
    #region get set

    public TSituation[] GetCurrentSituations()
    {
        // A linear search comparing drama_id with selectedChara. The first match wins, and it
        // returns null when nothing matches.
        for (int i = 0; i < dramas.Length; i++)
        {
            if (dramas[i].drama_id == selectedChara)
            {
                return dramas[i].situations;
            }
        }
        return null;
    }
    /// <summary>
    /// is_purchased 更新
    /// </summary>
    public void UpDateIsPurchased(string situation_id)
    {
        for (int i = 0; i < dramas.Length; i++)
        {
            // Flags every situation with this id in every drama, not just the first. An unknown id
            // changes nothing.
            for (int j = 0; j < dramas[i].situations.Length; j++)
            {
                if (dramas[i].situations[j].situation_id == situation_id)
                {
                    dramas[i].situations[j].is_purchased = "1";
                }
            }
        }
    }
    /// <summary>
    /// キャラ情報格納
    /// </summary>
    public void Set(TDrama[] dramas_)
    {
        // Stores the array reference as given.
        dramas = dramas_;
    }

    public TDrama[] get()
    {
        return dramas;
    }

    public void SetCurrent(TDrama drama_)
    {
        drama = drama_;
    }

    public TDrama GetCurrent()
    {
        return drama;
    }

    /// <summary>
    /// SITUATION保持用。GetCurrentの _situations[]で取得されたSITUATION.
    /// </summary>
    public void SetCurrentSituation(TSituation situation_)
    {
        situation = situation_;
    }

    public TSituation GetCurrentSituation()
    {
        return situation;
    }

    #endregion

    void Start()
    {

    }

    void Update()
    {

    }
}
