// The engine's part: builds the scenes the editor would hold (art as blank placeholders) and drives
// frames from commands typed one a line on standard input.
using System;
using UnityEngine;

/// <summary>
/// Scene builder that Program.Start installs as Engine.m_buildScene, so Engine.LoadScene calls
/// Build after clearing the old objects.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set before the first load and copied into every GamePlay's GameController, so reloads keep
	/// the same mode.
	/// </summary>
	public static bool m_levelCreationMode;

	/// <summary>
	/// Any other name, such as Menu or LevelSelection, builds nothing and leaves the scene empty.
	/// </summary>
	public static void Build(string name){
		if(name == "GamePlay"){
			BuildGamePlay();
		}else if(name == "Leaderboard"){
			BuildCamera();
			Screen("GameOverScreen");
			Make("FennoLix", "FennoLix", null, Vector3.zero).AddComponent<FennoLix>();
		}
	}

	private static void BuildGamePlay(){
		Transform camera = BuildCamera();
		// A large box behind everything, parented to the camera so it moves with it. A tap that
		// misses the buttons hits it: the ray starts at the camera's z of -10 and enters a button
		// at z -5 after 4.5, but enters this box only after 19.5.
		Make("Background", "Untagged", camera, new Vector3(0, 0, 10)).AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		GameObject runner = Make("Runner", "Player", null, new Vector3(0, -1, 0));
		camera.GetComponent<CameraFollowController>().m_followGO = runner;
		// With the camera at x 0, a world unit is 48 pixels (480 pixels over an orthographic
		// height of 10). So this button sits at pixel (760, 446) and the next one at (688, 446).
		Button("PauseButton", camera, new Vector3(7.5f, 4.3f, -5));
		Button("GameOverButton", camera, new Vector3(6, 4.3f, -5));

		// Every object and prefab the controller uses is handed over here, before its Awake, which
		// runs only at the next Engine.Frame.
		GameController controller = Make("GameController", "Untagged", null, Vector3.zero).AddComponent<GameController>();
		controller.audio.clip = new AudioClip { name = "Music" };
		controller.m_buttonAudioClip = new AudioClip { name = "Click" };
		controller.m_levelCreationMode = m_levelCreationMode;
		controller.m_playerController = runner.AddComponent<RobotController>();
		controller.m_levelInfoTM = Make("LevelInfo", "Untagged", camera, new Vector3(0, 4.5f, -5)).AddComponent<TextMesh>();
		controller.m_CoinInfoTM = Make("CoinInfo", "Untagged", camera, new Vector3(0, 4, -5)).AddComponent<TextMesh>();
		controller.m_levelEndedTrigger = Make("LevelEndedTrigger", "Untagged", null, Vector3.zero);
		controller.m_targetReachTrigger = Make("TargetReachTrigger", "Untagged", null, Vector3.zero);
		// Each piece prefab leaves the scene, and its name doubles as its tag, so placed copies
		// can be counted by tag.
		controller.m_roadPrefabs.Add(Piece<Road>("Road"));
		controller.m_blockPrefabs.Add(Piece<Block>("Block"));
		controller.m_coinPrefabs.Add(Piece<Coin>("Coin"));
		controller.m_homePrefabs.Add(Piece<Home>("Home"));
		controller.m_helpPrefab = Engine.Prefab(Make("Help", "Untagged", null, new Vector3(0, 0, -2)));
		controller.m_pauseScreenPrefab = Engine.Prefab(Make("PauseScreen", "Untagged", null, new Vector3(0, 0, -2)));
		controller.m_levelCompletedScreenPrefab = Engine.Prefab(Screen("LevelCompletedScreen"));
		controller.m_levelFailedScreenPrefab = Engine.Prefab(Screen("LevelFailedScreen"));
		Make("FennoLix", "FennoLix", null, Vector3.zero).AddComponent<FennoLix>();
	}

	/// <summary>
	/// Camera.main looks up the MainCamera tag.
	/// </summary>
	private static Transform BuildCamera(){
		GameObject camera = Make("Main Camera", "MainCamera", null, new Vector3(0, 0, -10));
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollowController>();
		return camera.transform;
	}

	/// <summary>
	/// With the screen centred on the camera, the five buttons at x -6 to 6 land at pixel x 112,
	/// 256, 400, 544 and 688, and at pixel y 144.
	/// </summary>
	private static GameObject Screen(string name){
		GameObject screen = Make(name, "Untagged", null, new Vector3(0, 0, -5));
		GameOverScreenController controller = screen.AddComponent<GameOverScreenController>();
		controller.m_buttonAudioClip = new AudioClip { name = "Click" };
		controller.m_levelInfoTM = Make("LevelText", "Untagged", screen.transform, new Vector3(0, 2, -5)).AddComponent<TextMesh>();
		controller.m_celebrationPrefab = Engine.Prefab(Make("Celebration", "Untagged", null, new Vector3(0, 0, -3)));
		string[] buttons = { "RetryButton", "NextButton", "ShareButton", "MenuButton", "RateButton" };
		for(int i = 0; i < buttons.Length; i++){
			Button(buttons[i], screen.transform, new Vector3(3 * i - 6, -2, -5));
		}
		return screen;
	}

	private static GameObject Piece<T>(string name) where T : Component {
		return Engine.Prefab(Make(name, name, null, Vector3.zero).AddComponent<T>().gameObject);
	}

	private static void Button(string name, Transform parent, Vector3 position){
		// Every button gets the Button tag and a 1.2 by 0.8 unit collider, about 58 by 38 pixels.
		GameObject button = Make(name, "Button", parent, position);
		button.AddComponent<ButtonState>();
		button.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.8f, 1);
	}

	private static GameObject Make(string name, string tag, Transform parent, Vector3 position){
		GameObject go = new GameObject(name);
		go.tag = tag;
		// The parent goes first because the position setter subtracts the parent's position. In
		// the other order, the value would stay as a local offset and shift with the parent.
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}
}

public static class Program
{
	public static void Main(string[] args){
		Start(args.Length > 0 && args[0] == "create");
		string line;
		// Each line is one command until input ends, then OnApplicationQuit goes to the scene's
		// behaviours.
		while((line = Console.ReadLine()) != null){
			Execute(line);
		}
		Engine.Send("OnApplicationQuit");
	}

	/// <summary>
	/// Loads the GamePlay scene and runs its first frame.
	/// </summary>
	public static void Start(bool levelCreationMode){
		Scenes.m_levelCreationMode = levelCreationMode;
		// The build hook must exist before LoadScene calls it; the first Frame then runs Awake and
		// Start.
		Engine.m_buildScene = Scenes.Build;
		Engine.LoadScene("GamePlay");
		Engine.Frame();
	}

	public static void Execute(string line){
		// Too few words throws IndexOutOfRangeException and an unreadable number throws
		// FormatException; extra words are ignored.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0){
			return;
		}
		switch(words[0]){
		case "show":
			Show();
			break;
		case "down":
		case "up":
			// The flags last one frame, because Engine.Frame clears them afterwards.
			Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
			Input.m_bMouseDown = words[0] == "down";
			Input.m_bMouseUp = words[0] == "up";
			Engine.Frame();
			break;
		case "touch":
			// Once a touch is sent, the platform stays Android for the rest of the run.
			Application.platform = RuntimePlatform.Android;
			Input.m_touches.Add(new Touch { phase = Enum.Parse<TouchPhase>(words[1]), position = new Vector2(float.Parse(words[2]), float.Parse(words[3])) });
			Engine.Frame();
			break;
		case "key":
			Input.m_key = Enum.Parse<KeyCode>(words[1]);
			Engine.Frame();
			break;
		case "wait":
			// Seconds become frames at 60 a second: wait 0.1 runs 6 frames and wait 1 runs 60.
			for(int i = 0; i < Math.Round(float.Parse(words[1]) * 60); i++){
				Engine.Frame();
			}
			break;
		case "send":
			foreach(object result in Engine.Send(words[1])){
				Console.WriteLine(result);
			}
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	/// <summary>
	/// Prints each active object in scene order with its tag, world position, main-camera pixel and
	/// any text.
	/// </summary>
	private static void Show(){
		Camera camera = Camera.main;
		foreach(GameObject go in Engine.m_objects){
			if(go.activeInHierarchy){
				string line = go.name + " [" + go.tag + "] " + go.transform.position;
				if(camera != null){
					Vector3 pixel = camera.WorldToScreenPoint(go.transform.position);
					line += " pixel " + Math.Round(pixel.x) + "," + Math.Round(pixel.y);
				}
				TextMesh text = go.GetComponent<TextMesh>();
				if(text != null){
					line += " \"" + text.text + "\"";
				}
				Console.WriteLine(line);
			}
		}
	}
}
