using UnityEngine;
using UnityEngine.UI;

public class TopCharactorBannerNode : MonoBehaviour
{
    public string drama_id;

    /// <summary>
    /// Opens the character top screen for this banner's drama_id.
    /// </summary>
    public void Tapped()
    {
        GameObject.FindObjectOfType<TopSceneController>().ViewCharaTop(drama_id);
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
