/*
 * Drives the level-end screen. Start registers this object with the FennoLix-tagged object if one
 * exists, schedules the ad check after one second and the level label after 0.2 seconds, and shows
 * a one-time celebration when its saved flag is set. Each frame, unless an ad has paused the
 * screen, the back or menu key reloads GamePlay. Otherwise the first touch or left mouse button
 * presses buttons, and on release runs the action named by the button. The ad callbacks set and
 * clear that pause.
 */
using UnityEngine;
using PreviewLabs;

[RequireComponent(typeof(AudioSource))]
public class GameOverScreenController : MonoBehaviour {

	public AudioClip m_buttonAudioClip;
	public TextMesh m_levelInfoTM;
	public GameObject m_celebrationPrefab;
	/// <summary>
	/// Static, so the counters keep their values across scene loads for the life of the process.
	/// </summary>
	private static int m_adsCounter;
	private static int m_adsShowCount = 100;

	private bool m_bPause;
	private FennoLix m_customAds;

	// Use this for initialization
	void Start () 
	{
		GameObject obj = GameObject.FindGameObjectWithTag("FennoLix");
		m_customAds = (obj == null) ? null : obj.GetComponent<FennoLix>();
		if(m_customAds != null){
			m_customAds.SetDelegate(gameObject);
		}	
		Invoke("ShowAds",1);

		Invoke("SetValues",0.2f);
		
		if (PreviewLabs.PlayerPrefs.GetBool ("ShowHighCelebration", false))
		{
			CelebrateHighScore ();
			
			//Only show it once
			PreviewLabs.PlayerPrefs.SetBool ("ShowHighCelebration", false);
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
	
	/// <summary>
	/// Clears the delegate that Start set, once this screen is disabled.
	/// </summary>
	void OnDisable(){
		if(m_customAds != null){
			m_customAds.SetDelegate(null);
		}
	}
	
	void	SetValues()
	{
		m_levelInfoTM.text = "Level: "+ PreviewLabs.PlayerPrefs.GetInt("selectedlevel",1);
	}

	private void CelebrateHighScore ()
	{
		Instantiate(m_celebrationPrefab, m_celebrationPrefab.transform.position, m_celebrationPrefab.transform.rotation);
	}

	private void	ShowAds() 
	{
		m_adsShowCount ++;
		// An interstitial is shown once the counter reaches the interval count from the ad object,
		// and then the counter restarts at 0; with no ad object none is shown. For example, an
		// interval of 3 shows an ad on every third visit after the first.
		if(m_customAds != null && m_adsShowCount >= m_customAds.GetFullScreenIntervalCount()){
			m_adsShowCount = 0;
			HZInterstitialAd.show("default");
		}
	}

	private int m_nextscreen;
	// Update is called once per frame
	void	Update () 
	{
		// While a full-screen ad is open, keys and touches are ignored.
		if(m_bPause == true){
			return;
		}
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			m_nextscreen = 2;
			Application.LoadLevel("GamePlay");
			return;
		}
		
		HandleTouchActions();
	}
	
	private void	HandleTouchActions(){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android|| Application.platform == RuntimePlatform.WP8Player){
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
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 1000f)){
			if( hit.transform.tag == "Button") {
				ButtonState state = hit.transform.GetComponent<ButtonState>();
				state.TouchDown();
				if(SoundManager.IsSoundEnabled()){
					AudioSource.PlayClipAtPoint( m_buttonAudioClip, new Vector3(0,0,Camera.main.transform.position.z));
				}
			}
		}	
	}
	
	private void	TouchUpAt( Vector3 position){
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 1000f)){
			if( hit.transform.tag == "Button") {
				ButtonState state = hit.transform.GetComponent<ButtonState>();
				if(state.m_bPressed == true){
					// Retry and Next both turn the help flag off, so the next GamePlay start skips
					// the help screen.
					if(hit.transform.name == "RetryButton"){
						PreviewLabs.PlayerPrefs.SetInt("ShowHelp", 0);
						PreviewLabs.PlayerPrefs.Flush();
						m_nextscreen = 2;
						Application.LoadLevel("GamePlay");
					}else if(hit.transform.name == "NextButton"){
						PreviewLabs.PlayerPrefs.SetInt("ShowHelp", 0);
						PreviewLabs.PlayerPrefs.Flush();
						// Next advances the saved level only while it stays at 18 or below. From 5
						// it saves 6 and reloads GamePlay; from 18 it leaves 18 saved and opens
						// LevelSelection.
						int val = PreviewLabs.PlayerPrefs.GetInt("selectedlevel",1);
						val++;
						if(val <= 18){
							PreviewLabs.PlayerPrefs.SetInt("selectedlevel",val);
							PreviewLabs.PlayerPrefs.Flush();
							m_nextscreen = 2;
							Application.LoadLevel("GamePlay");
						}else{
							m_nextscreen = 3;
							Application.LoadLevel("LevelSelection");
						}
					}else if(hit.transform.name == "ShareButton"){
						Utilities.Share("Challenging game Junglee Tiger,Tiger is Running help it to reach its home :");
					}else if(hit.transform.name == "MenuButton"){
						m_nextscreen = 1;
						Application.LoadLevel("Menu");
					}else if(hit.transform.name == "RateButton"){
						Utilities.GotoRating();
					}
				}
			}
		}	
		// As in gameplay, every button is released after any touch-up, hit or not.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0; i < objs.Length; i++){
			ButtonState state = objs[i].GetComponent<ButtonState>();
			if(state != null){
				state.TouchUp();
			}
		}
	}
	
	private void	TouchCanceled( Vector3 position){
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0; i < objs.Length; i++){
			ButtonState state = objs[i].GetComponent<ButtonState>();
			if(state != null){
				state.TouchUp();
			}
		}
	}

	public void OnCustomFullScreenAdsAvailableFromFennoLix(){
	}

	/// <summary>
	/// Pauses input while the ad shows; the closed callback below resumes it.
	/// </summary>
	public void OnCustomCustomFullScreenAdsStartedFromFennoLix(){
		m_bPause = true;
	}
	
	public void OnCustomCustomFullScreenAdsClosedFromFennoLix(){
		m_bPause = false;
	}
}
