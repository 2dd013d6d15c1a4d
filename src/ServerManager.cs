/*
 * Runs the Photon connection flow: it picks a cloud region from an index, connects, joins a random
 * room or creates one, and moves the UI from the login view to the menu view. Update calls
 * ServerSelect while ConnectInUpdate and AutoConnect are set and the client is not connected.
 * ServerSelect clears ConnectInUpdate, so a new attempt waits until OnJoinedRoom, Connect1sec or
 * Connect2sec sets it again. While the connection is pending, Connecttext re-posts a connecting
 * alert every 1.5 seconds. A failed random join is retried once, then a 23-player room is created,
 * and failcount resets after any room is joined.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerManager : Photon.MonoBehaviour
{
	public static ServerManager SM;
	GameManager GM;

	public Text ServerText ;
	public bool ad = false; //광고여부 true 광고붙임
	string connectstring = "Connect to Server...";
	string connectstring2 = "Server is full,\nReconnect...";
	string connectstring3 = "Server connect Err,\nAnother Server Connect";
	public bool AutoConnect = true;
	public byte Version = 10;

	private bool ConnectInUpdate = true;
	int failcount =0;
	int servertype=0;
	string Servername ="US";

	/// <summary>
	/// While paused, the background timeout is 6 seconds unless ad is set, in which case it is 60;
	/// resuming always restores 60.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			if(!ad)
				PhotonNetwork.BackgroundTimeout = 6;
			else
				PhotonNetwork.BackgroundTimeout = 60;
		}
		else 
			PhotonNetwork.BackgroundTimeout = 60;
	}

	public void Awake()
	{
		SM = this;
		GM = GameObject.Find ("GameManager").GetComponent<GameManager> ();

		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			connectstring = "서버와 접속합니다...";
			connectstring2 = "서버가 꽉찼습니다. 재접속합니다...";
			connectstring3 = "서버점검중! 다른서버를 찾습니다";
		}
		// Index 0, the best-region choice, is the default; the first Update passes this stored
		// index to ServerSelect.
		servertype = PlayerPrefs.GetInt("ServerSelect",0);
		// This runs after the localization block, so Korean systems see the translated text.
		GM.AlretText.GetComponent<AlertText>().setText(connectstring,3,1f);//접속알림
		PhotonNetwork.autoJoinLobby = false;
		PhotonNetwork.autoCleanUpPlayerObjects =true;//방에서 나갔을때 생성된 객체를 삭제

	}

	public void ServerSelect(int i)
	{
		// Disconnecting first makes the region settings below apply to a fresh connection.
		if(PhotonNetwork.connected || PhotonNetwork.connecting )
			PhotonNetwork.Disconnect();		
		GM.PingText.text = "Ping : -";
		ServerText.text=string.Empty;
		servertype=i;
		// Index map: 0 best region, 1 US, 2 EU, 3 JP, 4 Asia; any other value, including
		// negatives, falls to Australia.
		if(i==0)
		{
			ServerSettings setting = PhotonNetwork.PhotonServerSettings;                        
			setting.UseCloudBestRegion("YOUR-PHOTON-APP-ID");
			PhotonNetwork.PhotonServerSettings = setting;
			Servername ="Best";
		}
		else if(i==1)
		{
			ServerSettings setting = PhotonNetwork.PhotonServerSettings;                        
			setting.UseCloud("YOUR-PHOTON-APP-ID");
			setting.PreferredRegion = CloudRegionCode.us;
			PhotonNetwork.PhotonServerSettings = setting;
			Servername ="US";
		}
		else if(i==2)
		{
			ServerSettings setting = PhotonNetwork.PhotonServerSettings;                        
			setting.UseCloud("YOUR-PHOTON-APP-ID");
			setting.PreferredRegion = CloudRegionCode.eu;
			PhotonNetwork.PhotonServerSettings = setting;
			Servername ="Europe";
		}
		else if(i==3)
		{
			ServerSettings setting = PhotonNetwork.PhotonServerSettings;                        
			setting.UseCloud("YOUR-PHOTON-APP-ID");
			setting.PreferredRegion = CloudRegionCode.jp;
			PhotonNetwork.PhotonServerSettings = setting;
			Servername ="East Asia";
		}
		else if(i==4)
		{
			ServerSettings setting = PhotonNetwork.PhotonServerSettings;                        
			setting.UseCloud("YOUR-PHOTON-APP-ID");
			setting.PreferredRegion = CloudRegionCode.asia;
			PhotonNetwork.PhotonServerSettings = setting;
			Servername ="South Asia";
		}
		else
		{
			ServerSettings setting = PhotonNetwork.PhotonServerSettings;                        
			setting.UseCloud("YOUR-PHOTON-APP-ID");
			setting.PreferredRegion = CloudRegionCode.au;
			PhotonNetwork.PhotonServerSettings = setting;
			Servername ="Austrailia";
		}
		ViewManager.VM.inLogin ();
		// Without this, Update would call ServerSelect again on every frame until the connection
		// completes.
		ConnectInUpdate = false;
		GM.Reset ();
		Invoke("Connecttext",1.5f);

		// Version is sent as the game version string, so Version 10 gives "10.0".
		PhotonNetwork.ConnectUsingSettings(Version + "." + 0);
	}

	public void Connect1sec()
	{	
		ConnectInUpdate = true;
		servertype =0;
	}
	public void Connect2sec()
	{	
		ConnectInUpdate = true;
	}

	public void Connecttext()
	{
		// The alert loop reschedules itself and ends only once the connection is up.
		if(!PhotonNetwork.connected)
		{
			System.Text.StringBuilder s =new System.Text.StringBuilder();
			s.Append(Servername);
			s.Append(connectstring);
				GM.AlretText.GetComponent<AlertText> ().setText (s.ToString(),3, 1f);//접속알림
			Invoke("Connecttext",1.5f);
		}
	}

	public virtual void Update()
	{
		if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected)
		{
			ServerSelect(servertype);
		}
	}

	public virtual void OnFailedToConnectToPhoton()
	{
		// After a failed connection the game switches to offline play and automatic retries stop;
		// OnJoinedRoom then labels the server "offlineMode".
		PhotonNetwork.offlineMode = true;
		ConnectInUpdate = false;
	}
	public virtual void OnConnectionFail(DisconnectCause cause)
	{
		// Only the server-full cause is handled: it shows the full message, then re-enables
		// automatic reconnecting 1.5 seconds later through Connect2sec.
		if (cause == DisconnectCause.MaxCcuReached)
		{
			
			GM.AlretText.GetComponent<AlertText>().setText(connectstring2,3,2f);//접속알림
			Invoke("Connect2sec",1.5f);
		}
	}

	public virtual void OnConnectedToMaster()
	{
		// Awake turns off autoJoinLobby, so joining a room starts here; OnJoinedLobby covers the
		// case where a lobby is joined anyway.
		PhotonNetwork.JoinRandomRoom();//OK
	}

	public virtual void OnJoinedLobby()
	{
		PhotonNetwork.JoinRandomRoom();//OK
	}

	public virtual void OnPhotonRandomJoinFailed()
	{
			System.Text.StringBuilder s =new System.Text.StringBuilder();
			s.Append(Servername);
			s.Append(connectstring);

			ViewManager.VM.AlretText1s(s.ToString());

			// Roomjoin runs after a 1.2 second delay, during which the alert shows the region
			// name.
			Invoke("Roomjoin",1.2f);

	}

	public void Roomjoin()
	{
		// The first failure gives failcount 1, so the join is retried; the second gives 2, so a
		// room is created.
		failcount++;
		if(failcount<2)
		{
			PhotonNetwork.JoinRandomRoom();
		}
		else
		{
			RoomOptions ro = new RoomOptions();
			ro.maxPlayers = 23;
			// A null room name lets the server assign one.
			PhotonNetwork.CreateRoom(null ,ro,null);
		}
	}

	public void OnJoinedRoom()
	{
		System.Text.StringBuilder s =new System.Text.StringBuilder();
		// The label comes from PreferredRegion; if no branch matches, ServerText keeps the empty
		// text that ServerSelect set.
		if(PhotonNetwork.PhotonServerSettings.PreferredRegion== CloudRegionCode.asia)
		{
			s.Append("South Asia Server");
			s.Append(" Ver");
			s.Append(Application.version);
			ServerText.text = s.ToString();
		}
		else if(PhotonNetwork.PhotonServerSettings.PreferredRegion== CloudRegionCode.au)
		{
			s.Append("Austrailia Server");
			s.Append(" Ver");
			s.Append(Application.version);
			ServerText.text =s.ToString();
		}
		else if(PhotonNetwork.PhotonServerSettings.PreferredRegion== CloudRegionCode.eu)
		{
			s.Append("Europe Server");
			s.Append(" Ver");
			s.Append(Application.version);
			ServerText.text =s.ToString();
		}
		else if(PhotonNetwork.PhotonServerSettings.PreferredRegion== CloudRegionCode.jp)
		{
			s.Append("East Asia Server");
			s.Append(" Ver");
			s.Append(Application.version);
			ServerText.text = s.ToString();
		}
		else if(PhotonNetwork.PhotonServerSettings.PreferredRegion== CloudRegionCode.us)
		{
			s.Append("US Server");
			s.Append(" Ver");
			s.Append(Application.version);
			ServerText.text =s.ToString();
		}	
		// Offline mode replaces any region label.
		if(PhotonNetwork.offlineMode)
			ServerText.text ="offlineMode";


		// Resetting here means the next failed join gets its one retry again, and reconnecting
		// through Update is re-armed for a later disconnect.
		failcount=0;
		ConnectInUpdate = true;
		ViewManager.VM.inMenu ();//화면전환
	}
}
