/*
 * Builds and runs one level. Start picks the level number, LoadLevel reads that level's text
 * asset, instantiates road, block, coin and home prefabs and moves the two trigger objects, and
 * then the player's speed is set, or held at zero behind a help screen. Update passes the first
 * touch, or the left mouse button off mobile, to handlers that either press UI buttons or make the
 * player jump. The shared pause and game-over flags stop that input handling. GetAsString writes
 * the scene's objects back out in the format LoadLevel parses.
 */
using UnityEngine;
using System.Collections.Generic;
using PreviewLabs;
using System.IO;
using System.Globalization;

/// <summary>
/// The required AudioSource is the one WorkOnBackgroundSounds plays or stops through the audio
/// property.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GameController : MonoBehaviour, LevelInfo
{
	/// <summary>
	/// Each of these four lists is searched in order by its Get...PrefabOfType method. Every entry
	/// needs the matching Road, Block, Coin or Home component, and the first entry whose m_type
	/// equals the requested type is used.
	/// </summary>
	public System.Collections.Generic.List<GameObject> m_roadPrefabs = new List<GameObject>();
	public System.Collections.Generic.List<GameObject> m_blockPrefabs = new List<GameObject>();
	public System.Collections.Generic.List<GameObject> m_coinPrefabs = new List<GameObject>();
	public System.Collections.Generic.List<GameObject> m_homePrefabs = new List<GameObject>();
	/// <summary>
	/// Applied at start and on resume; pausing sets the speed to 0 rather than disabling the
	/// player.
	/// </summary>
	public float m_speed = 4.0f;
	public AudioClip m_buttonAudioClip;
	
	public GameObject m_ratingScreenPrefab;
	public GameObject m_pauseScreenPrefab;
	
	public RobotController m_playerController;

	public TextMesh m_levelInfoTM;
	public TextMesh m_CoinInfoTM;
	public GameObject m_levelEndedTrigger;
	public GameObject m_targetReachTrigger;
	public GameObject m_helpPrefab;
	public GameObject m_levelCompletedScreenPrefab;
	public GameObject m_levelFailedScreenPrefab;

	/// <summary>
	/// When true, Start loads a fixed level with the player disabled and the camera's follow target
	/// cleared, instead of the saved selection.
	/// </summary>
	public bool m_levelCreationMode = false;
	private int m_CoinsCollected;
	/// <summary>
	/// Shown as the coin counter's denominator. LoadLevel overwrites it with the number of coin
	/// entries in the level file, so 10 remains only when the file has no coin section.
	/// </summary>
	private int m_MaxCoinsToCollectForLevel = 10;
 	/// <summary>
 	/// Set while the help or pause screen is up; Update ignores input until ContinueFromPausedState
 	/// clears it.
 	/// </summary>
 	private bool m_bPause;
	/// <summary>
	/// Only ever set to true, so the game-over, completed and failed handlers together run at most
	/// once per instance, and input stops from then on.
	/// </summary>
	private bool m_bGameOver;
	private int m_currentLevel;
	private int m_MaxLevel = 36;

	void Awake(){
		Application.targetFrameRate = 60;
	}

	void Start()
	{
		// Converts the screen's top corners to world space, so the HUD text can be pinned to the
		// left edge whatever the aspect ratio.
		Vector3 upperRight = Camera.main.ScreenToWorldPoint( new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight,0));	
		Vector3 upperLeft = Camera.main.ScreenToWorldPoint (new Vector3( 0, Camera.main.pixelHeight,0));
		
		// Only x changes: both labels sit 0.2 world units inside the left screen edge and keep
		// their authored y and z.
		m_levelInfoTM.transform.position = new Vector3 (upperLeft.x + 0.2f, m_levelInfoTM.transform.position.y, m_levelInfoTM.transform.position.z);	
		m_CoinInfoTM.transform.position = new Vector3 (upperLeft.x + 0.2f, m_CoinInfoTM.transform.position.y, m_CoinInfoTM.transform.position.z);	

		// Creation mode always loads level 17. Normal play reads the saved selection (default 1)
		// and caps it at m_MaxLevel. Both load from pack 1.
		if(m_levelCreationMode == true){
			m_currentLevel = 17;
			Camera.main.transform.GetComponent<CameraFollowController>().m_followGO = null;
			m_playerController.gameObject.SetActive(false);
			LoadLevel(m_currentLevel,1);
			Debug.Log("Loading Level : "+ m_currentLevel);
		}else{
			m_currentLevel = PreviewLabs.PlayerPrefs.GetInt("selectedlevel",1);
			if(m_currentLevel > m_MaxLevel){
				m_currentLevel = m_MaxLevel;
			}
			LoadLevel(m_currentLevel,1);
		}
		// This runs after LoadLevel, so it replaces the text LoadLevel wrote, and the counter
		// shows the coin count read from the file, e.g. (0/12) for twelve coin entries.
		m_levelInfoTM.text = "Level: "+ m_currentLevel;
		m_CoinInfoTM.text = "(" +m_CoinsCollected+"/"+m_MaxCoinsToCollectForLevel+")";

		Debug.Log("ShowHelp : "+ PreviewLabs.PlayerPrefs.GetInt("ShowHelp",0));
		
		// The help flag is cleared and flushed before the help screen appears, so help shows only
		// on the first start after the flag was set. The game then starts paused at speed 0.
		if(PreviewLabs.PlayerPrefs.GetInt("ShowHelp",0)== 1 ){
			PreviewLabs.PlayerPrefs.SetInt("ShowHelp", 0);
			PreviewLabs.PlayerPrefs.Flush();
			Instantiate(m_helpPrefab, m_helpPrefab.transform.position, m_helpPrefab.transform.rotation);
			m_bPause = true;
			m_playerController.SetSpeed(0);
		}else{
			m_playerController.SetSpeed(m_speed);
		}
	}

	/// <summary>
	/// Returns the first road prefab of the requested type, or logs an error and returns null;
	/// LoadLevel skips that entry on null.
	/// </summary>
	private GameObject GetRoadPrefabOfType(RoadType type){
		GameObject obj = null;
		for(int i = 0; i < m_roadPrefabs.Count; i++){
			GameObject lObj = m_roadPrefabs[i];
			if(lObj.GetComponent<Road>().m_type == type){
				obj = lObj;
				break;
			}
		}
		if(obj == null){
			Debug.LogError("Wrong road prefab requested: type:" + type);
		}
		return obj;
	}
	
	/// <summary>
	/// Same first-match lookup as the road search, over the block prefabs.
	/// </summary>
	private GameObject GetBlockPrefabOfType(BlockType type){
		GameObject obj = null;
		for(int i = 0; i < m_blockPrefabs.Count; i++){
			GameObject lObj = m_blockPrefabs[i];
			if(lObj.GetComponent<Block>().m_type == type){
				obj = lObj;
				break;
			}
		}
		if(obj == null){
			Debug.LogError("Wrong road prefab requested: type:" + type);
		}
		return obj;
	}

	private GameObject GetCoinPrefabOfType(CoinType type){
		GameObject obj = null;
		for(int i = 0; i < m_coinPrefabs.Count; i++){
			GameObject lObj = m_coinPrefabs[i];
			if(lObj.GetComponent<Coin>().m_type == type){
				obj = lObj;
				break;
			}
		}
		if(obj == null){
			Debug.LogError("Wrong road prefab requested: type:" + type);
		}
		return obj;
	}

	private GameObject GetHomePrefabOfType(HomeType type){
		GameObject obj = null;
		for(int i = 0; i < m_homePrefabs.Count; i++){
			GameObject lObj = m_homePrefabs[i];
			if(lObj.GetComponent<Home>().m_type == type){
				obj = lObj;
				break;
			}
		}
		if(obj == null){
			Debug.LogError("Wrong road prefab requested: type:" + type);
		}
		return obj;
	}

	/// <summary>
	/// Called once per collected coin; it raises the count and refreshes the label, e.g. from
	/// (3/10) to (4/10).
	/// </summary>
	public void AddCoin(){
		m_CoinsCollected ++;
		m_CoinInfoTM.text = "(" +m_CoinsCollected+"/"+m_MaxCoinsToCollectForLevel+")";
	}

	void Update()
	{
		if(m_bPause == true || m_bGameOver == true){
			return;
		}
		HandleTouchActions();	
	}

	public void LevelEnded(){
		Camera.main.transform.GetComponent<CameraFollowController>().m_followGO = null;
	}

	/// <summary>
	/// Sets the replay flag and flushes it so it is stored before the Leaderboard scene replaces
	/// this one.
	/// </summary>
	public void ShowGameOver(){
		if(m_bGameOver == true){
			return;
		}
		m_bGameOver = true;
		PreviewLabs.PlayerPrefs.SetInt("ShowReplay", 1 );
		PreviewLabs.PlayerPrefs.Flush();
		Application.LoadLevel("Leaderboard");
	}

	public void ShowLevelCompletedScreen(){
		if(m_bGameOver == true){
			return;
		}
		m_bGameOver = true;	
		m_playerController.pause();	
		
		// Progress is kept per pack under LevelsCompletedInPack plus the pack number, and it is
		// only ever raised. With 5 stored, finishing level 7 stores 7, while replaying level 3
		// leaves 5.
		int levelpack = PreviewLabs.PlayerPrefs.GetInt("LevelsPack",1);
		int prevCompletedLevelInPack = PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack"+levelpack,0);
		if(m_currentLevel > prevCompletedLevelInPack){
			PreviewLabs.PlayerPrefs.SetInt("LevelsCompletedInPack"+levelpack,m_currentLevel );
			PreviewLabs.PlayerPrefs.Flush();
		}
		// Placed at the camera's x and y so the screen is centred on the current view, with the
		// prefab's own z.
		Instantiate(m_levelCompletedScreenPrefab, new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,m_levelCompletedScreenPrefab.transform.position.z), m_levelCompletedScreenPrefab.transform.rotation);
	}
	
	public void ShowLevelFailedScreen(){
		if(m_bGameOver == true){
			return;
		}
		m_bGameOver = true;	
		m_playerController.pause();
		Instantiate(m_levelFailedScreenPrefab, new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,m_levelFailedScreenPrefab.transform.position.z), m_levelFailedScreenPrefab.transform.rotation);
	}
	
	private void HandleTouchActions(){
		
		// Only the first touch is read. On mobile its Began, Ended and Canceled phases go to the
		// down, up and cancel handlers. Elsewhere the left mouse button's down and up stand in,
		// with no cancel path.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player){
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Began){
					TouchDownAt(Input.GetTouch(0).position);
				}
			}
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Ended){
					TouchUpAt(Input.GetTouch(0).position);
				}
			}
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Canceled){
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}else{
			if (Input.GetMouseButtonDown(0)){
				TouchDownAt(Input.mousePosition);
			}		
			if (Input.GetMouseButtonUp(0)){
				TouchUpAt(Input.mousePosition);
			}
		}
	}
	
	private void	TouchDownAt( Vector3 position){
		// Casts a ray from the camera through the touch point for up to 1000 units. A
		// Button-tagged hit is pressed and plays the click when sound is on. Any other hit makes
		// the player jump, and no hit does nothing.
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 1000f)){
			// Every Button-tagged collider must carry a ButtonState, since it is used without a
			// null check.
			if( hit.transform.tag == "Button") {
				ButtonState state = hit.transform.GetComponent<ButtonState>();
				state.TouchDown();
				if(SoundManager.IsSoundEnabled()){
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0,0,Camera.main.transform.position.z));
				}	
			}else{
				m_playerController.Jump();
			}
		}	
	}
	
	/// <summary>
	/// A button acts only if its ButtonState still reports pressed, and the action is chosen by the
	/// object's name.
	/// </summary>
	private void	TouchUpAt( Vector3 position){
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 1000f)){
			if( hit.transform.tag == "Button") {
				ButtonState state = hit.transform.GetComponent<ButtonState>();
				if(state.m_bPressed == true){
					if(hit.transform.name == "PauseButton"){
						// Setting the flag stops input handling, speed 0 halts the player, and the
						// pause screen appears; ContinueFromPausedState undoes the first two.
						m_bPause = true;
						m_playerController.SetSpeed(0);
						Instantiate(m_pauseScreenPrefab, m_pauseScreenPrefab.transform.position, m_pauseScreenPrefab.transform.rotation);
					}else if(hit.transform.name == "GameOverButton"){
						ShowGameOver();
					}
				}
			}
		}	
		// Every button is then released, whether or not the ray hit anything.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0; i < objs.Length; i++){
			ButtonState state = objs[i].GetComponent<ButtonState>();
			if(state != null){
				state.TouchUp();
			}
		}
	}
	
	private void	TouchCanceled( Vector3 position){
		// A cancelled touch only releases the buttons, triggering no button action or jump.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0; i < objs.Length; i++){
			ButtonState state = objs[i].GetComponent<ButtonState>();
			if(state != null){
				state.TouchUp();
			}
		}
	}
	
	/// <summary>
	/// The text asset at PackN/LevelM is joined into one string with line breaks dropped, so tags
	/// and entries may span lines. Returns false only when the asset or its reader is null.
	/// </summary>
	private bool LoadLevel( int levelNumber, int levelsPack){
		m_levelInfoTM.text = "Level : "+levelNumber;

		string levelPath = string.Empty;
		switch(levelsPack){
		case 1:
			levelPath = "Pack1";
			break;
		case 2:
			levelPath = "Pack2";
			break;
		case 3:
			levelPath = "Pack3";
			break;
		case 4:
			levelPath = "Pack4";
			break;
		case 5:
			levelPath = "Pack5";
			break;
		}

		levelPath = levelPath + "/Level" + levelNumber;
		string levelInfo = string.Empty;
		TextAsset textAsset = (TextAsset)Resources.Load(levelPath, typeof(TextAsset));
		if (textAsset == null) {
			Debug.LogError(levelPath + ".txt not found or not readable");
			return false;
		}
		
		StringReader reader = new StringReader(textAsset.text);
		if (reader == null) {
			Debug.Log(levelPath + ".txt not found or not readable");
			return false;
		}
		
		while (true) {
			string line = reader.ReadLine();
			if (line == null) {
				break;
			}
			levelInfo +=line;
		}

		// A level reads :Elements: before each of the road, block, coin and home lists, with
		// entries like :Road:type,x,y,z, then :NextInfo: and two :Meta:x,y,z entries.
		string[] nextInfoSep = {":NextInfo:"};  
		string[] mainTagSeparators = {":Elements:"}; 
		string[] roadTagSeparators = {":Road:"};
		string[] blockTagSeparators = {":Block:"};
		string[] coinTagSeparators = {":Coin:"};
		string[] homeTagSeparators = {":Home:"};
		string[] metaTagSeparators = {":Meta:"};
		string[] dataSeparators = {","};


		//Parsing
		string[] elementInfo = levelInfo.Split (nextInfoSep, System.StringSplitOptions.RemoveEmptyEntries); 
		// Exactly one :NextInfo: is needed to split the element lists from the trigger positions;
		// otherwise nothing is built.
		if(elementInfo.Length == 2){
			//Elements
			string[] mainTag = elementInfo[0].Split (mainTagSeparators, System.StringSplitOptions.None);
			// Splitting with None keeps the empty text before the first :Elements:, so index 1 is
			// roads, 2 blocks, 3 coins and 4 home. For example, ":Elements::Road:2,1.5,-3,0" gives
			// one road of type 2 at (1.5,-3,0).
			if(mainTag.Length > 1){
				//Road
				string road = mainTag[1];
				string[] roadInfo = road.Split (roadTagSeparators, System.StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < roadInfo.Length; i++){
					// Coordinates are parsed with the invariant culture, so the decimal point is a
					// dot, matching what GetAsString writes.
					string[] roadData = roadInfo[i].Split (dataSeparators, System.StringSplitOptions.RemoveEmptyEntries);

					RoadType roadType = (RoadType)System.Convert.ToInt32(roadData[0]);
					GameObject obj1 =  GetRoadPrefabOfType(roadType);
					if(obj1 != null){
						Vector3 position = Vector3.zero;
						position.x = (float)System.Convert.ToDouble( roadData[1], CultureInfo.InvariantCulture );
						position.y = (float)System.Convert.ToDouble(roadData[2], CultureInfo.InvariantCulture);
						position.z = (float)System.Convert.ToDouble(roadData[3], CultureInfo.InvariantCulture);
						Instantiate(obj1,position,obj1.transform.rotation);			
					}else{
						Debug.LogError("Not able to get prefab");
					}
				}
			}

			if(mainTag.Length > 2){
				//Block
				string block = mainTag[2];
				string[] blockInfo = block.Split (blockTagSeparators, System.StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0; i < blockInfo.Length; i++){
					string[] blockData = blockInfo[i].Split (dataSeparators, System.StringSplitOptions.RemoveEmptyEntries);
					
					BlockType blockType = (BlockType)System.Convert.ToInt32(blockData[0]);
					GameObject obj1 =  GetBlockPrefabOfType(blockType);
					if(obj1 != null){
						Vector3 position = Vector3.zero;
						position.x = (float)System.Convert.ToDouble( blockData[1], CultureInfo.InvariantCulture );
						position.y = (float)System.Convert.ToDouble(blockData[2], CultureInfo.InvariantCulture);
						position.z = (float)System.Convert.ToDouble(blockData[3], CultureInfo.InvariantCulture);
						Instantiate(obj1,position,obj1.transform.rotation);			
					}else{
						Debug.LogError("Not able to get prefab for Block");
					}
				}
			}	

			if(mainTag.Length > 3){
				//Coin
				string coin = mainTag[3];
				string[] coinInfo = coin.Split (coinTagSeparators, System.StringSplitOptions.RemoveEmptyEntries);
				// Counted before any prefab lookup, so an entry whose prefab is missing still
				// counts toward the target.
				m_MaxCoinsToCollectForLevel = coinInfo.Length;
				for(int i = 0; i < coinInfo.Length; i++){
					string[] coinData = coinInfo[i].Split (dataSeparators, System.StringSplitOptions.RemoveEmptyEntries);
					
					CoinType coinType = (CoinType)System.Convert.ToInt32(coinData[0]);
					GameObject obj1 =  GetCoinPrefabOfType(coinType);
					if(obj1 != null){
						Vector3 position = Vector3.zero;
						position.x = (float)System.Convert.ToDouble( coinData[1], CultureInfo.InvariantCulture );
						position.y = (float)System.Convert.ToDouble( coinData[2], CultureInfo.InvariantCulture );
						position.z = (float)System.Convert.ToDouble( coinData[3], CultureInfo.InvariantCulture );
						Instantiate(obj1, position, obj1.transform.rotation);			
					}else{
						Debug.LogError("Not able to get prefab for Block");
					}
				}
				
				// The home section is read only inside the coin branch, so a file needs a coin
				// section for its home to load. Only the first home entry is used.
				if(mainTag.Length > 4){
					//Home
					string home = mainTag[4];
					string[] homeInfo = home.Split (homeTagSeparators, System.StringSplitOptions.RemoveEmptyEntries);
					if(homeInfo.Length != 1){
						Debug.LogError("Error: Home is 1");
					}
					
					string[] homeData = homeInfo[0].Split (dataSeparators, System.StringSplitOptions.RemoveEmptyEntries);
					
					HomeType homeType = (HomeType)System.Convert.ToInt32(homeData[0]);
					GameObject obj1 =  GetHomePrefabOfType(homeType);
					if(obj1 != null){
						Vector3 position = Vector3.zero;
						position.x = (float)System.Convert.ToDouble( homeData[1], CultureInfo.InvariantCulture );
						position.y = (float)System.Convert.ToDouble( homeData[2], CultureInfo.InvariantCulture );
						position.z = (float)System.Convert.ToDouble( homeData[3], CultureInfo.InvariantCulture );
						Instantiate(obj1, position, obj1.transform.rotation);			
					}else{
						Debug.LogError("Not able to get prefab for Block");
					}
				}
			}

			//Meta
			string mainTag2 = elementInfo[1];
			string[] metaTag = mainTag2.Split(metaTagSeparators, System.StringSplitOptions.RemoveEmptyEntries);
			// The first meta entry moves the level-end trigger and the second the target-reach
			// trigger; both are existing scene objects, not new instances.
			if(metaTag.Length == 2){

			   //Level End trigger
				string[] metadata1  = metaTag[0].Split (dataSeparators, System.StringSplitOptions.RemoveEmptyEntries); 
				Vector3 position = Vector3.zero;
				position.x = (float)System.Convert.ToDouble( metadata1[0], CultureInfo.InvariantCulture );
				position.y = (float)System.Convert.ToDouble( metadata1[1], CultureInfo.InvariantCulture );
				position.z = (float)System.Convert.ToDouble( metadata1[2], CultureInfo.InvariantCulture );
				m_levelEndedTrigger.transform.position = position;

				// Target reach
				string[] metadata2  = metaTag[1].Split (dataSeparators, System.StringSplitOptions.RemoveEmptyEntries); 
				position = Vector3.zero;
				position.x = (float)System.Convert.ToDouble( metadata2[0], CultureInfo.InvariantCulture );
				position.y = (float)System.Convert.ToDouble( metadata2[1], CultureInfo.InvariantCulture );
				position.z = (float)System.Convert.ToDouble( metadata2[2], CultureInfo.InvariantCulture );
				m_targetReachTrigger.transform.position = position;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Rebuilds a level string from the scene by tag, in the order LoadLevel reads it: roads,
	/// blocks, coins, one home, then the two trigger positions. Numbers use the invariant culture
	/// so they parse back. Within each list, objects come in the order FindGameObjectsWithTag
	/// returns them.
	/// </summary>
	public string GetAsString(){
		string retVal = string.Empty;

		//Roads;
		retVal+= ":Elements:";
		GameObject[] gos= GameObject.FindGameObjectsWithTag("Road");
		foreach(GameObject go1 in gos){
			Road road = go1.GetComponent<Road>();
			Vector3 position = go1.transform.position;
			retVal += ":Road:" +((int)road.m_type) + ","+position.x.ToString(CultureInfo.InvariantCulture)+","+position.y.ToString(CultureInfo.InvariantCulture)+","+position.z.ToString(CultureInfo.InvariantCulture);
		}

		retVal+= ":Elements:";
		GameObject[] gos1= GameObject.FindGameObjectsWithTag("Block");
		foreach(GameObject go1 in gos1){
			Block block = go1.GetComponent<Block>();
			Vector3 position = go1.transform.position;
			retVal += ":Block:" + ((int)block.m_type) + "," + position.x.ToString(CultureInfo.InvariantCulture)+","+position.y.ToString(CultureInfo.InvariantCulture)+","+position.z.ToString(CultureInfo.InvariantCulture);
		}

		retVal+= ":Elements:";
		GameObject[] gos2= GameObject.FindGameObjectsWithTag("Coin");
		foreach(GameObject go1 in gos2){
			Coin coin = go1.GetComponent<Coin>();
			Vector3 position = go1.transform.position;
			retVal += ":Coin:"  + ((int)coin.m_type) + "," + position.x.ToString(CultureInfo.InvariantCulture)+","+position.y.ToString(CultureInfo.InvariantCulture)+","+position.z.ToString(CultureInfo.InvariantCulture);
		}

		retVal+= ":Elements:";
		GameObject[] gos3= GameObject.FindGameObjectsWithTag("Home");
		Debug.LogError(gos3.Length != 1);
		// At least one Home-tagged object must exist, since the first is read without a length
		// check.
		GameObject go2 = gos3[0];
		Home home = go2.GetComponent<Home>();
		Vector3 position2 = go2.transform.position;
		retVal += ":Home:"  + ((int)home.m_type) + "," + position2.x.ToString(CultureInfo.InvariantCulture)+","+position2.y.ToString(CultureInfo.InvariantCulture)+","+position2.z.ToString(CultureInfo.InvariantCulture);

		retVal+= ":NextInfo:";
		Vector3 position3 = m_levelEndedTrigger.transform.position;
		retVal += ":Meta:"  + position3.x.ToString(CultureInfo.InvariantCulture)+","+position3.y.ToString(CultureInfo.InvariantCulture)+","+position3.z.ToString(CultureInfo.InvariantCulture);

		position3 = m_targetReachTrigger.transform.position;
		retVal += ":Meta:"  + position3.x.ToString(CultureInfo.InvariantCulture)+","+position3.y.ToString(CultureInfo.InvariantCulture)+","+position3.z.ToString(CultureInfo.InvariantCulture);

		return retVal;
	}

	/// <summary>
	/// Clears the pause flag so Update handles input again, and restores m_speed.
	/// </summary>
	public void ContinueFromPausedState (){
		m_bPause = false;
		m_playerController.SetSpeed(m_speed);
	}

	/// <summary>
	/// Plays the background AudioSource when sound is enabled and stops it otherwise.
	/// </summary>
	public void WorkOnBackgroundSounds(){
		if(SoundManager.IsSoundEnabled()){
			audio.Play();
		}else{
			audio.Stop();
		}
	}

	public void OnApplicationQuit()
	{
		Utilities.EndSessionLog();
	}
}
