/*
 * Runs the prologue as a list of sub-scenes, started one after another, and registers the new
 * account once the second sub-scene ends. Play starts scenes[index] and then increments index, so
 * Finish uses index to tell which sub-scene just ended. The registration stores the session data
 * and checks for updates before moving to the first download scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class PrologueScene : SceneObject
{

	private void Awake()
	{
		this.is_hide_footer = true;
		this.is_hide_header = true;
		this.is_fade = false;
		this.is_fade_alpha = false;
		// The starting sub-scene comes from the "index" scene parameter; for example, 1 skips the
		// first sub-scene, so the first Finish sees index 2 and registers at once.
		this.index = this.getParam<int> ("index");

		this.OnAwake();
	}

	// Use this for initialization
	void Start ()
	{
		this.OnStart();
		// The first sub-scene starts one second after OnStart.
		Invoke ("Play", 1.0f);
	}

	[SerializeField]
	private List<PrologueSubScene> scenes;
	private int index = 0;

	private IDictionary log;

	#region "For GroundPrologue"
	private void Play()
	{
		// No further sub-scenes are left, so nothing is played.
		if (scenes.Count == this.index) {
			return;
		}
		scenes [this.index].gameObject.SetActive (true);

		scenes [this.index].Play (this.Finish);
		this.index++;
		return ;
	}

	private void Finish()
	{
		// index is already one past the sub-scene that ended: 1 means scenes[0] finished, and 2
		// means scenes[1] finished.
		if (this.index == 1) {
			this.FinishPort();
		}
		else if (this.index == 2) {
			this.FinishGround ();
		}
	}

	private void FinishGround()
	{	
		// The POST arguments, including CreatePassword, are built before sending, so form_key is
		// still stored while the password is derived. form_key is removed only in the success
		// callback.
		SingletonMonoBehaviour<NetworkManager>.Instance.POST (
			Config.getUrl ("regist_complete/execute"),
			SGUtil.StringDictionary (new string[] {
				"owner_id", (string)SingletonMonoBehaviour<DataManager>.Instance.Load ("owner_id"),
				"form_key", (string)SingletonMonoBehaviour<DataManager>.Instance.Load ("form_key"),
				"password", this.CreatePassword()
			}),
			(result, data) => {
		
				SingletonMonoBehaviour<DataManager>.Instance.Remove("form_key");
				SingletonMonoBehaviour<DataManager>.Instance.Save ("first_download", 1);
				SingletonMonoBehaviour<DataManager>.Instance.setMemory ("sk", (string)data["sk"]);
				SingletonMonoBehaviour<DataManager>.Instance.SetAllData (data);	
				if (data.Contains ("login_stamp")) {
					SingletonMonoBehaviour<DataManager>.Instance.Save ("login_stamp", (IDictionary)data ["login_stamp"]);
					}
				this.CheckVersion (); // バージョン確認後、初回ダウンロードシーンに遷移する
			},
			((result) => {
				Debug.Log("finish error");
				// On error the whole registration is sent again, with no retry limit in this
				// method.
				this.FinishGround();
				}), true
		);
	}

	private string CreatePassword ()
	{
		
		string form_key = (string)SingletonMonoBehaviour<DataManager>.Instance.Load ("form_key");

		// The password is the lowercase hex SHA-1 of the ASCII form_key: each of the 20 bytes
		// becomes two digits (byte 10 gives "0a"), so the result is always 40 characters. It is
		// also saved under "password".
		SHA1 sha1 = new SHA1CryptoServiceProvider ();

		Byte[] hash = sha1.ComputeHash (Encoding.ASCII.GetBytes (form_key));

		String password = String.Empty;

		foreach (Byte b in (IEnumerable)hash) {

			password += String.Format ("{0,0:x2}", b);

		}
		SingletonMonoBehaviour<DataManager>.Instance.Save ("password", password);
		return password;
	}

	/// <summary>
	/// アップデートの確認、初回ダウンロードシーンに移動
	/// </summary>
	private void CheckVersion()
	{
		SingletonMonoBehaviour<UpdateManager>.Instance.CheckVersion((bool is_update) => {
			SingletonMonoBehaviour<NetworkManager>.Instance.finish();
			SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("FirstDownloadScene");
		});
	}
	#endregion

	#region "For PortPrologue"
	private void FinishPort()
	{
		// The first sub-scene is hidden before the second one starts.
		this.scenes [0].gameObject.SetActive (false);
		this.Play ();
	}
	private void OnResponse(int result, IDictionary data)
	{
		SingletonMonoBehaviour<DataManager>.Instance.SetMasterData (data);
		this.log = (IDictionary)data ["log"];

		Loader.ReadyPrologue(this.StartGameScene);
	}
	private void StartGameScene()
	{
	}

	private void OnError(int result)
	{
		this.Finish ();
	}
	#endregion
}
