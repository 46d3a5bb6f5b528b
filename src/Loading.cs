/*
 * The first Loading to wake becomes instance and survives scene loads; any later copy destroys its
 * own object. The methods show and hide the two overlays and set their gauges. ViewLoadingChara
 * resets the gauge to zero before showing it, so each load starts empty. HiddenLoading2 and
 * GaugeUpDate only forward to other methods.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading overlay and the character loading overlay, with their gauges. Kept across scenes.
/// </summary>
public class Loading : MonoBehaviour
{
	public static Loading instance;

	public GameObject LoadingView;
	public Slider SimpleGauge;
	public GameObject LoadingChara;
	public Slider Gauge;
	public Text GaugeText;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void ViewLoading ()
	{
		LoadingView.SetActive (true);
	}

	public void HiddenLoading ()
	{
		LoadingView.SetActive (false);
	}

	public void SetSimpleGauge (float value)
	{
		SimpleGauge.value = value;
	}

	public void ViewLoadingChara ()
	{
		SetGauge (0f);
		LoadingChara.SetActive (true);
	}

	public void HiddenLoadingChara ()
	{
		LoadingChara.SetActive (false);
	}

	public void HiddenLoading2 ()
	{
		HiddenLoadingChara ();
	}

	public void SetGauge (float value)
	{
		Gauge.value = value;
	}

	public void GaugeUpDate (float value)
	{
		SetGauge (value);
	}

	public void SetText (string text)
	{
		GaugeText.text = text;
	}
}
