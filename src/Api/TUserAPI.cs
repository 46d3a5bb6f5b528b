/*
 * Creates, reads and updates the server-side user record and keeps the local user held by Me in
 * step with the answer. Every named helper funnels into the twelve-field UserUpdate overload,
 * which starts a coroutine that posts only the non-blank fields, with is_ios fixed to 0, to the
 * user endpoint. The reply is parsed as an array of TUser records; except in a takeover, its first
 * element replaces Me's data before the callback reports success. BuyTicket and ChangeCharaId post
 * their own forms to the same endpoint through a shared coroutine that also applies the first
 * returned user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Api
{
	public class TUserAPI : MonoBehaviour
	{
		public delegate void CallBackUserUpdate( bool isSuccess );

		public TUserAPI()
		{
		}

		//uuid生成時 新規登録
		public void UserRegist( string uuid , CallBackUserUpdate callback )
		{
			// Sends only the uuid, the same request UserGet sends.
			this.UserUpdate ( uuid , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty , callback );
		}


		//uuidでユーザ情報取得
		public void UserGet( string uuid , CallBackUserUpdate callback )
		{
			this.UserUpdate ( uuid , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty , callback );
		}

		//引き継ぎ
		public void UsertTakeOver( string uuid, string userId , string passWord , string takeover , CallBackUserUpdate callback )
		{
			// Passing a non-blank takeover value switches the coroutine to the takeover branch,
			// where Me is left unchanged and success means the reply held at least one user.
			this.UserUpdate ( uuid , userId , string.Empty , string.Empty , string.Empty , string.Empty , passWord , takeover , string.Empty , string.Empty , string.Empty, string.Empty , callback );
		}


		//パスワード変更
		public void UserUpdatePasswd( string uuid , string userId , string passWord , CallBackUserUpdate callback )
		{
			this.UserUpdate ( uuid , userId , string.Empty , string.Empty , string.Empty , string.Empty , passWord , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty , callback );
		}

		//ユーザ名変更
		public void UserUpdateName( string uuid , string userId , string lastName , string firstName, CallBackUserUpdate callback )
		{
			this.UserUpdate ( uuid , userId , string.Empty , string.Empty , lastName , firstName , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty , callback );
		}

		//ユーザ名変更
		public void UserUpdateName( string lastName , string firstName, CallBackUserUpdate callback )
		{
			// This overload reads uuid and user id from Me instead of taking them as arguments, so
			// it targets the user currently held by Me.
			this.UserUpdate ( Me.instance.getUuId() , Me.instance.getUserId() , string.Empty , string.Empty , lastName , firstName , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, string.Empty , callback );
		}

		//誕生日変更
		public void UserUpdateBirthDay( string birthM , string birthD , CallBackUserUpdate callback )
		{
			this.UserUpdate ( Me.instance.getUuId() , Me.instance.getUserId() , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , birthM , birthD , string.Empty, string.Empty , callback );
		}


		//色変更
		public void UserUpdateColor( string color , CallBackUserUpdate callback )
		{
			this.UserUpdate ( Me.instance.getUuId() , Me.instance.getUserId() , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , color, string.Empty , callback );
		}

		//食べ物変更
		public void UserUpdateFood( string food , CallBackUserUpdate callback )
		{
			this.UserUpdate ( Me.instance.getUuId() , Me.instance.getUserId() , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty, food , callback );
		}





		/// <summary>
		/// Short form used at start-up: a blank device token and push flag are left out, so with
		/// only a uuid it amounts to a plain fetch of the user.
		/// </summary>
		public void UserUpdate( string uuid, string userId , string deviceToken , string isPush , CallBackUserUpdate callback)
		{
			this.UserUpdate ( uuid , userId , deviceToken , isPush , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , string.Empty , callback );
		}


		/// <summary>
		/// Parameter order matters: each positional argument maps to one form field, and a value
		/// passed in the wrong slot is sent under another field name.
		/// </summary>
		public void UserUpdate( string uuid, string userId , string deviceToken , string isPush , string lastName , string firstName , string passWord , string takeover , string birthM , string birthD , string color , string food, CallBackUserUpdate callback )
		{
			StartCoroutine(
				UserUpdateProgress(
					uuid
					,userId
					,deviceToken
					,isPush
					,lastName 
					,firstName
					,passWord 
					,takeover
					,birthM 
					,birthD 
					,color 
					,food
					,callback
				)
			);
		}


		AndroidJavaObject GetPackageInfo()
		{
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaObject packageManager = appContext.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo",appContext.Call<string>("getPackageName"), packageManager.GetStatic<int>("GET_ACTIVITIES"));

			return packageInfo;
		}

		private IEnumerator UserUpdateProgress( 
			string uuid, 
			string userId , 
			string deviceToken , 
			string isPush , 
			string lastName , 
			string firstName , 
			string passWord , 
			string takeover , 
			string birthM , 
			string birthD , 
			string color , 
			string food, 
			CallBackUserUpdate callback 
		)
		{
			Debug.Log ("UserUpdateProgress 00");

			WWWForm form = new WWWForm ();
			// A blank argument means the field is left out; for example, UserUpdateColor sends
			// only uuid, user_id, color and is_ios.
			if ( uuid != string.Empty )	{ form.AddField ( "uuid" , uuid ); }
			if ( userId != string.Empty )	{ form.AddField ( "user_id" , userId ); }
			if ( deviceToken != string.Empty )	{ form.AddField ( "device_token" , deviceToken ); }
			if ( isPush != string.Empty )	{ form.AddField ( "is_push" , isPush ); }
			if ( lastName != string.Empty )	{ form.AddField ( "last_name" , lastName ); }
			if ( firstName != string.Empty )	{ form.AddField ( "first_name" , firstName ); }
			if ( passWord != string.Empty ) { form.AddField ( "password" , passWord ); }
			if ( takeover != string.Empty ) { form.AddField ( "takeover" , takeover ); }
			if ( birthM != string.Empty ) { form.AddField ( "birth_m" , birthM ); }
			if ( birthD != string.Empty ) { form.AddField ( "birth_d" , birthD ); }
			if ( color != string.Empty )	{ form.AddField ( "color" , color ); }
			if ( food != string.Empty )		{ form.AddField ( "food" , food ); }
			form.AddField ("is_ios",0);

			WWW www = new WWW ( "https://app-server.example/api/1.0/t_user.php" , form);
			yield return www;

			if (www.error == null) {

				Debug.Log ( www.url );
				Debug.Log ( www.text );
				Debug.Log ( www.error );

				// The reply is parsed as a JSON array of users, even when only one user comes
				// back.
				TUser[] tuser = JsonMapper.ToObject<TUser[]> ( www.text );

				// Takeover only checks that at least one user came back and does not copy it into
				// Me.
				if ( takeover != string.Empty ) {
					if ( tuser.Length > 0 ) {
						callback( true );
					} else {
						callback( false );
					}
				} else {
				 	// Other requests expect at least one user in the reply; the first one
				 	// overwrites the local user before success is reported, so callbacks can read
				 	// the updated data from Me.
				 	Me.instance.setByJson ( tuser[0] );
					callback( true );
				}

			} else {
				Debug.Log( "RequestProductsProgress: "+ www.ToString() + " URL: " + www.url );

				callback( false );
			}
		}
		//チケット購入
		public void BuyTicket( string getTicket, string consumeCoin , CallBackUserUpdate callback )
		{
			// Sends the ticket gain and coin cost in one request; the reply is read as the updated
			// user and copied into Me.
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId());
			form.AddField ("get_ticket",getTicket );
			form.AddField ("consume_coin",consumeCoin );


			StartCoroutine(RequestProgress(form,callback));
		}

		//キャラ切り替え
		public void ChangeCharaId( string charaId , CallBackUserUpdate callback )
		{
			// Switches the active character; the updated user from the reply is copied into Me.
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId());
			form.AddField ("chara_id",charaId );


			StartCoroutine(RequestProgress(form,callback));
		}




		/// <summary>
		/// Shared by BuyTicket and ChangeCharaId. Unlike UserUpdateProgress, it always copies the
		/// first returned user into Me on success, with no takeover case.
		/// </summary>
		private IEnumerator RequestProgress( WWWForm form, CallBackUserUpdate callback )
		{
			WWW www = new WWW ( "https://app-server.example/api/1.0/t_user.php" , form);
			yield return www;

			if (www.error == null) {

				Debug.Log ( www.text );

				TUser[] tuser = JsonMapper.ToObject<TUser[]> ( www.text );
				Me.instance.setByJson ( tuser[0] );

				callback( true );
			} else {
				Debug.Log( "RequestProductsProgress: "+ www.ToString() + " URL: " + www.url );

				callback( false );
			}
		}
	}
}
