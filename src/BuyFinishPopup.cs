using UnityEngine;
using UnityEngine.UI;
 
public class BuyFinishPopup : MonoBehaviour {

	public Text TicketCount;

	void OnEnable(){
		// Shows the voucher total from the manager each time the popup opens.
		TicketCount.text = "応募券：" + TDramaManager.instance.sum_voucher + "枚";
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
