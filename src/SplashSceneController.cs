/*
 * Drives app start-up. After checking connectivity, it fetches the user by device uuid; on success
 * it asks NativeReciver for products, logs sign-up or login analytics, loads all dramas into
 * TDramaManager and, after one second, switches to the Top scene. Any failed step shows the
 * network error dialog and stops there.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Api;

public class SplashSceneController : MonoBehaviour
{
	TUserAPI tUser;
	TDramaAPI	DramaAPI;

	public SplashSceneController()
	{
	}

	void Awake()
	{
	}

	void Start()
	{
		if (!AppUtil.InternetReachability()) {
			// エラー
			PopupManager.instance.ShowNetWorkErrDialog();
			return;
		}


		BgmPlayer.instance.SetBGMStory("Top");

		tUser = this.gameObject.AddComponent<TUserAPI>();
		DramaAPI = this.gameObject.AddComponent<TDramaAPI>();


		// The user fetch must finish first, because the drama request and the scene load start
		// only inside its success callback.
		tUser.UserUpdate( Me.instance.getUuId() , string.Empty , string.Empty , string.Empty ,delegate( bool isSuccess ) {
			if ( isSuccess ){

				UnityEngine.Object.FindObjectOfType<NativeReciver>().GetProduct();
				RegistNotification();

				if (!PlayerPrefs.HasKey("fab")) //初回
				{
					PlayerPrefs.SetInt ("fab", 1);
					Fabric.Answers.Answers.LogSignUp("初回サインアップ",true);
				}

				if (PlayerPrefs.HasKey("fab")) //通常
				{
					Fabric.Answers.Answers.LogLogin("ログイン",true);
				}

				CompAppStartUp();
			}else{
				PopupManager.instance.ShowNetWorkErrDialog();
			}
		} );
	}

	void Update()
	{
	}



	public void CompAppStartUp(){

		DramaAPI.RequestAll( delegate( bool isSuccess  ,TDrama[] drama)
			{
				if ( isSuccess )
				{
					TDramaManager.instance.Set(drama);
					StartCoroutine("LoadAsyncScene");
				}else{
					PopupManager.instance.ShowNetWorkErrDialog();
				}
			}
		);

	}

	IEnumerator LoadAsyncScene ()
	{
		yield return new WaitForSeconds(1.0f);
		AppUtil.LoadLevel( "Top" );
	}

	private void RegistNotification()
	{
	}

	private void LogSignUp()
	{
	}



}
