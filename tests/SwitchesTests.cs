/*
 * Checks the switches and the parts they drive: toggling buttons, linked buttons, a slide switch
 * fed by a Disassemble part, lights, particles, a motor and a brake. Each test wires listeners
 * through GameObject arrays and runs a first frame so the components start. It then sends OnTouch,
 * OnLinkedTouch or OnLinkedDisassemble and checks state, transforms, sounds and the messages a
 * Listener recorded.
 */
using UnityEngine;
using Xunit;

public class SwitchesTests : Scene {
	/// <summary>
	/// On moves the button 0.1 down and off moves it 0.1 back up, so a toggle pair returns it to
	/// the origin.
	/// </summary>
	static ButtonSwitch Button(string name) {
		ButtonSwitch button = Add<ButtonSwitch>(Make(name));
		button.onTranslate = new Vector3(0f, -0.1f, 0f);
		button.offTranslate = new Vector3(0f, 0.1f, 0f);
		button.onSoundClip = Clip("on", 0.1f);
		button.offSoundClip = Clip("off", 0.1f);
		return button;
	}

	[Fact]
	public void C1_ButtonSwitchTogglesAndSwitchesBackAfterItsTimer() {
		ButtonSwitch button = Button("button");
		button.offTimer = 0.5f;
		Listener listener = Listening(out button.touchListeners);
		Frames();

		// SendMessage reaches OnTouch the way a touch would, without a direct call.
		button.SendMessage("OnTouch");
		Assert.True(button.isOn);
		Near(new Vector3(0f, -0.1f, 0f), button.transform.position);
		// The sound plays from an object named Button sound, found by name.
		AudioSource sound = GameObject.Find("Button sound").audio;
		Assert.Same(button.onSoundClip, sound.clip);
		Assert.True(sound.isPlaying);

		// 30 frames make 0.6 s, past the 0.5 s offTimer, so the button has switched itself off.
		Frames(30);
		Assert.False(button.isOn);
		Near(Vector3.zero, button.transform.position);
		Assert.Same(button.offSoundClip, GameObject.Find("Button sound").audio.clip);
		Assert.Equal(new[] { true, false }, listener.Of<bool>("OnLinkedTouch"));
	}

	[Fact]
	public void C1_SingleStateSingleShotAndALinkOffLockTheButton() {
		ButtonSwitch keep = Button("keep"), once = Button("once"), linked = Button("linked");
		// With singleState, touching an on button keeps it on and still reports true, so two
		// touches give two trues.
		keep.singleState = true;
		keep.isOn = true;
		Listener listener = Listening(out keep.touchListeners);
		// With singleShot the second touch is ignored, and once stays on.
		once.singleShot = true;
		Frames();

		keep.OnTouch();
		keep.OnTouch();
		once.OnTouch();
		once.OnTouch();
		// A linked part in progress locks the button, so the later touch leaves it off.
		linked.SendMessage("OnLinkedDisassemble", DisassembleState.InProgress);
		linked.OnTouch();

		Assert.True(keep.isOn);
		Assert.Equal(new[] { true, true }, listener.Of<bool>("OnLinkedTouch"));
		Assert.True(once.isOn);
		Assert.False(linked.isOn);
	}

	[Fact]
	public void C2_ButtonSwitchLinkedFollowsItsLink() {
		ButtonSwitch master = Button("master");
		ButtonSwitchLinked slave = Add<ButtonSwitchLinked>(Make("slave"));
		// On rotates 90 degrees about y and off rotates -90, back to 0.
		slave.onRotate = new Vector3(0f, 90f, 0f);
		slave.offRotate = new Vector3(0f, -90f, 0f);
		slave.onSoundClip = Clip("on");
		slave.offSoundClip = Clip("off");
		master.touchListeners = new GameObject[] { slave.gameObject };
		Listener listener = Listening(out slave.touchListeners);
		Frames();

		master.OnTouch();
		Assert.True(slave.isOn);
		Assert.Equal(90f, slave.transform.eulerAngles.y, 3);
		// A repeated on does not rotate the slave again.
		slave.OnLinkedTouch(true);
		Assert.Equal(90f, slave.transform.eulerAngles.y, 3);
		master.OnTouch();
		Assert.False(slave.isOn);
		Assert.Equal(0f, slave.transform.eulerAngles.y, 3);
		Assert.Equal(new[] { true, false }, listener.Of<bool>("OnLinkedTouch"));

		// The master turns on and then off, yet a singleShot slave stays on: only the first change
		// is taken.
		slave.singleShot = true;
		master.OnTouch();
		master.OnTouch();
		Assert.True(slave.isOn);
	}

	[Fact]
	public void C3_ButtonSlideSwitchTurnsOnPastItsDistance() {
		GameObject body = Case();
		Disassemble slider = Part("slider", body, Vector3.up, 1f);
		slider.constrainMandatory = true;
		ButtonSlideSwitch slide = Add<ButtonSlideSwitch>(Make("switch"));
		// On past 0.5, off below 0.2. Sliding to 0.3 then 0.6 turns it on, back to 0.3 it stays
		// on, and 0.1 then 0.7 turns it off and on again, giving true, false, true.
		slide.onDistance = 0.5f;
		slide.offDistance = 0.2f;
		slider.listeners = new GameObject[] { slide.gameObject };
		Listener listener = Listening(out slide.touchListeners);
		Frames();

		Slide(slider, 0.3f, 0.6f);
		Assert.True(slide.isOn);
		Slide(slider, 0.3f);
		Assert.True(slide.isOn);
		Slide(slider, 0.1f, 0.7f);
		Assert.True(slide.isOn);
		Assert.Equal(new[] { true, false, true }, listener.Of<bool>("OnLinkedTouch"));
		Assert.Equal(0.7f, listener.Of<float>("OnLinkedMovement")[listener.Of<float>("OnLinkedMovement").Count - 1], 4);

		// A single OnDisassemble call turns the switch off and clears canOn. After that, sliding
		// to 0.8 no longer turns it on.
		slider.OnDisassemble();
		Assert.False(slide.isOn);
		Assert.False(slide.canOn);
		Slide(slider, 0.8f);
		Assert.False(slide.isOn);
	}

	[Fact]
	public void C4_LightsColoursAndTexturesFollowTheSwitch() {
		ButtonSwitch button = Button("button");
		LED led = Add<LED>(Make("led"));
		Light lamp = Add<Light>(Make("lamp", led.gameObject));
		lamp.enabled = false;
		LEDColor glow = Add<LEDColor>(Make("glow"));
		// LEDColor paints the child bulb's material, using onMain as the color and onEmissive as
		// _Emission.
		glow.onMain = Color.red;
		glow.onEmissive = Color.white;
		Material glowMaterial = Paint(Make("bulb", glow.gameObject), Color.white);
		LEDTexture screen = Add<LEDTexture>(Make("screen"));
		screen.onTexture = new Texture2D(4, 4);
		screen.offTexture = new Texture2D(4, 4);
		screen.onTextureOffset = new Vector2(0.5f, 0f);
		Material screenMaterial = Paint(screen.gameObject, Color.white);
		button.touchListeners = new GameObject[] { led.gameObject, glow.gameObject, screen.gameObject };
		Frames();

		button.OnTouch();
		Assert.True(lamp.enabled);
		Assert.Equal(Color.red, glowMaterial.color);
		Assert.Equal(Color.white, glowMaterial.GetColor("_Emission"));
		Assert.Same(screen.onTexture, screenMaterial.mainTexture);
		Assert.Equal(0.5f, screenMaterial.mainTextureOffset.x);

		// In-progress disassembly puts all three back to off and keeps later touches from turning
		// them on.
		foreach (Component c in new Component[] { led, glow, screen }) {
			c.SendMessage("OnLinkedDisassemble", DisassembleState.InProgress);
		}
		Assert.False(lamp.enabled);
		Assert.Equal(Color.white, glowMaterial.color);
		Assert.Same(screen.offTexture, screenMaterial.mainTexture);
		button.OnTouch();
		Assert.False(lamp.enabled);
		Assert.False(glow.on);
	}

	[Fact]
	public void C4_NegatedLedLightsUpOnDisassembly() {
		LED led = Add<LED>(Make("led"));
		// negateLogic lights the lamp when the part is disassembled, and a later touch does not
		// put it out.
		led.negateLogic = true;
		Light lamp = Add<Light>(led.gameObject);
		lamp.enabled = false;
		Frames();
		led.OnLinkedDisassemble(DisassembleState.Disassembled);
		Assert.True(lamp.enabled);
		led.OnLinkedTouch();
		Assert.True(lamp.enabled);
	}

	[Fact]
	public void C5_ParticleLinkedEmitsAfterItsDelays() {
		ParticleLinked steam = Add<ParticleLinked>(Make("steam"));
		// With a 0.1 s on delay the puff is still off after four frames and on after six. With a
		// 0.2 s off delay it is still on after nine frames and off after eleven.
		steam.emitterOnDelay = 0.1f;
		steam.emitterOffDelay = 0.2f;
		ParticleEmitter puff = Emitter("puff", steam.gameObject);
		Frames();

		steam.OnLinkedTouch(true);
		Frames(4);
		Assert.False(puff.emit);
		Frames(2);
		Assert.True(puff.emit);
		steam.OnLinkedTouch(false);
		Frames(9);
		Assert.True(puff.emit);
		Frames(2);
		Assert.False(puff.emit);

		steam.OnLinkedTouch(true);
		// Disassembly drops the pending on and blocks later touches.
		steam.OnLinkedDisassemble(DisassembleState.Disassembled);
		Frames(20);
		Assert.False(puff.emit);
		steam.OnLinkedTouch(true);
		Frames(20);
		Assert.False(puff.emit);
	}

	[Fact]
	public void C6_MotorSpinsAndDrivesItsShaft() {
		Motor motor = Add<Motor>(Make("motor"));
		// 90 degrees a second for 25 frames of 0.02 s is 45 degrees, and the shaft then sits at
		// radius × sin 45 along x.
		motor.speed = 90f;
		motor.damping = 0.5f;
		motor.linkedRotationDirection = Vector3.forward;
		motor.motorOnSoundClip = Clip("start", 0.1f);
		motor.motorSoundClip = Clip("run");
		motor.motorOffSoundClip = Clip("stop", 0.1f);
		MotorLinearShaft shaft = Add<MotorLinearShaft>(Make("shaft"));
		shaft.radius = 0.5f;
		shaft.linkedTranslationDirection = Vector3.right;
		motor.motorListeners = new GameObject[] { shaft.gameObject };
		Frames();
		AudioSource run = GameObject.Find("Motor sound").audio;

		motor.SendMessage("OnLinkedTouch", true);
		// The start clip plays first, and the running loop has begun by 25 frames, after that 0.1
		// s clip.
		Assert.True(GameObject.Find("Motor On sound").audio.isPlaying);
		Assert.False(run.isPlaying);
		Frames(25);
		Assert.True(run.isPlaying);
		Assert.Equal(45f, motor.transform.localEulerAngles.z, 2);
		Assert.Equal(0.5f * Mathf.Sin(45f * Mathf.Deg2Rad), shaft.transform.localPosition.x, 3);

		motor.OnLinkedTouch();
		Frames();
		Assert.False(run.isPlaying);
		Assert.True(GameObject.Find("Motor Off sound").audio.isPlaying);
		// With damping the motor coasts to about 136 degrees and then stays put.
		Frames(100);
		float stopped = motor.transform.localEulerAngles.z;
		Assert.InRange(stopped, 135f, 137f);
		Frames(10);
		Assert.Equal(stopped, motor.transform.localEulerAngles.z);

		// While a part is in progress, touches no longer start the motor.
		motor.OnLinkedDisassemble(DisassembleState.InProgress);
		motor.OnLinkedTouch();
		Assert.False(motor.on);
	}

	[Fact]
	public void C7_BrakeSetsTheWheelsDragByItsAngle() {
		GameObject body = Case();
		Disassemble lever = Knob("lever", body, 90f);
		Brake brake = Add<Brake>(Make("brake"));
		lever.listeners = new GameObject[] { brake.gameObject };
		GameObject wheel = Make("wheel");
		Rigidbody wheelBody = Add<Rigidbody>(wheel);
		brake.wheel = Add<Momentum>(wheel);
		Frames();

		// Halfway through its 90 degrees, the lever sets a drag of 550 on Momentum, and the
		// wheel's angularDrag shows it one frame later.
		Turn(lever, 45f);
		Assert.Equal(550f, brake.wheel.drag, 2);
		Frames();
		Assert.Equal(550f, wheelBody.angularDrag, 2);
	}
}
