/*
 * Draws a slide-out control menu for an elevator scene and routes its presses to elevator switches
 * or to camera movers. Update animates the menu's height toward fully open or fully closed, and
 * OnGUI draws only that much of the menu each frame. Floor and door buttons call OnTouch on their
 * ButtonSwitch. In and Out queue a camera move between a floor mover and the mover at index 3.
 * Every OnGUI pass rebuilds the dead-zone rectangles and hands them to the orbit.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("GUI/DraledorGUI")]
public class DraledorGUI : BaseGUI 
{
	public ButtonSwitch button1;
	public ButtonSwitch button2;
	public ButtonSwitch button3;
	
	public ButtonSwitch buttonOpen;
	public ButtonSwitch buttonClose;
	public ButtonSwitch buttonAlarm;
	public ButtonSwitch buttonUp;
	public ButtonSwitch buttonDown;
	
	/// <summary>
	/// Index 3 is the mover that In targets and Out leaves from; elevator.GetLandedFloor results
	/// are used directly as indices into this array.
	/// </summary>
	public CameraAdvancedMover[] camFloors = new CameraAdvancedMover[4];
	
	public Elevator elevator;
	public MouseOrbit orbit;
	
	/// <summary>
	/// Animated menu height in unscaled units, kept between 0 and 300 by Update; OnGUI multiplies
	/// it by scale.
	/// </summary>
	private int buttonMenuHeight;
	private bool buttonMenuOpening;
	
	protected void Start()
	{
		foreach(CameraAdvancedMover cam in camFloors)
		{
			cam.gameObject.SetActive(true);
		}
	}
	
	protected void Update()
	{
		if(buttonMenuHeight < 300 && buttonMenuOpening)
		{
			// Grows about 2000 units per real second. For example, deltaTime 0.016 at timeScale 1
			// adds 32 per frame, so the menu opens in about 10 frames. At timeScale 0 the step is
			// 2000, which jumps straight to the clamp.
			buttonMenuHeight += (int)(2000f * ((Time.timeScale == 0f) ? 1f : Time.deltaTime / Time.timeScale));
			if(buttonMenuHeight > 300)
				buttonMenuHeight = 300;
		}
		else if(buttonMenuHeight > 0 && !buttonMenuOpening)
		{
			buttonMenuHeight -= (int)(2000f * ((Time.timeScale == 0f) ? 1f : Time.deltaTime / Time.timeScale));
			if(buttonMenuHeight < 0)
				buttonMenuHeight = 0;
		}
	}
	
	protected void OnGUI()
	{
		GUI.depth = 1;
		List<Rect> deadZones = new List<Rect>();
		
		GUI.skin = guiSkin;
		
		AutoScaleResolution();
		
		deadZones.Add(new Rect(10 * scale, 10 * scale, 60 * scale, 40 * scale));
		
		GUILayout.BeginArea(new Rect(10 * scale, 10 * scale, 60 * scale, 40 * scale));
		// Icon 0 shows while the menu is even partly open, and icon 1 only when it is fully
		// closed.
		if(GUILayout.Button(GetIcon(buttonMenuHeight > 0 ? 0 : 1), GUILayout.Width(60 * scale), GUILayout.Height(40 * scale)))
		{
			buttonMenuOpening = !buttonMenuOpening;
		}
			GUILayout.EndArea();
		
		// This rectangle follows the animated height, so the dead zone grows and shrinks with the
		// visible menu.
		deadZones.Add(new Rect(10 * scale, 55 * scale, 60 * scale, buttonMenuHeight * scale));
		
		GUILayout.BeginArea(new Rect(10 * scale, 55 * scale, 60 * scale, buttonMenuHeight * scale));
		GUILayout.BeginVertical();
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("3", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print ("floor3");
				button3.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("2", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print ("floor2");
				button2.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("1", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print ("floor1");
				button1.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("Open", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print ("door open");
				buttonOpen.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("Close", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print ("door close");
				buttonClose.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("In", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print("go in");
				StopCameraMoves();
				// Becomes true if any floor mover currently holds the camera.
				bool singleCamOutside = false;
				foreach(CameraAdvancedMover cam in camFloors)
				{
					if(cam.containsCamera)
					{
						singleCamOutside = true;
						break;
					}
				}
				// If no mover holds the camera, it is teleported to mover 3 and the orbit target
				// is placed level with it.
				if(!singleCamOutside)
				{
					Camera.main.transform.position = camFloors[3].transform.position;
					orbit.GetCameraTarget().position = new Vector3(0,
						camFloors[3].transform.position.y, 5);
				}
				else
				{
					// Only for preset movements
					int landedFloor = elevator.GetLandedFloor();
					// A move is queued only when the elevator reports a landed floor (not -1) and
					// that floor's mover holds the camera.
					if(landedFloor != -1 && camFloors[landedFloor].containsCamera)
						camFloors[landedFloor].nextMove = camFloors[3];
				}
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("Out", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print("go out");
				StopCameraMoves();
				int landedFloor = elevator.GetLandedFloor();
				// This needs a landed floor, and the camera must be held by mover 3.
				if(landedFloor != -1 && camFloors[3].containsCamera)
					camFloors[3].nextMove = camFloors[landedFloor];
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("Up", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print("up");
				// The opposite direction switch is turned off first, so Up and Down are not both
				// on.
				buttonDown.isOn = false;
				buttonUp.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("Down", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print("down");
				buttonUp.isOn = false;
				buttonDown.OnTouch();
			}
		
			GUILayout.Space(2 * scale);
		
			if(GUILayout.Button("Alarm", GUILayout.Width(60 * scale), GUILayout.Height(20 * scale)))
			{
				print("alarm");
				buttonAlarm.OnTouch();
			}
		
			GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		// Rectangles are rebuilt on each OnGUI call, so the orbit always gets the current menu
		// size.
		orbit.SetDeadZones(deadZones.ToArray());
		
		if(Input.GetKeyUp(KeyCode.Escape))
			Application.Quit();
	}
	
	private void StopCameraMoves()
	{
		// This clears any queued chain, so a new In or Out press starts with no pending moves.
		foreach(CameraAdvancedMover cam in camFloors)
		{
			cam.nextMove = null;
		}
	}
}
