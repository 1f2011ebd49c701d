/*
 * Each test runs the game as the console host does. Start writes the given PlayerPrefs.txt into a
 * fresh temporary folder, makes that folder the working directory, captures console output, and
 * builds and runs GamePlay. Run then feeds command lines through Program.Execute and returns what
 * they printed. Assertions read objects from Engine.m_objects, their text meshes and the saved
 * prefs file. Engine, Input, Time, the prefs cache, the console and the working directory are all
 * shared process state, so parallel test runs are turned off.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes through the engine stand-in's frames, as the program does.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Start points the console here and Run clears it first, so each Run returns only its own
	/// output.
	/// </summary>
	private StringWriter m_output = new StringWriter();

	/// <summary>
	/// Starts GamePlay in a new working folder holding only the given saved values.
	/// </summary>
	private void Start(string prefs = "", bool create = false){
		// A new folder also gives PlayerPrefs a new persistent data path, so it rereads its file
		// instead of keeping the last test's values.
		string folder = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), prefs);
		Directory.SetCurrentDirectory(folder);
		// A touch command leaves the platform on Android, so it is put back here.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Console.SetOut(m_output);
		Program.Start(create);
	}

	private string Run(params string[] lines){
		m_output.GetStringBuilder().Clear();
		foreach(string line in lines){
			Program.Execute(line);
		}
		return m_output.ToString();
	}

	private string Tap(int x, int y){
		// Press and release are two commands, and so two frames.
		return Run("down " + x + " " + y, "up " + x + " " + y);
	}

	private static GameObject Find(string name){
		// Only active objects in the scene are found, so prefabs and deactivated objects give
		// null.
		return Engine.m_objects.Find(go => go.name == name && go.activeInHierarchy);
	}

	private static float X(string name){
		return Find(name).transform.position.x;
	}

	private static string Text(string name){
		return Find(name).GetComponent<TextMesh>().text;
	}

	[Fact]
	public void StartLoadsTheSavedLevelAndRuns(){
		Start("selectedlevel=5");
		Assert.Equal("Level: 5", Text("LevelInfo"));
		Assert.Equal("(0/3)", Text("CoinInfo"));
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Road").Length);
		Assert.Equal(35, X("Home"));
		Assert.Equal(35, X("TargetReachTrigger"));
		Run("wait 1");
		// Sixty frames of 1/60 s each; the range allows a runner speed of about 4 units a second.
		Assert.InRange(X("Runner"), 3.9f, 4.2f);
	}

	[Fact]
	public void SavedLevelIsCappedAt36AndAMissingFileLogsItsError(){
		Start("selectedlevel=40");
		Assert.Equal("Level: 36", Text("LevelInfo"));
		Assert.Equal(66, X("Home"));
		// Start does not clear the writer, so it is cleared here to see only the second start's
		// output.
		m_output.GetStringBuilder().Clear();
		Start("selectedlevel=0");
		Assert.Contains("Error: Pack1/Level0.txt not found or not readable", m_output.ToString());
		Assert.Null(Find("Home"));
	}

	[Fact]
	public void HelpShowsOnceAndStartsPaused(){
		Start("ShowHelp=1");
		Assert.NotNull(Find("Help"));
		Assert.Contains("ShowHelp=0", File.ReadAllText("PlayerPrefs.txt"));
		// Pixel (400, 100) maps to world y of about -2.9 on the background. The runner stays at -1
		// because help starts the game paused.
		Run("wait 1", "down 400 100", "wait 0.1");
		Assert.Equal(-1, Find("Runner").transform.position.y);
		Run("send ContinueFromPausedState", "wait 1");
		Assert.InRange(X("Runner"), 3.9f, 4.2f);
	}

	[Fact]
	public void TapOnOpenSpaceJumpsAndTapOnNothingDoesNothing(){
		Start();
		Run("down 400 100", "wait 0.1");
		Assert.True(Find("Runner").transform.position.y > -1);
		Run("wait 2");
		// With the background gone, the tap's ray hits nothing and no jump follows.
		Find("Background").SetActive(false);
		Run("down 400 100", "wait 0.1");
		Assert.Equal(-1, Find("Runner").transform.position.y);
	}

	[Fact]
	public void PauseButtonClicksAndShowsThePauseOverlay(){
		Start();
		Assert.Contains("played: Click", Run("down 760 446"));
		Run("up 760 446");
		Assert.NotNull(Find("PauseScreen"));
		float x = X("Runner");
		Run("down 400 100", "wait 1");
		Assert.Equal(-1, Find("Runner").transform.position.y);
		Assert.Equal(x, X("Runner"));
	}

	[Fact]
	public void GameOverButtonFiresOnlyWhenPressedAndReleasedOnIt(){
		Start();
		// None of these fire the button: pressing off it and releasing on it, pressing on it and
		// releasing off it, or releasing without a press.
		Assert.DoesNotContain("scene loaded", Run("down 400 100", "up 688 446", "down 688 446", "up 400 100", "up 688 446"));
		Assert.DoesNotContain("scene loaded", Run("touch Began 688 446", "touch Canceled 688 446", "touch Ended 688 446"));
		Assert.Contains("scene loaded: Leaderboard", Run("touch Began 688 446", "touch Ended 688 446"));
		Assert.Contains("ShowReplay=1", File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void AddCoinRaisesTheCount(){
		Start();
		Run("send AddCoin");
		Assert.Equal("(1/3)", Text("CoinInfo"));
	}

	[Fact]
	public void LevelEndedStopsTheCamera(){
		Start();
		Run("send LevelEnded", "wait 1");
		Assert.True(X("Runner") > X("Main Camera") + 3);
	}

	[Fact]
	public void LevelCompletedSavesProgressForwardOnlyAndCountsTheFirstEndOnly(){
		Start("selectedlevel=5\nLevelsCompletedInPack1=3");
		// Only the first of the three end calls takes effect, and a runner still below x 0.1 shows
		// the game was paused.
		Run("send ShowLevelCompletedScreen", "send ShowLevelFailedScreen", "send ShowGameOver", "wait 1");
		Assert.NotNull(Find("LevelCompletedScreen"));
		Assert.Null(Find("LevelFailedScreen"));
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.True(X("Runner") < 0.1f);
		Assert.Contains("LevelsCompletedInPack1=5", File.ReadAllText("PlayerPrefs.txt"));
		Start("selectedlevel=2\nLevelsCompletedInPack1=3");
		Run("send ShowLevelCompletedScreen");
		Assert.Contains("LevelsCompletedInPack1=3", File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void LevelFailedPausesAndShowsTheFailedScreen(){
		Start();
		Run("send ShowLevelFailedScreen", "wait 1");
		Assert.NotNull(Find("LevelFailedScreen"));
		Assert.True(X("Runner") < 0.1f);
	}

	[Fact]
	public void CreationModeLoadsLevel17WithNoRunnerAndExportsWhatItLoads(){
		Start("selectedlevel=3", true);
		Assert.Equal("Level: 17", Text("LevelInfo"));
		Assert.Null(Find("Runner"));
		string exported = Run("wait 1", "send GetAsString");
		Assert.Equal(0, X("Main Camera"));
		Assert.EndsWith(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Pack1/Level17.txt")), exported);
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A comma decimal separator checks that 30.5 round-trips. The export is written beside the
		// build as Level-1.txt, so selectedlevel=-1 loads it.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Find("Block").SetActive(false);
		Find("Home").transform.position = new Vector3(30.5f, -1, 0);
		File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Pack1/Level-1.txt"), Find("GameController").GetComponent<GameController>().GetAsString());
		Start("selectedlevel=-1");
		CultureInfo.CurrentCulture = culture;
		Assert.Null(Find("Block"));
		Assert.Equal(30.5f, X("Home"));
	}

	[Fact]
	public void SoundSettingDrivesMusicAndClicks(){
		Start();
		Assert.Contains("played: Music", Run("send WorkOnBackgroundSounds"));
		Start("SoundEnabled=False");
		Assert.Contains("stopped: Music", Run("send WorkOnBackgroundSounds"));
		Assert.DoesNotContain("played: Click", Run("down 760 446"));
	}

	[Fact]
	public void QuitEndsTheSessionLog(){
		Start();
		Assert.Contains("Session ended", Run("send OnApplicationQuit"));
	}

	[Fact]
	public void ScreenShowsItsLevelAndCelebratesOnce(){
		Start("ShowHighCelebration=True\nselectedlevel=7");
		// After six frames the celebration shows but the level text is unset; by 18 frames it is
		// filled.
		Run("send ShowGameOver", "wait 0.1");
		Assert.NotNull(Find("Celebration"));
		Assert.Null(Text("LevelText"));
		Run("wait 0.2");
		Assert.Equal("Level: 7", Text("LevelText"));
		Assert.Contains("ShowHighCelebration=False", File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void ScreenTakesNoInputWhileAFullScreenAdIsOpen(){
		Start();
		Run("send ShowGameOver", "wait 0.1", "send OnCustomCustomFullScreenAdsStartedFromFennoLix");
		// Both Retry at pixel (112, 144) and Escape are ignored while the ad is open.
		Assert.DoesNotContain("scene loaded", Tap(112, 144) + Run("key Escape"));
		Run("send OnCustomCustomFullScreenAdsClosedFromFennoLix");
		Assert.Contains("scene loaded: GamePlay", Tap(112, 144));
	}

	[Fact]
	public void InterstitialShowsOnceEveryIntervalOfVisits(){
		Start();
		string visits = string.Empty;
		for(int i = 0; i < 9; i++){
			string output = Run("key Escape", "send ShowGameOver", "wait 0.9");
			Assert.DoesNotContain("interstitial", output);
			visits += Run("wait 0.2").Contains("interstitial shown: default") ? "A" : "-";
		}
		// Each of nine visits is checked 0.9 to 1.1 s after the screen shows. The interstitial
		// comes every third visit, the first within three.
		Assert.Matches("^-{0,2}A--A--A", visits);
	}

	[Theory]
	[InlineData("tap 112 144", "scene loaded: GamePlay")]
	[InlineData("tap 400 144", "Share: Challenging game")]
	[InlineData("tap 544 144", "scene loaded: Menu")]
	[InlineData("tap 688 144", "URL opened: ")]
	[InlineData("key Escape", "scene loaded: GamePlay")]
	[InlineData("key Menu", "scene loaded: GamePlay")]
	public void ScreenButtonsAndKeys(string action, string expected){
		Start();
		Run("send ShowLevelCompletedScreen", "wait 0.1");
		string[] words = action.Split(' ');
		Assert.Contains(expected, words[0] == "tap" ? Tap(int.Parse(words[1]), int.Parse(words[2])) : Run(action));
	}

	[Fact]
	public void NextGoesUpToLevel18ThenToLevelSelection(){
		Start("selectedlevel=17");
		Run("send ShowLevelCompletedScreen", "wait 0.1");
		// Pixel x 256 is the Next button.
		Assert.Contains("scene loaded: GamePlay", Tap(256, 144));
		Run("wait 0.1", "send ShowLevelCompletedScreen", "wait 0.1");
		Assert.Equal("Level: 18", Text("LevelInfo"));
		Assert.Contains("scene loaded: LevelSelection", Tap(256, 144));
		Assert.Contains("selectedlevel=18", File.ReadAllText("PlayerPrefs.txt"));
	}
}
