/*
 * Drives the menu, scrolling, music, quality, device and small behaviour scripts through frames of
 * the test engine, then checks what they draw, set or destroy. Screen tests go through TestScreen,
 * a BaseGUI subclass at the end of the file. It exposes BaseGUI's protected helpers and draws the
 * loading bar and spinner when its flags are set. Texts reads back what the last OnGUI pass drew.
 * Scroll tests zero the static scroll position first, and the quality test swaps the current
 * culture for a single frame.
 */
using UnityEngine;
using Xunit;

public class ScreensTests : Scene {
	/// <summary>
	/// Keeps the draw order of the last frame, so an array comparison also checks that labels came
	/// in the order they were drawn.
	/// </summary>
	static string[] Texts(string kind) {
		return GUI.lastFrame.FindAll(d => d.kind == kind).ConvertAll(d => d.text).ToArray();
	}

	[Fact]
	public void E7_NumberKeysLoadSampleScenesAndTheLampShowsItsHelp() {
		Add<LogicGlobal>(Make("logic"));
		Add<LogicLamp>(Make("lamp"));
		Frames();

		Input.SetKey(KeyCode.Alpha2, true);
		Frames();

		// Pressing 2 loads level index 1, one below the key's digit.
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(new[] {
			"Press 1-4 to select different sample scenes",
			"Lamp rope physics test (procedural rope linked to a dynamic object)",
			"Move the mouse while holding down the left button to move the camera",
			"Use the spacebar to shoot balls and aim for the lamp to test the physics" }, Texts("Label"));
		// The second label drawn, the lamp's title, sits 40 pixels down.
		Assert.Equal(40f, GUI.lastFrame[1].rect.y);
	}

	static GUISkin Skin() {
		GUISkin skin = new GUISkin();
		// The order matters: E1 picks customStyles[scale - 1], so the four Font styles must come
		// first, from 1x to 4x.
		skin.customStyles = System.Array.ConvertAll(new[] { "Font@1x", "Font@2x", "Font@3x", "Font@4x", "WhiteGray", "DimmedGray" },
			n => new GUIStyle { name = n, font = new Font(), normal = new GUIStyleState { background = new Texture2D(1, 1) } });
		return skin;
	}

	static TestScreen MakeScreen(string name) {
		TestScreen screen = Add<TestScreen>(Make(name));
		screen.guiSkin = Skin();
		// Icon names are plain; E1 expects Icon(1) to be named stop plus the scale suffix.
		screen.icons = new string[] { "play", "stop" };
		return screen;
	}

	/// <summary>
	/// Scale comes from the shorter side: 320 gives 1, 768 gives 2, 900 gives 3, and 1536 gives 4
	/// even though that screen is taller than it is wide.
	/// </summary>
	[Theory]
	[InlineData(480, 320, 1f, "")]
	[InlineData(1024, 768, 2f, "@2x")]
	[InlineData(1280, 900, 3f, "@3x")]
	[InlineData(1536, 2048, 4f, "@4x")]
	public void E1_ScaleFollowsTheShortSide(int width, int height, float scale, string suffix) {
		Screen.width = width;
		Screen.height = height;
		TestScreen screen = MakeScreen("screen");
		Frames();

		Assert.Equal(scale, screen.scale);
		Assert.Equal(suffix, screen.ScaleStr());
		// At scale 2 the Font style is customStyles[1], Font@2x, and its font becomes the skin's
		// font.
		Assert.Same(screen.guiSkin.customStyles[(int)scale - 1], screen.ScaleStyle("Font"));
		Assert.Same(screen.guiSkin.customStyles[(int)scale - 1].font, screen.guiSkin.font);
		Assert.Equal("stop" + suffix, screen.Icon(1).name);
	}

	[Fact]
	public void E1_LoadingBarFollowsTheLoadAndTheSpinnerTheClock() {
		TestScreen screen = MakeScreen("screen");
		// Kept across the load, so the screen still draws after level2 has loaded.
		Object.DontDestroyOnLoad(screen);
		screen.spinnerIcons2x = new Texture2D[8];
		for (int i = 0; i < 8; i++) {
			screen.spinnerIcons2x[i] = new Texture2D(32, 32);
		}
		screen.Load("level2");
		Frames(2);

		Assert.Equal("level2", Application.loadedLevelName);
		Assert.Equal(new[] { "Loading..." }, Texts("Label"));
		GUI.Drawn bar = GUI.lastFrame.Find(d => d.kind == "Texture");
		// Once loaded, the bar is 116 wide and starts 4 pixels inside the box's left edge.
		Assert.Equal(116f, bar.rect.width);
		Assert.Equal(GUI.lastFrame.Find(d => d.kind == "Box").rect.x + 4f, bar.rect.x);

		screen.loading = false;
		screen.spinning = true;
		Frames(3);
		GUI.Drawn icon = GUI.lastFrame.FindLast(d => d.kind == "Texture");
		// Five frames of 0.02 s make 0.1 s, so the expected frame is (int)(16 × 0.1 % 8) = 1.
		Assert.Same(screen.spinnerIcons2x[(int)(16 * 0.1f % 8)], icon.image);
		Assert.Equal(new Rect(496f, 368f, 32f, 32f), icon.rect);
	}

	[Fact]
	public void E1_ScreensSwitchPushAndPopAndTheMusicPauses() {
		TestScreen title = MakeScreen("title"), help = MakeScreen("help"), settings = MakeScreen("settings");
		AudioSource song = Add<AudioSource>(Make("MusicPlayer"));
		song.clip = Clip("song", 100f);
		AudioListener ears = Add<AudioListener>(song.gameObject);
		Add<MusicPlayer>(song.gameObject);
		Frames();

		// Switch destroys title and shows a clone of help named help(Clone); a destroyed Unity
		// object tests false.
		title.Switch(help.gameObject);
		Frames();
		Assert.False(title);
		TestScreen shown = GameObject.Find("help(Clone)").GetComponent<TestScreen>();
		Assert.True(shown.initialized);

		// PushGUI hides the screen it covers and shows a settings clone. Pop destroys that clone
		// and shows the covered screen again.
		settings.PushGUI(shown.gameObject, settings.gameObject);
		Assert.False(shown.gameObject.activeSelf);
		TestScreen pushed = GameObject.Find("settings(Clone)").GetComponent<TestScreen>();
		Assert.True(pushed.initialized);
		pushed.Pop();
		Frames();
		Assert.False(pushed);
		Assert.True(shown.gameObject.activeSelf);

		// ResumeMusic and PauseMusic turn the MusicPlayer object's AudioSource and AudioListener
		// on or off together.
		shown.Music(true);
		Assert.True(song.isPlaying && ears.enabled);
		shown.Music(false);
		Assert.False(song.isPlaying || ears.enabled);
	}

	/// <summary>
	/// Sideways finger motion is negated and vertical motion kept, so a 30 pixel move right gives x
	/// = -30. A scrollDirection of up allows only y. After release the fling eases on to 10.8 times
	/// the drag, -324 for x, and stops within 60 frames.
	/// </summary>
	[Theory]
	[InlineData(0f, 10f, -324f)]
	[InlineData(1f, 10f, 0f)]
	[InlineData(0f, 0f, -324f)]
	public void E2_TouchDragScrollsAndEasesOut(float onlyUp, float dy, float x) {
		// scrollPosition is static, so it is zeroed here or an earlier test's scroll would carry
		// over.
		BaseScrollingGUI.scrollPosition = Vector2.zero;
		Add<BaseScrollingGUI>(Make("list")).scrollDirection = onlyUp * Vector2.up;
		Input.SetTouches(Finger(TouchPhase.Began, 100f, 100f));
		Frames();
		Input.SetTouches(Finger(TouchPhase.Moved, 130f, 100f + dy));
		Frames();
		Assert.Equal(new Vector2(x == 0f ? 0f : -30f, dy), BaseScrollingGUI.scrollPosition);
		Input.SetTouches(Finger(TouchPhase.Ended, 130f, 100f + dy));
		Frames(60);
		Vector2 eased = BaseScrollingGUI.scrollPosition;
		Frames(10);

		Assert.Equal(x, eased.x, 0);
		Assert.Equal(dy * 10.8f, eased.y, 0);
		// Ten more frames change nothing, because the easing has ended.
		Assert.Equal(eased, BaseScrollingGUI.scrollPosition);
	}

	[Fact]
	public void E2_MouseDragScrollsOffMobile() {
		BaseScrollingGUI.scrollPosition = Vector2.zero;
		Add<BaseScrollingGUI>(Make("list")).scrollDirection = Vector2.right;
		Input.SetMouseButton(0, true);
		// Off mobile, Mouse X drives x while the left button is held: after two frames x is -3.
		// After release the last axis value keeps the list gliding to -52 over 60 frames.
		Input.SetAxis("Mouse X", 0.2f);
		Frames();
		Input.SetAxis("Mouse X", 0.4f);
		Frames();
		Assert.Equal(-3f, BaseScrollingGUI.scrollPosition.x, 4);
		Input.SetMouseButton(0, false);
		Input.SetAxis("Mouse X", 0.4f);
		Frames(60);
		Assert.Equal(-52f, BaseScrollingGUI.scrollPosition.x, 0);
	}

	[Fact]
	public void E3_MusicPlaysPausesAndOutlivesTheLevel() {
		AudioSource song = Add<AudioSource>(Make("MusicPlayer"));
		song.clip = Clip("song", 100f);
		AudioListener ears = Add<AudioListener>(song.gameObject);
		MusicPlayer player = Add<MusicPlayer>(song.gameObject);
		GameObject level = Make("level");
		Frames();

		// Play turns on the source, the listener and playOnAwake, and Pause clears all three.
		// LoadLevel(2) destroys plain objects such as level but not the player.
		player.Play();
		Assert.True(song.isPlaying && ears.enabled && song.playOnAwake);
		Application.LoadLevel(2);
		Frames();
		Assert.False(level);
		Assert.True(player);
		player.Pause();
		Assert.False(song.isPlaying || ears.enabled || song.playOnAwake);
	}

	/// <summary>
	/// Aims a quality item at one target. Component, variable and value matter only for actions
	/// that name a component, such as Enable and SetProperty.
	/// </summary>
	static QualityItem Item(string quality, string action, GameObject target, string component = null, string variable = null, string value = null) {
		return new QualityItem { qualityName = quality, qualityAction = action, targets = new GameObject[] { target }, component = component, variableName = variable, variableValue = value };
	}

	[Fact]
	public void E4_DynamicQualityRunsTheItemsOfTheCurrentLevel() {
		GameObject water = Make("water"), trees = Make("trees"), lamp = Make("lamp"), sign = Make("sign");
		Renderer leaves = Add<Renderer>(trees);
		leaves.enabled = false;
		Light light = Add<Light>(lamp);
		Light inner = Add<Light>(Make("inner", lamp));
		AudioSource hum = Add<AudioSource>(lamp);
		Add<TextMesh>(sign);
		// recursive applies the property to the lamp's children too, so inner also gets 0.5. The
		// non-recursive enabled = false reaches the lamp alone.
		QualityItem recursive = Item("Good", "SetProperty", lamp, "Light", "intensity", "0.5");
		recursive.recursive = true;
		// Only items naming the current quality run: Good and Fast|Good apply, Fantastic does not.
		// So trees stays active while its renderer is enabled.
		Add<DynamicQuality>(Make("quality")).qualityList = new QualityItem[] {
			Item("Fast|Good", "Disable", water), Item("Fantastic", "Disable", trees), Item("Good", "Enable", trees, "Renderer"),
			recursive, Item("Good", "SetProperty", lamp, "Light", "enabled", "false"),
			Item("Good", "SetProperty", lamp, "AudioSource", "priority", "5"), Item("Good", "SetProperty", lamp, "AudioSource", "pitch", "2"), Item("Good", "SetProperty", sign, "TextMesh", "text", "Exit") };
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Under de-DE the dot is a group separator, so a culture-aware parse of 0.5 would not give
		// 0.5. The intensity check shows the value is read the same either way. The culture is
		// restored right after the frame.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		Frames();
		System.Globalization.CultureInfo.CurrentCulture = culture;

		Assert.False(water.activeSelf);
		Assert.True(trees.activeSelf);
		Assert.True(leaves.enabled);
		Assert.Equal(0.5f, light.intensity);
		Assert.Equal(0.5f, inner.intensity);
		Assert.False(light.enabled);
		Assert.True(inner.enabled);
		Assert.Equal(5, hum.priority);
		Assert.Equal(2f, hum.pitch);
		Assert.Equal("Exit", sign.GetComponent<TextMesh>().text);
	}

	/// <summary>
	/// dpi 160 counts as large and 200 does not; 0 gives false.
	/// </summary>
	[Theory]
	[InlineData(0f, false)]
	[InlineData(160f, true)]
	[InlineData(200f, false)]
	public void E5_LargeScreenFromSevenInches(float dpi, bool large) {
		Screen.dpi = dpi;
		Assert.Equal(large, HardwareDetect.IsLargeScreen());
	}

	[Fact]
	public void E5_ScreenFollowsTheDeviceAndTapsAreTracked() {
		Add<AutoRotate>(Make("rotate"));
		// LandscapeRight turns the screen. FaceUp has no screen orientation, so the last one
		// stays.
		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		Frames();
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Input.deviceOrientation = DeviceOrientation.FaceUp;
		Frames();
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);

		// Each touch starts at x = 100. Ending at 115 or 105 counts one tap and ending at 125
		// counts none, so the limit lies between 15 and 25 pixels of travel.
		foreach (float end in new[] { 115f, 125f, 105f }) {
			Input.SetTouches(Finger(TouchPhase.Began, 100f, 100f));
			TouchTracker.UpdateTapCount(2f);
			Frames();
			Input.SetTouches(Finger(TouchPhase.Ended, end, 100f));
			TouchTracker.UpdateTapCount(2f);
			Frames();
			Assert.Equal(end < 120f ? 1 : 0, TouchTracker.GetTapCount());
		}
		// With no new touch, the next update drops the count to 0.
		TouchTracker.UpdateTapCount(2f);
		Assert.Equal(0, TouchTracker.GetTapCount());
	}

	[Fact]
	public void E5_FpsCounterShowsTheRateEachInterval() {
		FPSCounter counter = Add<FPSCounter>(Make("fps"));
		// 24 frames make 0.48 s, below 0.49, so there is no text yet. The 25th frame makes 0.5 s,
		// and 25 frames in 0.5 s show 50.00.
		counter.updateInterval = 0.49f;
		GUIText label = Add<GUIText>(counter.gameObject);
		// Without a GUIText this counter ends up disabled.
		FPSCounter idle = Add<FPSCounter>(Make("no text"));
		Frames(24);
		Assert.Equal("", label.text);
		Frames();
		Assert.Equal("FPS: 50.00", label.text);
		Assert.False(idle.enabled);
	}

	[Fact]
	public void E6_SmallBehaviours() {
		ParticleSystem smoke = Add<ParticleSystem>(Make("smoke"));
		Add<AutoDestructParticleSystem>(smoke.gameObject);
		BoxCollider box = Add<BoxCollider>(Make("trigger"));
		Add<ColliderTrigger>(box.gameObject);
		DieTimer timer = Add<DieTimer>(Make("timer"));
		// 0.11 s: still alive after four more frames (0.08 s) and gone after seven (0.14 s).
		timer.SecondsToDie = 0.11f;
		SpawnObjects spawner = Add<SpawnObjects>(Make("spawner", null, Vector3.up));
		spawner.ObjectToSpawn = Make("ball");
		// Clones appear at the spawner's position, Vector3.up. After seven frames exactly
		// NumObjects of them exist.
		spawner.Interval = 0.05f;
		spawner.NumObjects = 2;
		SinMovement_QR2 swing = Add<SinMovement_QR2>(Make("swing"));
		Frames();
		Assert.True(smoke);
		Assert.True(box.isTrigger);
		Assert.Equal(Vector3.up, GameObject.Find("ball(Clone)").transform.position);

		smoke.Stop();
		Frames(3);
		Assert.False(smoke);
		Assert.True(timer);
		Frames(3);
		Assert.False(timer);
		// The swing's x follows 5 sin(0.5 t) of the engine clock.
		Assert.Equal(5f * Mathf.Sin(Time.time * 0.5f), swing.transform.position.x, 4);
		int balls = 0;
		// Renaming each clone found lets the next Find return a different one, so the loop counts
		// every clone.
		for (GameObject ball = GameObject.Find("ball(Clone)"); ball; ball = GameObject.Find("ball(Clone)")) {
			ball.name = "counted";
			balls++;
		}
		Assert.Equal(2, balls);
	}
}


// A menu screen built on BaseGUI, as the game's screens are.
public class TestScreen : BaseGUI {
	/// <summary>
	/// loading and spinning choose what OnGUI draws; initialized records that InitGUI ran.
	/// </summary>
	public bool loading, spinning, initialized;

	/// <summary>
	/// E1 expects this to have run on the clones that Switch and PushGUI show.
	/// </summary>
	void InitGUI() {
		initialized = true;
	}

	/// <summary>
	/// Sets the skin first, so the scaling step and the dialogs below use it.
	/// </summary>
	void OnGUI() {
		GUI.skin = guiSkin;
		AutoScaleResolution();
		if (loading) {
			DrawLoadingDialog();
		}
		if (spinning) {
			DrawProgressSpinner();
		}
	}

	/// <summary>
	/// loadingLevel is set before LoadLevel, which loads that level; loading then turns on the
	/// dialog.
	/// </summary>
	public void Load(string level) {
		loadingLevel = level;
		LoadLevel();
		loading = true;
	}

	/// <summary>
	/// Public wrappers, so tests can reach BaseGUI's protected helpers.
	/// </summary>
	public string ScaleStr() { return GetScaleStr(); }
	public GUIStyle ScaleStyle(string styleName) { return GetScaleStyle(styleName); }
	public Texture2D Icon(int index) { return GetIcon(index); }
	public void Switch(GameObject to) { SwitchGUI(to); }
	public void Pop() { PopGUI(); }
	public void Music(bool on) { if (on) ResumeMusic(); else PauseMusic(); }
}
