/*
 * Shared helpers for IMGUI menu screens. AutoScaleResolution picks a scale from 1 to 4 from the
 * shorter screen side, then loads a matching skin font and icon textures. The same scale chooses
 * the @Nx suffix for both style and icon lookups. Other helpers draw a loading bar fed by an async
 * level load, draw a full-screen spinner, and replace or stack screen objects. Call
 * AutoScaleResolution before GetIcon, because GetIcon reads the array that LoadScaleIcons fills.
 * Call LoadLevel before DrawLoadingDialog, because the dialog reads loadProgress.
 */
using UnityEngine;

[AddComponentMenu("GUI/BaseGUI")]
public class BaseGUI : MonoBehaviour
{
	public GUISkin guiSkin;
	public float scale;
	public string[] icons;
	public GameObject titleScreen;
	public GameObject settingsScreen;
	public GameObject helpScreen;
	public GameObject aboutScreen;
	public GameObject mainMenu;
	public GameObject itemPreview;
	public GameObject previousGui;

	/// <summary>
	/// Name of the level that LoadLevel loads; it must be set before LoadLevel is called.
	/// </summary>
	protected string loadingLevel;

	/// <summary>
	/// Filled in the same order as icons, so an index passed to GetIcon matches an entry in icons.
	/// </summary>
	protected Texture2D[] iconTextures;

	public Texture2D[] spinnerIcons;
	public Texture2D[] spinnerIcons2x;
	public Texture2D[] spinnerIcons4x;
	protected AsyncOperation loadProgress;
	protected bool backButtonPressed;

	/// <summary>
	/// Draws a centered title and a bar box on a full-screen backdrop. The fill is the box inset by
	/// 2*scale on every side, then cut to the load's progress fraction.
	/// </summary>
	protected void DrawLoadingDialog()
	{
		Texture2D texture = GUI.skin.GetStyle("WhiteGray").normal.background;

		GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), GUI.skin.GetStyle("TitleBackdrop"));
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Loading...", GetScaleStyle("MainTitle"));
		GUILayout.Space(10f * scale);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Box(string.Empty, GUI.skin.GetStyle("ProgressBarBox"), GUILayout.Width(120f * scale), GUILayout.Height(10f * scale));

		Rect lastRect = GUILayoutUtility.GetLastRect();
		lastRect.xMin += 2f * scale;
		lastRect.yMin += 2f * scale;
		lastRect.xMax -= 2f * scale;
		lastRect.yMax -= 2f * scale;
		// Example: at scale 2 a 240-wide box is 232 wide after the insets; at progress 0.5 the
		// fill is 116 pixels, truncated to a whole number.
		lastRect.width = (int)(lastRect.width * loadProgress.progress);

		GUI.DrawTexture(lastRect, texture);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	protected void DrawProgressSpinner()
	{
		Texture2D[] spriteSheet;

		// Automatically choose sprite sheet based on platform's screen density
		if (scale > 2)
		{
			spriteSheet = spinnerIcons4x;
		}
		else if (scale > 1)
		{
			spriteSheet = spinnerIcons2x;
		}
		else
		{
			spriteSheet = spinnerIcons;
		}

		// Screen backdrop
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GUI.skin.GetStyle("DimmedGray").normal.background);

		// Real time keeps the spinner moving even when Time.timeScale is zero. The whole sheet
		// cycles every half second; e.g. 8 frames at t=1.3 gives 20.8 % 8 = 4.8, which is frame 4.
		int spinnerIconIndex = (int)(2 * spriteSheet.Length * Time.realtimeSinceStartup % spriteSheet.Length);
		Texture2D icon = spriteSheet[spinnerIconIndex];

		GUI.DrawTexture(new Rect(Screen.width / 2 - icon.width / 2, Screen.height / 2 - icon.height / 2, icon.width, icon.height), icon);
	}

	protected void LoadLevel()
	{
		loadProgress = Application.LoadLevelAsync(loadingLevel);
	}

	protected void PauseMusic()
	{
		// Looks up a root-level object by absolute path; if it is absent, the method only logs and
		// returns.
		GameObject musicPlayerObj = GameObject.Find("/MusicPlayer");

		if (!musicPlayerObj)
		{
			print("Warning: MusicPlayer not found");
			return;
		}

		MusicPlayer musicPlayer = musicPlayerObj.GetComponent<MusicPlayer>();
		musicPlayer.Pause();
	}

	protected void ResumeMusic()
	{
		GameObject musicPlayerObj = GameObject.Find("/MusicPlayer");

		if (!musicPlayerObj)
		{
			print("Warning: MusicPlayer not found");
			return;
		}

		MusicPlayer musicPlayer = musicPlayerObj.GetComponent<MusicPlayer>();
		musicPlayer.Play();
	}

	protected void SwitchGUI(GameObject newGui)
	{
		// Destroy takes effect at the end of the frame, so this object still exists while the new
		// screen is created and sent InitGUI.
		Destroy(this.gameObject);
		GameObject newInstance = Instantiate(newGui, Vector3.zero, Quaternion.identity) as GameObject;
		newInstance.SendMessage("InitGUI", null, SendMessageOptions.DontRequireReceiver);

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Hides the old screen rather than destroying it and stores it in this component's
	/// previousGui. That field holds only one screen, so a second push overwrites the first.
	/// </summary>
	public void PushGUI(GameObject oldGui, GameObject newGui)
	{
		if (oldGui)
		{
			previousGui = oldGui;
			previousGui.SetActive(false);
		}

		GameObject newInstance = Instantiate(newGui, Vector3.zero, Quaternion.identity) as GameObject;
		newInstance.SendMessage("InitGUI", null, SendMessageOptions.DontRequireReceiver);
	}

	protected void PopGUI()
	{
		// Does nothing when no screen is stored; otherwise destroys this screen and reactivates
		// the stored one.
		if (previousGui)
		{
			Destroy(this.gameObject);
			previousGui.SetActive(true);
			previousGui = null;
		}
	}

	/// <summary>
	/// Takes the shorter side: above 1200 gives 4, above 800 gives 3, above 480 gives 2, otherwise
	/// 1 (e.g. 1080x1920 gives 3). The font and icons reload only when the scale changes.
	/// </summary>
	protected void AutoScaleResolution()
	{
		int minDim = Mathf.Min(Screen.width, Screen.height);

		if (minDim > 1200)
		{
			if (scale != 4f)
			{
				scale = 4;
				// GetScaleStyle reads GUI.skin, so the font is taken from the active skin's
				// Font@Nx style and assigned to guiSkin.
				guiSkin.font = GetScaleStyle("Font").font;
				LoadScaleIcons();
			}
		}
		else if (minDim > 800)
		{
			if (scale != 3f)
			{
				scale = 3;
				guiSkin.font = GetScaleStyle("Font").font;
				LoadScaleIcons();
			}
		}
		else if (minDim > 480)
		{
			if (scale != 2f)
			{
				scale = 2;
				guiSkin.font = GetScaleStyle("Font").font;
				LoadScaleIcons();
			}
		}
		else if (scale != 1f)
		{
			scale = 1;
			guiSkin.font = GetScaleStyle("Font").font;
			LoadScaleIcons();
		}
	}

	protected Texture2D GetIcon(int index)
	{
		return iconTextures[index];
	}

	protected void LoadScaleIcons()
	{
		string scaleStr = GetScaleStr();

		iconTextures = new Texture2D[icons.Length];

		for (int i = 0; i < icons.Length; i++)
		{
			// A missing or non-texture resource leaves a null entry.
			iconTextures[i] = Resources.Load(icons[i] + scaleStr) as Texture2D;
		}
	}

	protected string GetScaleStr()
	{
		if (scale > 3f)
		{
			return "@4x";
		}

		if (scale > 2f)
		{
			return "@3x";
		}

		if (scale > 1f)
		{
			return "@2x";
		}

		return string.Empty;
	}

	protected GUIStyle GetScaleStyle(string styleName)
	{
		if (scale > 3f)
		{
			return GUI.skin.GetStyle(styleName + "@4x");
		}

		if (scale > 2f)
		{
			return GUI.skin.GetStyle(styleName + "@3x");
		}

		if (scale > 1f)
		{
			return GUI.skin.GetStyle(styleName + "@2x");
		}

		return GUI.skin.GetStyle(styleName + "@1x");
	}
}
