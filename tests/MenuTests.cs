/*
 * Drives the menus through the Game fixture. Each test builds a fresh world on its own saved
 * prefs, feeds the host scripted lines such as waits, clicks, touches and back presses, then
 * asserts on scene objects, saved prefs and the captured console log. The tests share process-wide
 * state: the engine, the prefs file, the redirected console and the ad server behind http_proxy.
 * That is why the assembly turns test parallelization off and each Game is disposed through using.
 * The opening "wait 4" recurs because the boot scene hands over to the Garage somewhere between
 * 2.9 and 3.9 seconds, as the first test pins down.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BootLoadsSavedSettingsThenTheGarageAfterTheLoadingScreen()
	{
		// The fixture turns each space into a line break, so the prefs file holds one key=value
		// pair per line.
		using var game = new Game("GameMusic=0 UnlockedLevel=2");
		game.Run("wait 2.9");
		Assert.Equal("Boot", Application.loadedLevelName);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

		// One more second, 3.9 in all, is enough for the loading screen to give way to the Garage.
		game.Run("wait 1");
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(0, UserData.Music);
		Assert.Equal(0f, Garage.Instance.audio.volume);
		Assert.Contains("Garage: audio plays GarageMusic", game.Log.ToString());
		Assert.Contains("AdMob: load banner", game.Log.ToString());
		Assert.True(LockShows(3));      // only levels 1 and 2 are open
		Assert.False(LockShows(2));
		Assert.False(Game.Shows("Loading"));
		Assert.True(Game.Shows("GameManager"));  // kept across scenes

		// A second Game in the same test boots a cleared engine, so the static checks below see
		// only the world with level 12 unlocked; a tenth of a second is enough for the saved data
		// to load.
		using var high = new Game("UnlockedLevel=12").Run("wait 0.1");
		Assert.All(UserData.UnlockedCars, Assert.True);   // a car for every two levels, up to the last
		Assert.DoesNotContain("Exception", high.Log.ToString());
	}

	[Fact]
	public void SettingsToggleChangeTheirSpritesAndAreSaved()
	{
		using var game = new Game();
		// Each toggle is clicked once from its default on state, so all three end up off, both on
		// their button sprites and as 0 in prefs.
		game.Run("wait 4", "click Settings", "click Music", "click Sound", "click Control");
		Assert.Equal("MusicOff", Game.Get<UIButton>("Music").normalSprite2D.name);
		Assert.Equal("SoundOff", Game.Get<UIButton>("Sound").normalSprite2D.name);
		Assert.Equal("ControlOff", Game.Get<UIButton>("Control").normalSprite2D.name);
		Assert.Equal(0, PlayerPrefs.GetInt(GameTools.MusicSaveName));
		Assert.Equal(0, PlayerPrefs.GetInt(GameTools.SoundSaveName));
		Assert.Equal(0, PlayerPrefs.GetInt(GameTools.ControlSaveName));
		Assert.Equal(ControlType.SteerControl, UserData.Control);
		Assert.Equal(0f, Garage.Instance.audio.volume);

		game.Run("click Music", "click Back");
		Assert.Equal("MusicOn", UIButtonSprite(game));
		Assert.False(Game.Shows("SettingsUI"));
		Assert.True(Game.Shows("LevelsUI"));
	}

	static string UIButtonSprite(Game game)
	{
		// Reads the music sprite through the first MenuButtons found rather than by object name,
		// checking the button's own reference.
		return Object.FindObjectsOfType<MenuButtons>()[0].MusicButton.AButton.normalSprite2D.name;
	}

	[Fact]
	public void LevelSelectRefusesLockedLevelsAndShowsEachTutorialOnce()
	{
		using var game = new Game();
		// Level 4 is locked by default, so the click leaves the level list as it was and opens
		// neither the garage nor a popup.
		game.Run("wait 4", "click 4");
		Assert.True(LockShows(4));
		Assert.False(LockShows(3));
		Assert.False(Game.Shows("GarageView"));
		Assert.False(Game.Shows("PopUp"));

		// The first visit to level 2 opens its tutorial popup over the garage and already records
		// the level, with Countdown as the scene to load.
		game.Run("click 2");
		Assert.Equal("Countdown", Game.Get<UILabel>("Title").text);
		Assert.Equal(GameTools.TimeTrialMessage, Game.Get<UILabel>("Message").text);
		Assert.True(Game.Shows("GarageView"));
		Assert.True(Garage.Instance.enabled);
		Assert.Equal("Countdown", LoadingScript.LevelName);
		Assert.Equal(GameType.TimeTrial, GameTools.Level.Type);
		Assert.Equal(2, GameTools.Level.Number);

		// Dismissing the popup saves the tutorial flag as 1, so the next click on level 2 opens no
		// popup.
		game.Run("click Okay", "click Back");
		Assert.Equal(1, PlayerPrefs.GetInt(GameTools.TimeTrialTut));
		Assert.False(Garage.Instance.enabled);
		game.Run("click 2");
		Assert.False(Game.Shows("PopUp"));
	}

	static bool LockShows(int level)
	{
		// Lock icons sit under level buttons named by their number, so the parent's name tells
		// which level a lock covers.
		return Object.FindObjectsOfType<Lock>().Any(l => l.transform.parent.name == level.ToString());
	}

	[Fact]
	public void GarageSortsBrowsesLocksAndRecoloursTheCars()
	{
		using var game = new Game();
		game.Run("wait 4", "click 1");
		Assert.Equal(new[] { "Buggy", "Racer", "Formula" }, Garage.Instance.Cars.Select(c => c.Name));
		Assert.Equal("Buggy", Game.Get<UILabel>("CarName").text);

		// A 40-pixel drag leaves the selection alone; the 140-pixel drag that follows, ended by
		// untouch, moves on to the second car and makes it the player's car.
		game.Run("touch 700 300", "touch 660 300");
		Assert.Equal(0, Garage.Instance.CurrentIndex);
		game.Run("touch 640 300", "touch 500 300", "untouch");
		Assert.Equal(1, Garage.Instance.CurrentIndex);
		Assert.Equal(1, Singleton<GameManager>.Instance.PlayerCarIndex);
		Assert.Equal(0.7f, Game.Get<UI2DSprite>("Acceleration").fillAmount);

		game.Run("click Right");
		Assert.Equal("Formula", Game.Get<UILabel>("CarName").text);
		Assert.Equal(0.6f, Game.Get<UI2DSprite>("Speed").fillAmount);   // a 0-to-1 bar
		Assert.True(Game.Shows("CarLock"));
		// Browsing to a locked car shows its lock and message but keeps the player's car at index
		// 1; a further Right stays on index 2, the last car.
		Assert.Equal("Need to unlock level 4", Game.Get<UILabel>("LockedCarMessage").text);
		Assert.Equal(1, Singleton<GameManager>.Instance.PlayerCarIndex);
		game.Run("click Right");
		Assert.Equal(2, Garage.Instance.CurrentIndex);

		game.Run("click Left");
		Assert.False(Game.Shows("CarLock"));
		Assert.False(Game.Shows("Formula"));
		// Recolouring acts on the current car, which is index 1 after going back Left.
		game.Run("click Blue");
		Assert.Equal("RacerBlue", Garage.Instance.Cars[1].BodyMaterial.mainTexture.name);

		// The close-up camera sits at about -3.5 along z and the normal view at -6; while close
		// up, a 300-pixel drag held for a second turns the garage.
		game.Run("click CarView", "wait 1");
		Assert.Equal(new Vector3(0, 1.5f, -3.5f).z, Camera.main.transform.position.z, 1);
		Assert.False(Game.Shows("Parameters"));
		float before = Garage.Instance.transform.eulerAngles.y;
		game.Run("touch 600 300", "touch 900 300", "wait 1", "untouch");
		Assert.NotEqual(before, Garage.Instance.transform.eulerAngles.y, 0);

		game.Run("click BackFromCarView", "wait 1");
		Assert.Equal(-6f, Camera.main.transform.position.z, 1);
		Assert.True(Game.Shows("Parameters"));
		game.Run("click Back");
		Assert.False(Game.Shows("GarageView"));
		Assert.True(Game.Get<LoopRotation>("Garage").enabled);
	}

	[Fact]
	public void StartLoadsTheLevelWithAnUnlockedCarAndRefusesALockedOne()
	{
		using var game = new Game();
		// Level 3 shows a tutorial popup, dismissed with Okay; two Right clicks reach the locked
		// third car, so Start only shows a Locked popup.
		game.Run("wait 4", "click 3", "click Okay", "click Right", "click Right", "click Start");
		Assert.Equal("Locked", Game.Get<UILabel>("Title").text);
		Assert.False(Game.Shows("Loading"));

		// Back on the unlocked Racer, Start shows the loading screen and, 3.1 seconds later, level
		// 3's Drift scene with that car spawned.
		game.Run("click Okay", "click Left", "click Start");
		Assert.True(Game.Shows("Loading"));
		Assert.False(Game.Shows("Menu"));
		game.Run("wait 3.1");
		Assert.Equal("Drift", Application.loadedLevelName);
		Assert.Equal("Racer(Clone)", PlayerCar.Instance.name);
	}

	[Fact]
	public void BackKeyOpensThePausingDialogWhoseButtonsCloseRateOrQuit()
	{
		using var game = new Game("UnlockedLevel=4");
		game.Run("wait 4", "back");
		Assert.True(Game.Shows("PreCloseWindow(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		// A second back press while the dialog is open does not stack another one.
		game.Run("back");
		Assert.Single(Object.FindObjectsOfType<PrecloseActions>());

		game.Run("click No", "wait 0.1");
		Assert.False(Game.Shows("PreCloseWindow(Clone)"));
		Assert.Equal(1f, Time.timeScale);

		game.Run("back", "click Rate", "wait 0.1");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.rcracing", game.Log.ToString());
		Assert.False(Game.Shows("PreCloseWindow(Clone)"));

		game.Run("back", "click Yes");
		Assert.True(Engine.QuitRequested);
		// Yes asks the engine to quit, and the prefs file still holds the level saved at boot.
		Assert.Contains("UnlockedLevel=4", System.IO.File.ReadAllText(PlayerPrefs.FilePath));
	}

	[Fact]
	public void AdListsAreFetchedSortedSplitBySlotAndShownByTheBanners()
	{
		using var game = new Game();
		game.Run("wait 4");
		var manager = Singleton<GameManager>.Instance;
		Assert.True(manager.MainAdsReady);
		// main.json lists five ads: slot 1 gets one, the game's own id and four; slot 2 gets two;
		// slot 3 gets three. Dropping the own ad and grouping by slot in order gives the counts 2,
		// 1, 1.
		Assert.Equal(new[] { 2, 1, 1 }, manager.MainAds.Select(slot => slot.Count));   // the own game's ad is left out
		Assert.All(manager.MainAds[0], ad => Assert.Equal(1, ad.SlotId));
		Assert.Equal("https://play.google.com/store/apps/details?id=three", manager.MainAds[2][0].AdUrl);
		Assert.NotNull(Game.Get<UITexture>("MainAd").mainTexture);
		Assert.NotNull(Game.Find("MainAd").GetComponent<Collider>());

		game.Run("click MainAd");
		// The banner shows one of slot 1's two ads, so either id may be the one clicked.
		Assert.Matches("Analytics event: IAS Clicks, Screen: 0, URL: (one|four)", game.Log.ToString());
		Assert.Matches("OpenURL: https://play.google.com/store/apps/details\\?id=(one|four)", game.Log.ToString());

		// The back-screen list comes over a real socket from the fixture's proxy server, so the
		// loop polls up to 200 times, each time a 0.02-second game step plus 20 ms of real sleep,
		// about 4 seconds of wall time at most.
		for (int i = 0; i < 200 && !manager.BackscreenAdsReady; i++) game.Run("wait 0.02").Sleep();
		Assert.True(manager.BackscreenAdsReady);
		Assert.Equal(4, manager.BackscreenAds.Count);
		game.Run("back", "wait 0.1", "click BackAd2");
		Assert.NotNull(Game.Get<UITexture>("BackAd2").mainTexture);
		// That server hands out four slots whose store ids end in their slot number, so the second
		// back banner links to back2.
		Assert.Contains("PreClose IAS Clicks, Screen: 2, URL: back2", game.Log.ToString());
	}

	[Fact]
	public void AMissingAdListLeavesTheGameRunning()
	{
		// The ads list points at a file that was never written, yet the menus still work.
		using var game = new Game("", System.IO.Path.Combine(Game.Folder, "none.json"));
		game.Run("wait 4", "click 1");
		Assert.False(Singleton<GameManager>.Instance.MainAdsReady);
		Assert.Null(Game.Get<UITexture>("MainAd").mainTexture);
		Assert.True(Game.Shows("GarageView"));
	}

	[Fact]
	public void GarageTurntableGlowCameraShakeAndScalerRun()
	{
		using var game = new Game();
		// Starting at 3.04 seconds, the loop below runs 40 steps of 0.02 seconds, 0.8 seconds in
		// all.
		game.Run("wait 3.04");
		float y = Garage.Instance.transform.eulerAngles.y;
		var shake = Game.Find("BackgroundCam").transform;
		float camY = shake.position.y;
		Assert.Equal(1.78f / 1.6f, Game.Find("Background").transform.localScale.x, 2);
		var glows = Object.FindObjectsOfType<GlowAnimation>()[0].Glows;
		var lit = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 40; i++)
		{
			game.Run("wait 0.02");
			lit.Add(glows.Count(g => g.activeSelf));
		}
		// Distinct keeps first appearances in order, so within those 40 steps the glows must light
		// one, two, three, then all go off.
		Assert.Equal(new[] { 1, 2, 3, 0 }, lit.Distinct());
		// 16 degrees over 0.8 seconds means the turntable turns at 20 degrees per second.
		Assert.Equal(y + 16, Garage.Instance.transform.eulerAngles.y, 0);
		Assert.NotEqual(camY, shake.position.y);
		Assert.InRange(shake.position.y, 1.9f, 2.1f);
	}
}
