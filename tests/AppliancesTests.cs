/*
 * Each xUnit fact builds a small appliance rig on the Scene base and drives it through knob turns,
 * slides, clicks, touches and sent messages. It then checks the rig's state after a counted number
 * of frames. Timings are given as frame counts: the blade angle assert multiplies by 0.02 seconds
 * per frame, so 50 frames stand for one second of component time. Listener objects read back the
 * values sent to them under one message name through Of<T>. RenderSettings and the other engine
 * settings are static, so D11 first sets the fog color it later expects to get back.
 */
using UnityEngine;
using Xunit;

public class AppliancesTests : Scene {
	// A knob already in progress, turned without coming off.
	static Disassemble Dial(string name, GameObject parent, float angle, params GameObject[] listeners) {
		Disassemble knob = Knob(name, parent, angle);
		knob.disassembleState = DisassembleState.InProgress;
		knob.disassembleOnExceedConstraint = false;
		knob.listeners = listeners;
		return knob;
	}

	[Fact]
	public void D1_ToasterTimesTheToastAndPopsTheLever() {
		GameObject body = Case("toaster");
		Toaster toaster = Add<Toaster>(body);
		// The lever's resting local position is (0, 1, 0), as the pop-up asserts show; it must
		// stay on its constraint and reports its moves to both the slide switch and the toaster
		// body.
		Disassemble lever = Part("lever", body, Vector3.down, 1f, Vector3.up);
		lever.constrainMandatory = true;
		ButtonSlideSwitch slide = Add<ButtonSlideSwitch>(Make("slide"));
		slide.onDistance = 0.8f;
		slide.offDistance = 0.2f;
		lever.listeners = new GameObject[] { slide.gameObject, body };
		Disassemble knob = Dial("knob", body, 300f, body);
		LinkedScale spring = Add<LinkedScale>(Part("spring", null, Vector3.up, 1f).gameObject);
		spring.linkedScaleDirection = Vector3.up;
		toaster.slideSwitch = lever;
		toaster.slideSpring = spring.GetComponent<Disassemble>();
		toaster.slideRod = Part("rod", body, Vector3.up, 1f);
		toaster.buttonLogic = slide.gameObject;
		toaster.offTimer = 1f;
		toaster.transitionTime = 0.2f;
		GameObject slot = Make("slot");
		Add<BoxCollider>(slot);
		ToasterBread bread = Add<ToasterBread>(Make("bread"));
		Material crust = Paint(bread.gameObject, Color.white);
		Add<BoxCollider>(bread.gameObject);
		bread.toasterCollider = slot;
		bread.blendMultiplier = 1f;
		bread.blackDivisor = 1f;
		bread.onTint = Color.black;
		bread.breadSmoke = Add<ParticleLinked>(Make("smoke"));
		ToasterElement element = Add<ToasterElement>(Make("element"));
		Material glow = Paint(element.gameObject, Color.white);
		glow.SetColor("_Emission", Color.black);
		Light heat = Add<Light>(Make("heat", element.gameObject));
		element.onTint = Color.red;
		element.transitionTime = 0.5f;
		element.lightIntensity = 2f;
		slide.touchListeners = new GameObject[] { body, bread.gameObject, element.gameObject };
		// This second toaster links to the first, so a touch that reaches it can also pop the
		// first toaster's lever.
		Toaster second = Add<Toaster>(Make("second toaster"));
		second.toaster = toaster;
		Frames();

		// Timeline at 0.02 s a frame: the lever is still held at local y 0.1 after 98 frames (1.96
		// s), the spring is stretched past 1.1 at frame 103 as the lever pops, and by frame 113
		// the lever is back at (0, 1, 0) with the spring at rest.
		Turn(knob, 150f);
		Slide(lever, 0.5f, 0.9f);
		Frames(50);
		Near(new Vector3(0f, 0.1f, 0f), lever.transform.localPosition);
		Assert.Equal(1f, crust.GetFloat("_Blend"), 1);
		Assert.InRange(glow.GetColor("_Emission").r, 0.9f, 1f);
		Assert.InRange(heat.intensity, 1.8f, 2f);
		Frames(48);
		Near(new Vector3(0f, 0.1f, 0f), lever.transform.localPosition);
		Frames(5);
		Assert.True(spring.transform.localScale.y > 1.1f);
		Frames(10);
		Near(Vector3.up, lever.transform.localPosition);
		Assert.Equal(Vector3.one, spring.transform.localScale);
		// Toasting leaves the crust darker than white; the 30 frames below check that browning,
		// smoke and heat all stop once the lever is up.
		Assert.True(crust.color.r < 1f);
		Assert.False(slide.isOn);
		Color browned = crust.color;
		Frames(30);
		Assert.Equal(browned, crust.color);
		Assert.False(bread.breadSmoke.on);
		Assert.True(heat.intensity < 0.5f);

		// Two early pops follow, each given 15 frames: a touch passed in through the linked second
		// toaster, and the toaster's own OnLinkedDisassemble with InProgress.
		Slide(lever, 0.1f, 0.9f);
		second.OnLinkedTouch(true);
		Frames(15);
		Near(Vector3.up, lever.transform.localPosition);
		Slide(lever, 0.1f, 0.9f);
		toaster.OnLinkedDisassemble(DisassembleState.InProgress);
		Frames(15);
		Near(Vector3.up, lever.transform.localPosition);
	}

	[Fact]
	public void D2_BlenderSpinsPastThirtyDegreesAndBlendsTheApple() {
		GameObject body = Case();
		Blender jar = Add<Blender>(Make("jar blade"));
		Blender blade = Add<Blender>(Make("blade"));
		// Both blades turn about y, and the knob reports to both blade objects, but only the main
		// blade holds the knob, the sounds and the jar link.
		jar.linkedRotationDirection = blade.linkedRotationDirection = Vector3.up;
		blade.onSoundClip = Clip("click", 0.1f);
		blade.motorSoundClip = Clip("motor");
		blade.jarBlade = jar;
		blade.knob = Dial("knob", body, 90f, blade.gameObject, jar.gameObject);
		GameObject jarInside = Make("jar inside");
		Add<BoxCollider>(jarInside);
		Apple apple = Add<Apple>(Make("apple"));
		Paint(apple.gameObject, Color.red);
		Add<BoxCollider>(apple.gameObject);
		ParticleEmitter juice = Emitter("juice", apple.gameObject);
		apple.blenderBlade = jar;
		apple.targetCollider = jarInside;
		Frames();
		// Found by name after the first frame, because the test never creates this object.
		AudioSource motor = GameObject.Find("Blender sound").audio;

		// 20 degrees leaves the blade off and 40 turns it on, on either side of the 30-degree
		// threshold in the test name; at 40 the speed is 275, the click plays at once and the
		// motor loop has not started yet.
		Turn(blade.knob, 20f);
		Assert.False(blade.on);
		Turn(blade.knob, 40f);
		Assert.True(blade.on);
		Assert.Equal(275f, blade.speed);
		Assert.True(GameObject.Find("Blender Knob sound").audio.isPlaying);
		Assert.False(motor.isPlaying);
		Frames(13);
		Assert.True(motor.isPlaying);
		// For the knob at 40 degrees the pitch is 40/480 + 0.4375 ≈ 0.5208; 13 frames at 275
		// degrees a second and 0.02 s a frame give 13 × 275 × 0.02 = 71.5 degrees of blade turn.
		Assert.Equal(40f / 480f + 0.4375f, motor.pitch, 4);
		Assert.Equal(13 * 275f * 0.02f % 360f, blade.transform.eulerAngles.y, 1);
		Assert.True(juice.emit);
		// The apple is hidden after 40 more frames and destroyed within 200 more;
		// Assert.False(apple) relies on the engine's bool conversion, which is false for a
		// destroyed object.
		Frames(40);
		Assert.False(apple.renderer.enabled);
		Frames(200);
		Assert.False(apple);

		// Back at 10 degrees the blade is off and the motor stops within 13 frames; after 300
		// frames the angle no longer changes over one more frame, so the blade has spun down to
		// rest.
		Turn(blade.knob, 10f);
		Assert.False(blade.on);
		Frames(13);
		Assert.False(motor.isPlaying);
		Frames(300);
		float stopped = blade.transform.eulerAngles.y;
		Frames();
		Assert.Equal(stopped, blade.transform.eulerAngles.y);

		// Once the blade is disassembled, a 60-degree rotation message must not turn it on, the
		// jar can no longer start, and the knob is switched to a mandatory constraint along -z.
		blade.OnLinkedDisassemble(DisassembleState.Disassembled);
		blade.SendMessage("OnLinkedRotation", 60f);
		Assert.False(blade.on);
		Assert.False(jar.canOn);
		Assert.Equal(new Vector3(0f, 0f, -1f), blade.knob.constrainDirection);
		Assert.True(blade.knob.constrainMandatory);
	}

	static EspressoShot Shot(string name, Vector3 position, Disassemble[] filters) {
		// Each espresso button starts with placeholder textures, no prerequisites, no other
		// buttons and a 2 s extraction time, so each fact only changes what it tests.
		EspressoShot shot = Add<EspressoShot>(Pressable(name, position));
		shot.portafilterTargets = filters;
		shot.prereqEspressos = new Disassemble[0];
		shot.offButtons = new Texture2D(1, 1);
		shot.onButtons = new Texture2D(1, 1);
		shot.onSoundClip = Clip("on", 0.1f);
		shot.pumpSoundClip = Clip("pump");
		shot.offSoundClip = Clip("off", 0.1f);
		shot.extractionTime = 2f;
		shot.otherButtons = new GameObject[0];
		return shot;
	}

	static Disassemble[] Filters(params string[] emitterNames) {
		// Makes two portafilters at y -3 and -4, each with one child emitter per name in the given
		// order; facts index the emitters in that order, so Filters("Steam", "Water") puts steam
		// at 0 and water at 1.
		Disassemble[] filters = new Disassemble[2];
		for (int i = 0; i < 2; i++) {
			filters[i] = Part("filter" + i, null, Vector3.up, 1f, new Vector3(0f, -3f - i, 0f));
			foreach (string emitterName in emitterNames) {
				Emitter(emitterName, filters[i].gameObject);
			}
		}
		return filters;
	}

	[Fact]
	public void D3_EspressoShotRunsAShotIntoTheCup() {
		MainCamera(new Vector3(0f, 0f, -5f));
		Disassemble[] filters = Filters("Coffee");
		EspressoShot single = Shot("single", Vector3.zero, filters), twice = Shot("double", new Vector3(2f, 0f, 0f), filters);
		single.otherButtons = new GameObject[] { twice.gameObject };
		// pour is the second filter's coffee emitter; with both filters on, the shot runs through
		// it, and the final TakeOff shows that the first filter takes over once it is gone.
		ParticleEmitter pour = filters[1].GetComponentsInChildren<ParticleEmitter>()[0];
		GameObject spout = Make("spout", null, new Vector3(0f, -6f, 0f));
		Add<BoxCollider>(spout);
		CoffeeCup cup = Add<CoffeeCup>(Make("cup", null, new Vector3(0f, -6f, 0f)));
		Add<BoxCollider>(cup.gameObject);
		cup.singleShotButton = single;
		cup.doubleShotButton = twice;
		cup.targetCollider = spout;
		cup.cupUpAxis = Vector3.up;
		cup.coffee = Make("coffee", cup.gameObject, cup.transform.position);
		Paint(cup.coffee, Color.black).color = Color.black;
		cup.coffee.renderer.enabled = false;
		cup.coffeeSplash = Emitter("splash", null);
		Frames();

		// Clicking the single button starts the pour and shows the double button's off texture
		// while the shot runs.
		Click(single.transform.position);
		Assert.True(single.isOn);
		Assert.True(pour.emit);
		Assert.Same(twice.offButtons, twice.renderer.material.mainTexture);
		Assert.True(GameObject.Find("Button On sound").audio.isPlaying);
		Frames(12);
		AudioSource pump = GameObject.Find("Pump sound").audio;
		Assert.True(pump.isPlaying);
		Assert.Same(single.offButtons, single.renderer.material.mainTexture);
		// Timeline at 0.02 s a frame: the pump plays by frame 12, the coffee shows and has risen
		// by frame 39, and by frame 119 (2.38 s, past the 2 s extraction) the shot is over and the
		// double button shows its on texture again.
		Frames(27);
		Assert.Same(single.onButtons, single.renderer.material.mainTexture);
		Assert.True(cup.coffee.renderer.enabled);
		Assert.True(cup.coffee.transform.localPosition.z > 0.01f);

		Frames(80);
		Assert.False(single.isOn);
		Assert.False(pour.emit);
		Assert.False(pump.isPlaying);
		Assert.Same(twice.onButtons, twice.renderer.material.mainTexture);

		// Upside down the cup empties: the coffee is hidden and reset to the cup's origin, and the
		// splash comes from a copy that is found as splash(Clone).
		cup.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
		Frames();
		Assert.False(cup.coffee.renderer.enabled);
		Assert.Equal(Vector3.zero, cup.coffee.transform.localPosition);
		Assert.True(GameObject.Find("splash(Clone)").GetComponent<ParticleEmitter>().emit);

		TakeOff(filters[1]);
		Click(single.transform.position);
		Assert.True(filters[0].GetComponentsInChildren<ParticleEmitter>()[0].emit);
	}

	[Fact]
	public void D3_SteamAndWaterFollowTheirKnobs() {
		MainCamera(new Vector3(0f, 0f, -5f));
		Disassemble[] filters = Filters("Steam", "Water");
		SteamShot steam = Add<SteamShot>(Pressable("steam", Vector3.zero));
		WaterShot water = Add<WaterShot>(Pressable("water", new Vector3(2f, 0f, 0f)));
		steam.portafilterTargets = water.portafilterTargets = filters;
		steam.pumpSoundClip = water.pumpSoundClip = Clip("pump");
		steam.otherButtons = new GameObject[0];
		water.extractionTime = 1f;
		Disassemble steamKnob = Dial("steam knob", null, 90f, steam.gameObject);
		Disassemble waterKnob = Dial("water knob", null, 90f, water.gameObject);
		ParticleEmitter[] jets = filters[1].GetComponentsInChildren<ParticleEmitter>();
		EspressoShot single = Shot("single", new Vector3(4f, 0f, 0f), filters);
		water.otherButtons = new GameObject[] { single.gameObject };
		Frames();

		// Neither jet starts on its button click alone; each starts when its knob is next turned
		// (10 degrees for steam, 30 for water) and stops when the knob comes back to a small angle
		// (2 and 3).
		Turn(waterKnob, 20f);
		Click(steam.transform.position);
		Assert.False(jets[0].emit);
		Turn(steamKnob, 10f);
		Assert.True(jets[0].emit);
		Assert.True(GameObject.Find("Pump sound").audio.isPlaying);
		Turn(steamKnob, 2f);
		Assert.False(jets[0].emit);

		Click(water.transform.position);
		Assert.False(jets[1].emit);
		Turn(waterKnob, 30f);
		Assert.True(jets[1].emit);
		Turn(waterKnob, 3f);
		Assert.False(jets[1].emit);
		// The espresso button listed in the water's otherButtons shows off while the water runs,
		// then on again after 60 frames, past the 1 s (50-frame) extraction.
		Assert.Same(single.offButtons, single.renderer.material.mainTexture);
		Frames(60);
		Assert.Same(single.onButtons, single.renderer.material.mainTexture);
	}

	[Fact]
	public void D3_PowerOffAndARemovedPrerequisiteLockTheButtons() {
		Disassemble[] filters = Filters("Coffee");
		EspressoShot single = Shot("single", Vector3.zero, filters);
		single.prereqEspressos = new Disassemble[] { Part("tank", null, Vector3.up, 1f) };
		EspressoPower power = Add<EspressoPower>(Pressable("power", Vector3.one));
		power.offButtons = new Texture2D(1, 1);
		Frames();

		// InProgress clears the power button's texture, and Disassembled brings back the off
		// texture.
		power.OnLinkedDisassemble(DisassembleState.InProgress);
		Assert.Null(power.renderer.material.mainTexture);
		power.OnLinkedDisassemble(DisassembleState.Disassembled);
		Assert.Same(power.offButtons, power.renderer.material.mainTexture);

		// With the tank attached, a touch turns the button on; once the tank is taken off, the
		// same steps leave it off and showing its off texture.
		single.OnLinkedDisassemble(DisassembleState.Disassembled);
		single.OnTouch();
		Assert.True(single.isOn);
		single.OnTouch();
		TakeOff(single.prereqEspressos[0]);
		single.OnLinkedDisassemble(DisassembleState.Disassembled);
		single.OnTouch();
		Assert.False(single.isOn);
		Assert.Same(single.offButtons, single.renderer.material.mainTexture);
	}

	[Fact]
	public void D4_RicePotCooksAndPopsTheSwitch() {
		MainCamera(new Vector3(0f, 0f, -5f));
		ButtonSwitch riceSwitch = Add<ButtonSwitch>(Pressable("switch", Vector3.zero));
		Disassemble pot = Part("pot", Case(), Vector3.up, 1f, new Vector3(0f, -3f, 0f));
		RicePot rice = Add<RicePot>(pot.gameObject);
		rice.riceSwitch = riceSwitch;
		rice.riceCookTime = 1f;
		rice.rawRice = Part("raw", null, Vector3.up, 1f, new Vector3(0f, -6f, 0f)).gameObject;
		rice.cookedRice = Make("cooked");
		rice.cookedRice.SetActive(false);
		rice.riceWater = Make("water");
		rice.riceSteam = Add<ParticleLinked>(Make("steam"));
		riceSwitch.touchListeners = new GameObject[] { pot.gameObject };
		Frames();

		// Cook time 1 s is 50 frames. By frame 52 the switch has popped and the steam has stopped.
		// The raw rice and the water are destroyed, so they count as false as engine objects. The
		// cooked rice is shown with a TouchAnim added.
		Click(riceSwitch.transform.position);
		Assert.True(riceSwitch.isOn);
		Assert.True(rice.riceSteam.on);
		Frames(52);
		Assert.False(riceSwitch.isOn);
		Assert.False(rice.riceSteam.on);
		Assert.False(rice.rawRice);
		Assert.False(rice.riceWater);
		Assert.True(rice.cookedRice.activeSelf);
		Assert.NotNull(rice.cookedRice.GetComponent<TouchAnim>());

		// A second click starts another cook on the same pot, which also ends with the switch off
		// within 105 frames.
		Click(riceSwitch.transform.position);
		Assert.True(riceSwitch.isOn);
		Frames(105);
		Assert.False(riceSwitch.isOn);
	}

	[Fact]
	public void D4_RiceCoverOpensOnTheSwitchAndClosingTurnsItBack() {
		MainCamera(new Vector3(0f, 0f, -5f));
		ButtonSwitch riceSwitch = Add<ButtonSwitch>(Pressable("switch", Vector3.zero));
		// The lid starts unable to come off; only the switch click gives it a 90-degree rotation
		// about x and lets it move.
		Disassemble lid = Part("lid", Case(), Vector3.zero, 0f, new Vector3(0f, -3f, 0f));
		lid.canDisassemble = false;
		lid.disassembleOnExceedConstraint = false;
		RiceCover cover = Add<RiceCover>(lid.gameObject);
		cover.buttonSwitch = riceSwitch;
		cover.closeThreshold = 10f;
		cover.onSoundClip = Clip("open");
		cover.offSoundClip = Clip("close");
		Disassemble pot = Part("pot", Case(), Vector3.up, 1f, new Vector3(0f, -6f, 0f));
		Add<RicePot>(pot.gameObject);
		lid.listeners = new GameObject[] { lid.gameObject, pot.gameObject };
		riceSwitch.touchListeners = new GameObject[] { lid.gameObject };
		Frames();

		Click(riceSwitch.transform.position);
		Assert.False(cover.isClosed);
		Assert.True(lid.canDisassemble);
		Assert.Equal(Vector3.right, lid.rotationDirection);
		Assert.Equal(90f, lid.rotationAngle);
		Assert.True(GameObject.Find("Button sound").audio.isPlaying);

		// Dragging one unit up from the grab point sets the pot's constraint to 0.5 and keeps the
		// pot from coming off. Dragging back to the start counts as closed within the 10
		// closeThreshold. That turns the switch off and locks the lid again.
		Grab(lid, new Vector3(0f, -3f, -1f));
		lid.DoDrag(new Vector3(0f, -2f, -1f));
		Assert.Equal(0.5f, pot.constrainDistance, 3);
		Assert.False(pot.disassembleOnExceedConstraint);
		lid.DoDrag(new Vector3(0f, -3f, -1f));
		Assert.True(cover.isClosed);
		Assert.False(riceSwitch.isOn);
		Assert.False(lid.canDisassemble);
	}

	static Sink MakeSink(out Tap tap) {
		// Facts read pipeTargets[0] as the tap spout and pipeTargets[1] as the drain pipe, so the
		// order of the two targets matters.
		Sink sink = Add<Sink>(Make("sink"));
		sink.cupUpAxis = Vector3.up;
		sink.liquid = Make("water");
		sink.liquid.SetActive(false);
		Add<WaterBase>(sink.liquid).sharedMaterial = new Material();
		sink.liquidSplash = Emitter("splash", null);
		sink.waterRipple = Make("ripple");
		sink.waterDrain = Make("drain");
		tap = Add<Tap>(Make("tap"));
		tap.sink = sink;
		tap.tapSoundClip = Clip("tap");
		tap.drainSoundClip = Clip("drain");
		tap.prereqHose = new Disassemble[] { Part("hose", null, Vector3.up, 1f) };
		tap.pipeTargets = new Disassemble[] { Part("spout", null, Vector3.up, 1f), Part("pipe", null, Vector3.up, 1f) };
		foreach (Disassemble pipe in tap.pipeTargets) {
			Emitter("flow", pipe.gameObject);
		}
		sink.sinkListeners = new GameObject[] { tap.gameObject };
		return sink;
	}

	[Fact]
	public void D5_TapFillsTheSinkAndTheStopperDrainsIt() {
		Tap tap;
		Sink sink = MakeSink(out tap);
		Disassemble handle = Dial("handle", null, 90f, tap.gameObject);
		Disassemble stopper = Part("stopper", Case(), Vector3.up, 1f);
		stopper.constrainMandatory = true;
		stopper.listeners = new GameObject[] { tap.gameObject, sink.gameObject };
		ParticleEmitter spout = tap.pipeTargets[0].GetComponentsInChildren<ParticleEmitter>()[0];
		ParticleEmitter pipe = tap.pipeTargets[1].GetComponentsInChildren<ParticleEmitter>()[0];
		Frames();

		// 3 degrees is too little to open the tap; at 20 the spout flows, the tap sound plays and
		// the sink starts filling.
		Turn(handle, 3f);
		Assert.False(spout.emit);
		Turn(handle, 20f);
		Frames(40);
		Assert.True(spout.emit);
		Assert.True(GameObject.Find("Tap sound").audio.isPlaying);
		Assert.True(sink.liquid.activeSelf);
		Assert.True(sink.waterRipple.activeSelf);
		// After 40 frames the water stands at 40 × 0.0005 = 0.02. The distortion parameter is 41 ×
		// 0.02 × 0.05 = 0.041, counting one frame more, the setup frame included.
		Assert.Equal(40 * 0.0005f, sink.liquid.transform.position.y, 4);
		Assert.Equal(41 * 0.02f * 0.05f, sink.liquid.GetComponent<WaterBase>().sharedMaterial.GetVector("_DistortParams").y, 4);

		// Sliding the stopper 0.05 opens the drain, so the pipe flows at once. Closing the handle
		// stops the spout, but the sink keeps draining for another 10 frames. It is empty, with
		// the pipe dry, by frame 25, and the drain sound is over 30 frames later.
		Slide(stopper, 0.05f);
		Assert.True(pipe.emit);
		Turn(handle, 0f);
		Assert.False(spout.emit);
		Frames(10);
		Assert.True(sink.waterDrain.activeSelf);
		Assert.True(sink.liquid.activeSelf);
		Assert.True(pipe.emit);
		Frames(15);
		Assert.False(sink.liquid.activeSelf);
		Assert.False(pipe.emit);
		Frames(30);
		Assert.False(GameObject.Find("Drain sound").audio.isPlaying);
	}

	[Fact]
	public void D5_SinkSplashesWhenTippedAndTheHoseOffLocksTheTap() {
		Tap tap;
		Sink sink = MakeSink(out tap);
		Frames();
		// The tap is opened by a rotation sent straight to it, with no handle; after 10 frames of
		// filling, tipping the sink over empties it into the splash copy.
		tap.OnLinkedRotation(20f);
		Frames(10);
		sink.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
		Frames();
		Assert.False(sink.liquid.activeSelf);
		Assert.True(GameObject.Find("splash(Clone)").GetComponent<ParticleEmitter>().emit);

		// With the hose off, a new OnLinkedDisassemble followed by a rotation must leave the spout
		// dry.
		TakeOff(tap.prereqHose[0]);
		tap.OnLinkedDisassemble();
		tap.OnLinkedRotation(20f);
		Frames();
		Assert.False(tap.pipeTargets[0].GetComponentsInChildren<ParticleEmitter>()[0].emit);
	}

	[Fact]
	public void D5_CupFillsUprightSpillsTippedAndTellsWhenLow() {
		Liquid cup = Add<Liquid>(Make("cup"));
		cup.liquid = Make("tea", cup.gameObject);
		Paint(cup.liquid, Color.white);
		GameObject tile = Make("tile", cup.liquid);
		Add<WaterTile>(tile);
		Paint(tile, Color.white);
		tile.renderer.enabled = false;
		cup.liquidSplash = Emitter("spill", null);
		cup.volume = 0.2f;
		cup.minVolume = 0.1f;
		cup.maxVolume = 0.3f;
		cup.fillRate = 0.01f;
		Listener listener = Listening(out cup.liquidListeners);
		Frames();

		// Five frames at 0.01 raise the volume from 0.2 to 0.25 and the surface by the same 0.05.
		// Ten more would reach 0.35, but the range allows only 0.3 to 0.311, so filling stops at
		// the 0.3 maximum within one step.
		cup.OnLinkedTouch(true);
		Frames(5);
		Assert.Equal(0.25f, cup.volume, 4);
		Assert.Equal(0.05f, cup.liquid.transform.localPosition.y, 4);
		Assert.True(tile.renderer.enabled);
		Frames(10);
		Assert.InRange(cup.volume, 0.3f, 0.311f);

		// Upside down the cup spills everything at once: volume 0, liquid and tile hidden, and the
		// spill copy emitting.
		cup.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
		Frames();
		Assert.Equal(0f, cup.volume);
		Assert.False(cup.liquid.renderer.enabled);
		Assert.False(tile.renderer.enabled);
		Assert.True(GameObject.Find("spill(Clone)").GetComponent<ParticleEmitter>().emit);

		cup.transform.rotation = Quaternion.identity;
		// Draining from 0.115 at -0.01 a frame reaches 0.095 on the second frame, below the 0.1
		// minimum. Within three frames the listeners must receive exactly one Disassembled for it.
		cup.volume = 0.115f;
		cup.fillRate = -0.01f;
		Frames(3);
		Assert.Equal(new[] { DisassembleState.Disassembled }, listener.Of<DisassembleState>("OnLinkedDisassemble"));
	}

	[Fact]
	public void D6_ShowerButtonRunsTheAttachedHead() {
		MainCamera(new Vector3(0f, 0f, -5f));
		ShowerButton shower = Add<ShowerButton>(Pressable("shower", Vector3.zero));
		shower.pumpSoundClip = Clip("pump");
		shower.prereqShowers = new Disassemble[] { Part("pipe", null, Vector3.up, 1f, new Vector3(0f, -3f, 0f)) };
		shower.showerTargets = new Disassemble[4];
		// Four heads hang below the pipe, each with a spray emitter and a particle system that
		// starts out playing in the stub; heads 1 and 3 also get a FixedJoint.
		for (int i = 0; i < 4; i++) {
			shower.showerTargets[i] = Part("head" + i, null, Vector3.up, 1f, new Vector3(0f, -5f - i, 0f));
			Emitter("spray", shower.showerTargets[i].gameObject);
			Add<ParticleSystem>(shower.showerTargets[i].gameObject);
			if (i % 2 == 1) {
				Add<FixedJoint>(shower.showerTargets[i].gameObject);
			}
		}
		Frames();

		// Because the particle systems start out playing, head 0 being stopped after the click
		// shows that the button stopped it while running head 3.
		Click(shower.transform.position);
		Assert.True(shower.isOn);
		Assert.True(shower.showerTargets[3].GetComponentsInChildren<ParticleEmitter>()[0].emit);
		Assert.True(shower.showerTargets[3].particleSystem.isPlaying);
		Assert.False(shower.showerTargets[0].particleSystem.isPlaying);
		Frames(12);
		Assert.True(GameObject.Find("Shower sound").audio.isPlaying);

		// Removing head 1's joint and sending OnJointBreak changes the running head: after the
		// next frame head 0 plays and head 3 has stopped.
		Object.DestroyImmediate(shower.showerTargets[1].GetComponent<FixedJoint>());
		shower.SendMessage("OnJointBreak", 500f);
		Frames();
		Assert.True(shower.showerTargets[0].particleSystem.isPlaying);
		Assert.False(shower.showerTargets[3].particleSystem.isPlaying);

		// With the pipe prerequisite taken off, a click no longer turns the shower on and head 0
		// stays stopped.
		TakeOff(shower.prereqShowers[0]);
		shower.SendMessage("OnLinkedDisassemble", DisassembleState.Disassembled);
		Click(shower.transform.position);
		Assert.False(shower.isOn);
		Assert.False(shower.showerTargets[0].particleSystem.isPlaying);
	}

	[Fact]
	public void D7_SafeKeypadCodeUnlocksTheHandleAndThePanel() {
		MainCamera(new Vector3(0f, 0f, -5f));
		Disassemble panel = Part("panel", Case(), Vector3.up, 1f, Vector3.forward);
		Disassemble handle = Part("handle", null, Vector3.up, 1f, new Vector3(5f, 0f, 0f));
		panel.canDisassemble = handle.canDisassemble = false;
		int[] digits = { 1, 3, 7, 9 };
		SafeKeypad[] keys = new SafeKeypad[4];
		// The keys 1, 3, 7 and 9 sit in a row on the locked panel, and each holds its own locked
		// Disassemble.
		for (int i = 0; i < 4; i++) {
			keys[i] = Add<SafeKeypad>(Pressable("key" + digits[i], new Vector3(i - 1.5f, 0f, 0f), panel.gameObject));
			Add<Disassemble>(keys[i].gameObject).canDisassemble = false;
			keys[i].myNumber = digits[i];
			keys[i].safeDoorHandle = handle;
			keys[i].beepSoundClip = Clip("beep", 0.1f);
			keys[i].unlockSoundClip = Clip("unlock");
		}
		Frames();

		// Indices 3, 2, 1, 1 press the digits 9, 7, 3, 3: each press beeps and nothing unlocks.
		// The fifth press, index 0 (digit 1), unlocks the handle, which turns but does not come
		// off. It also unlocks the panel and the keys.
		foreach (int key in new[] { 3, 2, 1, 1 }) {
			Click(keys[key].transform.position);
		}
		Assert.False(handle.canDisassemble);
		Assert.True(GameObject.Find("Beep sound").audio.isPlaying);
		Click(keys[0].transform.position);
		Assert.True(handle.canDisassemble);
		Assert.False(handle.disassembleOnExceedConstraint);
		Assert.True(panel.canDisassemble);
		Assert.True(keys[2].GetComponent<Disassemble>().canDisassemble);
		// The unlock sound does not exist right after the last press; it plays within 25 frames.
		Assert.Null(GameObject.Find("Unlock sound"));
		Frames(25);
		Assert.True(GameObject.Find("Unlock sound").audio.isPlaying);
	}

	[Fact]
	public void D7_SafeDoorOpensTheBackAndSoundsAtItsThreshold() {
		Disassemble door = Knob("door", Case(), 120f);
		SafeDoorClose latch = Add<SafeDoorClose>(door.gameObject);
		latch.doorCloseSound = Clip("close", 0.1f);
		latch.doorOpenSound = Clip("creak", 0.1f);
		SafeDoor hinge = Add<SafeDoor>(Make("hinge"));
		hinge.door = Part("door leaf", null, Vector3.up, 1f);
		hinge.backPanel = Part("back", null, Vector3.up, 1f);
		hinge.door.canDisassemble = hinge.backPanel.canDisassemble = false;
		hinge.doorOpenSound = Clip("open", 0.1f);
		door.listeners = new GameObject[] { door.gameObject, hinge.gameObject };
		Frames();

		// At 45 degrees the latch is still closed and has its close sound set up. At 60, with 95
		// as Turn's third argument, the latch opens, and the hinge plays its sound and frees the
		// door leaf and the back panel.
		Turn(door, 45f, 0f);
		Assert.True(latch.closed);
		Assert.Same(latch.doorCloseSound, GameObject.Find("Door close sound").audio.clip);
		Turn(door, 60f, 95f);
		Assert.False(latch.closed);
		Assert.True(hinge.played);
		Assert.True(hinge.door.canDisassemble);
		Assert.True(hinge.backPanel.canDisassemble);
	}

	[Fact]
	public void D8_PhoneKeypadShowsTheLastDigits() {
		MainCamera(new Vector3(0f, 0f, -5f));
		TextMesh screen = Add<TextMesh>(Make("screen"));
		PhoneKeypad[] keys = new PhoneKeypad[3];
		for (int i = 0; i < 3; i++) {
			keys[i] = Add<PhoneKeypad>(Pressable("key" + (i + 1), new Vector3(i - 1f, 0f, 0f)));
			keys[i].myNumber = (i + 1).ToString();
			keys[i].screenText = screen;
			keys[i].digitLimit = 2;
			keys[i].beepSoundClip = Clip("beep");
		}
		Listener listener = Listening(out keys[0].listeners);
		keys[0].clearScreenOnDisassemble = true;
		Frames();

		// Pressing 1, 2 and 3 with a limit of two digits leaves only the last two on the screen.
		foreach (PhoneKeypad key in keys) {
			Click(key.transform.position);
		}
		Assert.Equal("23", screen.text);
		Assert.True(GameObject.Find("Beep sound").audio.isPlaying);

		// Disassembly in progress clears the screen of the key set to clear it and is passed on to
		// that key's listeners; later presses of that key add nothing.
		keys[0].OnLinkedDisassemble(DisassembleState.InProgress);
		Assert.Equal("", screen.text);
		Assert.Equal(new[] { DisassembleState.InProgress }, listener.Of<DisassembleState>("OnLinkedDisassemble"));
		Click(keys[0].transform.position);
		Assert.Equal("", screen.text);
	}

	static ElevatorDoor Door() {
		// The rods sit at x ±1 and their nuts at x ±0.5 on the gear, all near y 10; the door gets
		// its own AudioSource because the facts read door.audio.
		ElevatorDoor door = Add<ElevatorDoor>(Make("door"));
		Add<AudioSource>(door.gameObject);
		door.mainGear = Make("gear", null, new Vector3(0f, 10f, 0f));
		door.gearRotationAxis = Vector3.forward;
		door.pushRod1 = Make("rod1", null, new Vector3(-1f, 9f, 0f));
		door.pushRod2 = Make("rod2", null, new Vector3(1f, 9f, 0f));
		door.pushRod1Nut = Make("nut1", door.mainGear, new Vector3(-0.5f, 10f, 0f));
		door.pushRod2Nut = Make("nut2", door.mainGear, new Vector3(0.5f, 10f, 0f));
		door.doorOpenButton = Add<ButtonSwitch>(Make("open"));
		door.doorCloseButton = Add<ButtonSwitch>(Make("close"));
		door.doorSound = Clip("door");
		return door;
	}

	static Elevator Lift() {
		// Floors stand at y 0, 3 and 6 with their call buttons at x -2, 0 and 2. The counterweight
		// starts at (3, 6, 0) with the rope end on it. floorPositions and liftButtons are filled
		// by index here, not created.
		MainCamera(new Vector3(0f, 0f, -8f));
		Elevator lift = Add<Elevator>(Make("shaft"));
		Add<AudioSource>(lift.gameObject);
		lift.motorRunningSound = Clip("motor", 100f);
		lift.elevator = Make("car");
		lift.elevatorPosition = Make("car floor", lift.elevator);
		lift.counterweight = Make("counterweight", null, new Vector3(3f, 6f, 0f));
		lift.ropeStarts = new GameObject[] { Make("rope start") };
		lift.ropeEnds = new GameObject[] { Make("rope end", null, new Vector3(3f, 6f, 0f)) };
		lift.ropes = new QuickRope2[] { Add<QuickRope2>(Make("rope")) };
		for (int i = 0; i < 3; i++) {
			lift.floorPositions[i] = Make("floor" + i, null, new Vector3(0f, 3f * i, 0f));
			lift.liftButtons[i] = Add<ButtonSwitch>(Pressable("call" + i, new Vector3(2f * i - 2f, -2f, 0f)));
		}
		lift.manualOverrideButtons = new ButtonSwitch[] { Add<ButtonSwitch>(Make("up")), Add<ButtonSwitch>(Make("down")) };
		lift.floorDisplays = new TextMesh[] { Add<TextMesh>(Make("floor display")) };
		lift.directionDisplays = new TextMesh[] { Add<TextMesh>(Make("direction display")) };
		lift.elevatorShackles = new GameObject[] { Part("shackle", lift.elevator, Vector3.up, 1f, new Vector3(0f, 2f, 3f)).gameObject };
		lift.counterweightShackles = new GameObject[] { Part("weight shackle", lift.counterweight, Vector3.up, 1f, new Vector3(3f, 7f, 3f)).gameObject };
		lift.sheave = Part("sheave", null, Vector3.up, 1f, new Vector3(0f, 9f, 3f)).gameObject;
		lift.elevatorMass = Make("car mass", lift.elevator);
		lift.counterweightMass = Make("weight mass", lift.counterweight, lift.counterweight.transform.position);
		Add<PrepRigidbody>(lift.elevatorMass);
		Add<PrepRigidbody>(lift.counterweightMass);
		lift.elevatorDoor = Door();
		return lift;
	}

	[Fact]
	public void D9_ElevatorComesToTheCalledFloorAndOpens() {
		Elevator lift = Lift();
		Frames();
		// The floor displays are one-based: floor index 0 shows 1, and index 1 later shows 2.
		Assert.Equal("1", lift.floorDisplays[0].text);

		Click(lift.liftButtons[1].transform.position);
		Assert.Equal(ElevatorState.MovingUp, lift.elevatorState);
		Assert.Equal(">", lift.directionDisplays[0].text);
		Assert.True(lift.audio.isPlaying);
		// After 50 frames the car is between 0.3 and 2.5, on its way to y 3. The counterweight is
		// at 6 minus the car's height, so the two move in opposite directions. The rope start
		// rides with the car.
		Frames(50);
		Assert.InRange(lift.elevator.transform.position.y, 0.3f, 2.5f);
		Near(new Vector3(3f, 6f - lift.elevator.transform.position.y, 0f), lift.counterweight.transform.position);
		Near(lift.elevator.transform.position, lift.ropeStarts[0].transform.position);
		while (lift.elevatorState == ElevatorState.MovingUp) {
			Frames();
		}
		// The floor button is touched on arrival and again a frame later. Neither touch starts a
		// trip: after 400 frames the car is still stopped at y 3 (floor index 1), the button is
		// off, the direction display is blank and the door is not closed.
		lift.liftButtons[1].OnTouch();
		Frames();
		Assert.Equal(ElevatorState.Stopped, lift.elevatorState);
		lift.liftButtons[1].OnTouch();
		Frames(400);
		Assert.Equal(ElevatorState.Stopped, lift.elevatorState);
		Assert.Equal(3f, lift.elevator.transform.position.y, 2);
		Assert.Equal(1, lift.GetLandedFloor());
		Assert.False(lift.liftButtons[1].isOn);
		Assert.Equal("2", lift.floorDisplays[0].text);
		Assert.Equal("", lift.directionDisplays[0].text);
		Assert.NotEqual(ElevatorDoorState.Closed, lift.elevatorDoor.doorState);
	}

	[Fact]
	public void D9_ElevatorMovesByHandAndFallsWhenTheShacklesAreOff() {
		Elevator lift = Lift();
		Frames();
		// Holding Up for 51 frames (1.02 s) moves the car to about y 1, so manual travel is near
		// one unit a second.
		Input.SetKey(KeyCode.UpArrow, true);
		Frames(51);
		Input.SetKey(KeyCode.UpArrow, false);
		Frames();
		Assert.Equal(ElevatorState.Stopped, lift.elevatorState);
		Assert.Equal(1f, lift.elevator.transform.position.y, 1);

		// Taking off the car's shackle unparents the car mass and gives it a rigidbody; after that
		// the car follows the mass, so moving the mass down one unit lowers the car by 1.
		TakeOff(lift.elevatorShackles[0].GetComponent<Disassemble>());
		Frames();
		Assert.Null(lift.elevatorMass.transform.parent);
		Assert.NotNull(lift.elevatorMass.rigidbody);
		float carY = lift.elevator.transform.position.y;
		lift.elevatorMass.transform.position += Vector3.down;
		Frames();
		Assert.Equal(carY - 1f, lift.elevator.transform.position.y, 4);

		Disassemble panel = Part("panel", lift.elevator, Vector3.up, 1f);
		panel.collisionThreshold = 5f;
		// A mass collision knocks off a car panel whose collisionThreshold is 5, and the
		// elevatorMass field is set to null; Assert.Null checks the reference itself, not the
		// engine's destroyed state.
		lift.SendMessage("OnElevatorMassCollision", new Collision());
		Frames();
		Assert.Equal(DisassembleState.Disassembled, panel.disassembleState);
		Assert.Null(lift.elevatorMass);
	}

	[Fact]
	public void D9_ElevatorDoorOpensTimesOutAndReopensOnAHit() {
		ElevatorDoor door = Door();
		door.openAngle = 90f;
		door.doorOpeningDuration = 1f;
		door.doorTimeout = 1f;
		door.mainGear.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
		Listener listener = Listening(out door.elevatorDoorListeners);
		Frames();

		door.OpenDoor();
		Assert.Equal(ElevatorDoorState.Opening, door.doorState);
		Assert.True(door.audio.isPlaying);
		// The gear starts at 30 degrees and opens 90 over 1 s; 25 frames are 0.5 s, so z = 30 + 45
		// = 75. After 51 frames in all the door is Open, and 52 frames later, past the 1 s
		// timeout, it is Closing.
		Frames(25);
		Assert.Equal(75f, door.mainGear.transform.localEulerAngles.z, 0);
		Frames(26);
		Assert.Equal(ElevatorDoorState.Open, door.doorState);
		// The last rotation the listeners receive is the full 90 degrees, and the first movement
		// they receive is positive.
		Assert.Equal(90f, listener.Of<float>("OnLinkedRotation")[listener.Of<float>("OnLinkedRotation").Count - 1], 2);
		Assert.True(listener.Of<float>("OnLinkedMovement")[0] > 0f);
		Frames(52);
		Assert.Equal(ElevatorDoorState.Closing, door.doorState);

		// A hit while the door is closing reopens it and releases the close button.
		door.doorCloseButton.isOn = true;
		door.SendMessage("OnCollisionEnter", new Collision());
		Assert.Equal(ElevatorDoorState.Opening, door.doorState);
		Assert.False(door.doorCloseButton.isOn);
		door.CloseDoor();
		Frames(100);
		Assert.Equal(ElevatorDoorState.Closed, door.doorState);
	}

	static void ClickGUI(string text) {
		// Clicks the button drawn last frame with this text (null finds a button without text).
		// GUI rects count y down from the top, while Input.mousePosition counts up from the
		// bottom, hence Screen.height minus y. The press lasts one frame, then Release runs.
		Rect button = GUI.lastFrame.Find(d => d.kind == "Button" && d.text == text).rect;
		Input.mousePosition = new Vector3(button.center.x, Screen.height - button.center.y, 0f);
		Input.SetMouseButton(0, true);
		Frames();
		Release();
	}

	[Fact]
	public void D9_DraledorMenuDrivesTheElevatorAndTheCamera() {
		Elevator lift = Lift();
		DraledorGUI menu = Add<DraledorGUI>(Make("menu"));
		menu.guiSkin = new GUISkin();
		menu.icons = new string[] { "close", "open" };
		menu.elevator = lift;
		menu.orbit = Camera.main.GetComponent<MouseOrbit>();
		menu.button1 = lift.liftButtons[0];
		menu.button2 = lift.liftButtons[1];
		menu.button3 = lift.liftButtons[2];
		menu.buttonOpen = lift.elevatorDoor.doorOpenButton;
		menu.buttonClose = lift.elevatorDoor.doorCloseButton;
		menu.buttonUp = lift.manualOverrideButtons[0];
		menu.buttonDown = lift.manualOverrideButtons[1];
		menu.buttonAlarm = Add<ButtonSwitch>(Make("alarm"));
		for (int i = 0; i < 4; i++) {
			menu.camFloors[i] = Add<CameraAdvancedMover>(Make("view" + i, null, new Vector3(0f, 3f * i, -3f)));
			Add<BoxCollider>(menu.camFloors[i].gameObject);
			menu.camFloors[i].mouseOrbit = menu.orbit;
			menu.camFloors[i].gameObject.SetActive(false);
		}
		// After two frames the first camera view is active and no "3" button is drawn; the fact
		// clicks "3" only after the button without text and eight more frames.
		Frames(2);
		Assert.True(menu.camFloors[0].gameObject.activeSelf);
		Assert.False(GUI.lastFrame.Exists(d => d.text == "3"));

		ClickGUI(null);
		Frames(8);
		ClickGUI("Alarm");
		Assert.True(menu.buttonAlarm.isOn);
		Assert.Null(menu.orbit.target);
		// In moves the main camera to the top view (index 3) and aims the orbit at (0, 9, 5); Out
		// then sets the first view as that view's next move.
		ClickGUI("In");
		Near(menu.camFloors[3].transform.position, Camera.main.transform.position);
		Near(new Vector3(0f, 9f, 5f), menu.orbit.GetCameraTarget().position);
		ClickGUI("Out");
		Assert.Same(menu.camFloors[0], menu.camFloors[3].nextMove);
		ClickGUI("3");
		Assert.True(lift.liftButtons[2].isOn);
		Frames();
		Assert.Equal(ElevatorState.MovingUp, lift.elevatorState);

		// Escape is held for one frame and released for another before the quit request is
		// checked.
		Input.SetKey(KeyCode.Escape, true);
		Frames();
		Input.SetKey(KeyCode.Escape, false);
		Frames();
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void D10_TitanicTiltsBreaksAndSinks() {
		Titanic ship = Add<Titanic>(Make("ship"));
		ship.rotationSinkRate = new Vector3(10f, 0f, 0f);
		ship.inverseRotationSinkRate = new Vector3(-5f, 0f, 0f);
		ship.limitBeforeSink = new Vector3(20f, 0f, 0f);
		ship.limitBeforeFloat = new Vector3(100f, 0f, 0f);
		ship.translationSinkRate = new Vector3(0f, -1f, 0f);
		ship.translationSinkLimit = new Vector3(0f, -2f, 0f);
		ship.breakSounds = new AudioClip[] { Clip("crack") };
		ship.breakEmitters = new ParticleEmitter[] { Emitter("smoke", null) };
		Disassemble funnel = Part("funnel", Case(), Vector3.up, 1f);
		ship.breakDisassembles = new GameObject[] { funnel.gameObject };
		ship.collideSound = Clip("crash");
		Listener stern = Add<Listener>(Make("stern"));
		ship.titanicStern = stern.gameObject;
		Frames();

		// InProgress alone starts no sinking over 10 frames. After Disassembled, 50 frames (1 s at
		// 10 degrees a second) tilt x by 10 degrees, and y stays 0 while the tilt is still below
		// the 20-degree limitBeforeSink.
		ship.OnLinkedDisassemble(DisassembleState.InProgress);
		Frames(10);
		Assert.Equal(0, ship.sinkingStage);
		ship.OnLinkedDisassemble(DisassembleState.Disassembled);
		Frames(50);
		Assert.Equal(10f, ship.transform.localEulerAngles.x, 1);
		Assert.Equal(0f, ship.transform.position.y);
		// Within 55 more frames the ship reaches stage 2, with the break emitters on, the funnel
		// disassembled and the break sound playing. 100 frames later it reaches stage 3 with the
		// collide sound. The stern receives both disassemble states in order.
		Frames(55);
		Assert.Equal(2, ship.sinkingStage);
		Assert.True(ship.breakEmitters[0].emit);
		Assert.Equal(DisassembleState.Disassembled, funnel.disassembleState);
		Assert.True(GameObject.Find("Break sound").audio.isPlaying);
		Frames(100);
		Assert.Equal(3, ship.sinkingStage);
		Assert.True(GameObject.Find("Collide sound").audio.isPlaying);
		Assert.Equal(new[] { DisassembleState.InProgress, DisassembleState.Disassembled }, stern.Of<DisassembleState>("OnLinkedDisassemble"));
	}

	[Fact]
	public void D11_UnderwaterFogAndFlickeringCaustics() {
		RenderSettings.fogColor = Color.white;
		WaterFog fog = Add<WaterFog>(Make("camera", null, Vector3.up));
		fog.fogColor = new Color(0f, 0.2f, 0.4f);
		fog.fogDensity = 0.3f;
		fog.fogMode = FogMode.Exponential;
		Projector projector = Add<Projector>(Make("caustics"));
		projector.material = new Material();
		CausticsAnimator caustics = Add<CausticsAnimator>(projector.gameObject);
		caustics.scaleSpeed = new Vector2(0.1f, 0.3f);
		caustics.minXScale = caustics.minYScale = 1f;
		caustics.maxXScale = caustics.maxYScale = 2f;
		// Above the surface at y 1 the fog stays off, and the caustics scale starts at its maximum
		// of 2 on both axes.
		Frames();
		Assert.False(RenderSettings.fog);
		Assert.Equal(new Vector2(2f, 2f), projector.material.mainTextureScale);

		// Six frames below the surface copy the water fog's color, density and mode into
		// RenderSettings and bring the x scale down to 1. After 11 frames back above, fog is off,
		// the white color is back and y has also reached 1.
		fog.transform.position = Vector3.down;
		Frames(6);
		Assert.True(RenderSettings.fog);
		Assert.Equal(fog.fogColor, RenderSettings.fogColor);
		Assert.Equal(0.3f, RenderSettings.fogDensity);
		Assert.Equal(FogMode.Exponential, RenderSettings.fogMode);
		Assert.Equal(new Vector2(1f, 2f), projector.material.mainTextureScale);
		fog.transform.position = Vector3.up;
		Frames(11);
		Assert.False(RenderSettings.fog);
		Assert.Equal(Color.white, RenderSettings.fogColor);
		Assert.Equal(new Vector2(1f, 1f), projector.material.mainTextureScale);
	}
}
