// The tutorial in a level: the start's level-1 sequence, the sequence rules, a level opened directly,
// and each prompt kind's completion rule from the game's own state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// The GameMenu is looked up on every read rather than cached, so each read finds whichever
    /// menu the currently loaded scene holds.
    /// </summary>
    static TutorialDialog Dialog { get { return UnityEngine.Object.FindObjectOfType<GameMenu>().Dialog; } }

    /// <summary>
    /// Reads IsCompleted on each prompt in the order given, so assertions compare positionally; for
    /// example, {true, true, false, false} means only the first two of four prompts report done.
    /// </summary>
    static bool[] Done(params Prompt[] prompts) { return prompts.Select(p => p.IsCompleted()).ToArray(); }

    /// <summary>A prompt as a scene holds it (empty lists), added to the object's TutorialManager if it has one.</summary>
    static T Step<T>(GameObject g, string text = "", T step = null) where T : Prompt
    {
        // A caller can pass a prompt the object already carries instead of adding a second one, as
        // the gizmo receiver's own GizmoPrompt is passed.
        step = step ?? g.AddComponent<T>();
        step.DialogText = text;
        // The lists start empty and callers add to them afterwards, as the skippable test adds a
        // locked node and a marker.
        step.PromptIcons = new List<GameObject>();
        step.LockInteraction = new List<GameObject>();
        TutorialManager manager = g.GetComponent<TutorialManager>();
        // Prompts are queued only on an object that already has a TutorialManager, in call order;
        // without one, as in the prompt-kind test, each prompt stands alone and is judged only by
        // its own state.
        if (manager != null) manager.PromptSequence.Add(step);
        return step;
    }

    /// <summary>Boots and enters the start's level 2, built with a "Tutorial" object under its root that `extra` fills in.</summary>
    static void EnterLevelWith(Action<GameObject> extra)
    {
        Play.Boot();
        // The builder is registered after Boot and before entering, so the level built on entry
        // already holds whatever `extra` adds; index 1 is the second level.
        Engine.RegisterScene(Scenes.Levels[1], () =>
        {
            Scenes.BuildLevel(1);
            extra(Scenes.Obj("Tutorial", GameObject.Find("LevelRoot2")));
        });
        Play.EnterLevel(1);
    }

    [Fact]
    public void TheStartsFirstLevelRunsItsTutorial()
    {
        Play.Boot();
        // Index 0 is the start's first level, built by the game's own scene rather than by
        // EnterLevelWith.
        Play.EnterLevel(0);
        UILabel label = Dialog.FullSizeTextLabel;
        // GetComponents returns the prompts in component order, which is the order the Done arrays
        // below assume.
        Prompt[] steps = GameObject.Find("Tutorial").GetComponents<Prompt>();
        Transform world = GameObject.Find("World").transform;

        Assert.True(Dialog.gameObject.activeSelf);
        // A y scale of 1 means the dialog has finished growing.
        Assert.Equal(1f, Dialog.transform.localScale.y);
        Assert.Equal("Tap the battery to walk to it", label.text);
        Assert.Equal(1f, label.alpha);
        Assert.True(Play.Logged("PostEvent Play_TutorialShow"));
        Play.Do("drag World 200 0");
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, world.rotation));   // locked by the first prompt

        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        // The tap and the walk complete the first two prompts; four seconds covers the walk to the
        // battery node.
        Assert.Equal(new[] { true, true, false, false }, Done(steps));
        Assert.Equal("Tap the plug to place the battery", label.text);   // the pickup was already done
        Assert.True(Play.Logged("PostEvent Play_PromptComplete"));
        Play.Do("drag World 200 0");
        // Once the lock prompt is passed, the same drag now turns the world.
        Assert.NotEqual(0f, Quaternion.Angle(Quaternion.identity, world.rotation));

        Play.Do("tap PlugNode");
        Play.Wait(12f);
        // Completion is read from live state, so the first prompt reverts to false once the player
        // is no longer on its node.
        Assert.Equal(new[] { false, true, true, true }, Done(steps));   // walked off the battery node
        Play.Do("click NextLevelUIButton");
        Play.Wait(1f);
        // The next-level click closes the dialog within a second.
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SkippablePromptsArePassedAndCompletedOnesLinger()
    {
        EventPrompt[] p = new EventPrompt[5];
        GameObject marker = null;
        EnterLevelWith(t =>
        {
            Scenes.Add<TutorialManager>(t);
            // One icon sprite is added so that DialogIconIndex 0 on the first prompt has a sprite
            // to show.
            Dialog.IconSprites.Add(Scenes.Widget<UISprite>(Dialog.gameObject, "Icon"));
            for (int i = 0; i < p.Length; i++) p[i] = Step<EventPrompt>(t, "Prompt" + i);
            p[0].DialogIconIndex = 0;
            p[0].Skippable = true;
            // While prompt 0 shows, tapping BatteryNode must not take its battery.
            p[0].LockInteraction.Add(GameObject.Find("BatteryNode"));
            p[0].PromptIcons.Add(marker = Scenes.Obj("Marker", t));
            // The marker starts hidden; showing prompt 0 makes it active.
            marker.SetActive(false);
            p[0].PromptCompletedSound = Scenes.Sound(t, "Play_StepDone");
            // Only prompt 2 lingers; the other prompts keep the default linger.
            p[2].LingerOnCompleteInSeconds = 1f;
        });
        UILabel label = Dialog.FullSizeTextLabel;
        UISprite icon = Dialog.IconSprites[0];
        ItemHolder battery = GameObject.Find("BatteryNode").GetComponent<ItemHolder>();
        Assert.Equal("Prompt0", label.text);
        // Showing prompt 0 activates its icon at full alpha and its marker.
        Assert.True(icon.gameObject.activeSelf && icon.alpha == 1f && marker.activeSelf);
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Assert.True(battery.HasItem());   // locked

        p[1].HandleEvent();   // the one after the skippable prompt is done
        Play.Wait(0.05f);
        // Within 0.05 s of the skip, prompt 0's marker is hidden and its completed sound has
        // posted.
        Assert.False(marker.activeSelf);
        Assert.True(Play.Logged("PostEvent Play_StepDone"));
        Play.Wait(0.5f);
        // About 0.55 s after the completion, the dialog has moved on to prompt 2, which sets no
        // icon.
        Assert.Equal("Prompt2", label.text);
        Assert.False(icon.gameObject.activeSelf);
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Assert.False(battery.HasItem());   // unlocked

        p[3].HandleEvent();   // not skippable: prompt 2 stays
        Play.Wait(0.5f);
        Assert.Equal("Prompt2", label.text);
        p[2].HandleEvent();
        // Trace of the one-second linger: at 0.9 s the label is still fully visible; at 1.2 s it
        // has faded to alpha 0 but still reads Prompt2.
        Play.Wait(0.9f);
        Assert.Equal(1f, label.alpha);   // lingers
        Play.Wait(0.3f);
        Assert.Equal(0f, label.alpha);
        Assert.Equal("Prompt2", label.text);
        // About 2.2 s after prompt 2 completed, the next text appears.
        Play.Wait(1f);
        Assert.Equal("Prompt4", label.text);   // after its delay, past the completed prompt 3
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(1f)]   // unloading starts while the done prompt lingers
    [InlineData(0f)]   // or in the delay before the next one
    public void UnloadingBetweenPromptsLeavesTheDialogClosed(float linger)
    {
        EventPrompt first = null;
        // The parameter sets how long "First" lingers; the 0.2 s wait puts the unload inside that
        // linger when it is 1 s, or inside the delay before "Second" when it is 0.
        EnterLevelWith(t =>
        {
            Scenes.Add<TutorialManager>(t);
            (first = Step<EventPrompt>(t, "First")).LingerOnCompleteInSeconds = linger;
            Step<EventPrompt>(t, "Second");
        });
        // The dialog is captured before the unload, since the Dialog property would otherwise find
        // the next scene's menu.
        TutorialDialog dialog = Dialog;
        first.HandleEvent();
        Play.Wait(0.2f);
        SceneManager.Inst.LoadScene(Scenes.Levels[0]);
        Play.Wait(3f);
        Assert.False(dialog.gameObject.activeSelf);
        // The label still reads "First", so "Second" was never shown after unloading began.
        Assert.Equal("First", dialog.FullSizeTextLabel.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ALevelOpenedDirectlyStartsAtOnceOnlyInADebugBuild(bool debugBuild)
    {
        // The flag is set for the test and put back to true in the finally block, whether or not
        // the asserts pass.
        Debug.isDebugBuild = debugBuild;
        try
        {
            // The level is opened directly, with no Boot and no main menu before it.
            Play.OpenLevel(0);
            Play.Wait(0.1f);
            // After 0.1 s the dialog is open in a debug build and closed otherwise.
            Assert.Equal(debugBuild, Dialog.gameObject.activeSelf);
            Assert.True(!debugBuild || Dialog.transform.localScale.y < 1f);   // grows
            Play.Wait(1f);
        }
        finally { Debug.isDebugBuild = true; }
        // Without a debug build the tutorial never started, so the label stays empty.
        Assert.Equal(debugBuild ? "Tap the battery to walk to it" : "", Dialog.FullSizeTextLabel.text);
        Assert.True(!debugBuild || Dialog.transform.localScale.y == 1f);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A press near the object's screen point, a turn around it on a 60-pixel circle, a release.</summary>
    static void Turn(GameObject g, float degrees)
    {
        // The screen point of the object's centre, about which the pointer circles.
        Vector2 centre = Camera.main.WorldToScreenPoint(g.transform.position);
        // The press lands 5 pixels right of centre, at angle 0 of the circle.
        Input.SetMousePosition(centre + new Vector2(5f, 0f));
        Input.SetMouseButton(0, true);
        // Thirteen frames run; the pointer is moved after each one, so the last frame already sees
        // i = 11. For 120 degrees the steps are 10 degrees each, ending at 120 on the 60-pixel
        // circle.
        for (int i = 0; i <= 12; i++)
        {
            Engine.Frame(Program.FrameTime);
            float a = degrees * i / 12f * Mathf.Deg2Rad;
            Input.SetMousePosition(centre + 60f * new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
        }
        Input.SetMouseButton(0, false);
        // One more frame lets the release be seen.
        Engine.Frame(Program.FrameTime);
    }

    /// <summary>A power source with a trigger and a DynamicLink, as linkable parts are built.</summary>
    static T Link<T>(GameObject parent, string name, Vector3 at, bool adds) where T : PowerSource
    {
        GameObject g = Scenes.Obj(name, parent, at);
        T power = Scenes.Add<T>(g);
        SphereCollider trigger = Scenes.Add<SphereCollider>(g);
        trigger.isTrigger = true;
        // A trigger sphere of radius 0.5 marks where another link can overlap this part.
        trigger.radius = 0.5f;
        DynamicLink link = Scenes.Add<DynamicLink>(g);
        // GetComponent must find a Rigidbody here, so one of the added components brings it; being
        // kinematic, it is not moved by physics.
        g.GetComponent<Rigidbody>().isKinematic = true;
        link.ConnectableObject = power;
        link.AddConnections = adds;
        return power;
    }

    [Fact]
    public void EachPromptKindCompletesFromTheGameState()
    {
        EventPrompt tapped = null; GizmoPrompt turned = null; DynamicLinkPrompt linked = null; PowerOnPrompt powered = null;
        ChargeBatteryPrompt charged = null; AddWastePrompt fed = null; PumpWaterTreatmentPrompt pumped = null;
        RotateWorldPrompt facing = null; NextLevelPrompt leaving = null;
        WasteToEnergyHolder wasteHolder = null;
        // No TutorialManager is added here, so none of these prompts is queued; each completes
        // only from what it watches.
        EnterLevelWith(t =>
        {
            GameObject critter = Scenes.Obj("Critter", t, new Vector3(7f, 3f, -3f));
            Scenes.Add<SphereCollider>(critter);
            tapped = Step<EventPrompt>(t);
            // The whimsy's parameters point at the tap prompt, so tapping the critter completes
            // it.
            Scenes.Add<Whimsy>(critter).WhimsyParams.Add(new WhimsyParameters { TutorialPrompt = tapped });

            GameObject gizmo = Scenes.Obj("Gizmo", t, new Vector3(-7f, 3f, 0f));
            Scenes.Add<BoxCollider>(gizmo).size = new Vector3(2f, 2f, 2f);
            Scenes.Add<GizmoPowerSource>(gizmo).startPowered = true;
            GameObject receiver = Scenes.Obj("GizmoReceiver", t);
            // The gizmo object has a BELMETOGizmo after the power source is added; its only
            // receiver is the prompt receiver.
            gizmo.GetComponent<BELMETOGizmo>().AllReceivers = new GizmoReceiver[] { Scenes.Add<GizmoPromptReceiver>(receiver) };
            turned = Step(receiver, "", receiver.GetComponent<GizmoPrompt>());

            // A powered part links to a charger holding a battery: linked, then powered, then charging.
            PowerSource source = Link<PowerSource>(t, "Source", new Vector3(7f, -4f, 0f), true);
            source.startPowered = true;
            BatteryCharger charger = Link<BatteryCharger>(t, "Charger", new Vector3(-7f, -4f, 0f), false);
            GameObject spare = Scenes.Obj("SpareBattery", charger.gameObject);
            Scenes.Add<BatteryPowerSource>(spare);
            spare.GetComponent<Battery>().BatteryChargedLoop = Scenes.Sound(spare, "Play_BatteryChargedLoop");
            // The charger holds the spare battery, so a powered charger has something to charge.
            Scenes.Add<ItemHolder>(charger.gameObject).Item = spare.GetComponent<Battery>();
            linked = Step<DynamicLinkPrompt>(t);
            linked.LinkObject1 = source.GetComponent<DynamicLink>();
            linked.LinkObject2 = charger.GetComponent<DynamicLink>();
            (powered = Step<PowerOnPrompt>(t)).ObjectToPower = charger;
            (charged = Step<ChargeBatteryPrompt>(t)).batteryCharger = charger;

            wasteHolder = Scenes.Add<WasteToEnergyHolder>(Scenes.Obj("WastePlant", t, new Vector3(0f, -8f, 0f)));
            GameObject machine = Scenes.Obj("Machine", wasteHolder.gameObject);
            Scenes.Add<Animator>(machine);
            Scenes.Add<WasteToEnergyPower>(machine);
            TogglePips pips = Scenes.Add<TogglePips>(Scenes.Obj("Pips", machine));
            // Two pips are given to the waste machine's billboard.
            pips.allPips = new[] { Scenes.Obj("Pip0", pips.gameObject), Scenes.Obj("Pip1", pips.gameObject) };
            (wasteHolder.Item = Scenes.Add<WasteToEnergy>(machine)).GetComponent<WasteToEnergy>().billboardPips = pips;
            (fed = Step<AddWastePrompt>(t)).WasteMachineItemHolder = wasteHolder;

            // A water plant on the town node with its pump placed.
            Transform world = t.transform.parent.Find("World");
            GameObject plant = Scenes.Obj("WaterPlant", world.Find("TownNode").gameObject);
            WaterTreatmentPlantPowerSource plantPower = Scenes.Add<WaterTreatmentPlantPowerSource>(plant);
            // Empty arrays give the plant's power source no materials or water objects to change.
            plantPower.transitionMaterials = new MaterialTransition[0];
            plantPower.waterObjects = new GameObject[0];
            GameObject pump = Scenes.Obj("Pump", plant);
            Scenes.Add<Animator>(pump);
            Scenes.Add<BoxCollider>(pump);
            Scenes.Add<WaterTreatmentPowerSource>(pump);
            WaterTreatment treatment = pump.GetComponent<WaterTreatment>();
            treatment.pumpAnimTriggerName = "Pump";
            treatment.PumpWaterTreatmentParticles = Scenes.Add<ParticleSystem>(pump);
            Scenes.Add<ItemHolder>(plant).Item = treatment;
            (pumped = Step<PumpWaterTreatmentPrompt>(t)).WaterTreatmentMachine = treatment;

            // The world sits above the camera's line; the beacon is 50 degrees round from facing the camera.
            world.localPosition = new Vector3(0f, 6f, 0f);
            // Direction from the world, raised 6 units, toward the point (0, 0, -20): (0, -6, -20)
            // normalized, about (0, -0.29, -0.96).
            Vector3 towardCamera = (new Vector3(0f, 0f, -20f) - world.localPosition).normalized;
            facing = Step<RotateWorldPrompt>(t);
            // The beacon is 5 units out along that direction, turned 50 degrees about y; the
            // prompt needs it within 12 degrees, which the 200-pixel drag must reach.
            facing.ObjectOnWorld = Scenes.Obj("Beacon", world.gameObject, Quaternion.Euler(0f, 50f, 0f) * towardCamera * 5f);
            facing.AngleWithinDegrees = 12f;

            leaving = Step<NextLevelPrompt>(t);
        });
        Prompt[] all = { tapped, turned, linked, powered, charged, fed, pumped, facing, leaving };
        // None of the prompts reports done before any input.
        Assert.DoesNotContain(true, Done(all));

        Play.Do("tap Critter");
        Turn(GameObject.Find("Gizmo"), 120f);
        // Moving the charger onto the source makes their triggers overlap so the two links can
        // connect; the 0.5 s wait lets the power and charging follow.
        GameObject.Find("Charger").transform.position = GameObject.Find("Source").transform.position;
        Play.Wait(0.5f);
        WastePellet pellet = Scenes.Add<WastePellet>(Scenes.Obj("Waste"));
        Play.Wait(0.1f);
        wasteHolder.PlaceItem(pellet);   // the holder's call when the player's waste goes in
        GameObject.Find("Pump").SendMessage("OnTap", new TapInfo());   // what a tap on the pump in water sends
        Play.Do("drag World 200 0");
        Play.Wait(1f);
        // Every prompt except the next-level one is done.
        Assert.Equal(new[] { true, true, true, true, true, true, true, true, false }, Done(all));

        SceneManager.Inst.LoadScene(Scenes.Levels[0]);
        // Starting a scene load completes the next-level prompt at once, before the unload
        // finishes.
        Assert.True(leaving.IsCompleted());
        Play.Wait(6f);   // level 2 is gone: nothing of it is left on the persistent scene manager
        // Every delegate still on the scene manager's unload event is checked, and none may belong
        // to a prompt.
        Assert.DoesNotContain(SceneManager.Inst.onSceneUnLoadStarted.GetInvocationList(), d => d.Target is Prompt);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDialogClosesWhenTheLastPromptEnds()
    {
        EventPrompt last = null;
        EnterLevelWith(t =>
        {
            Scenes.Add<TutorialManager>(t);
            last = Step<EventPrompt>(t, "Last");
        });
        // With a single prompt queued, the dialog is open from the start.
        Assert.True(Dialog.gameObject.activeSelf);
        last.HandleEvent();
        Play.Wait(1f);
        // Completing the last prompt closes the dialog within a second.
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APromptShownRightAfterAnEmptyOneStaysOnScreen()
    {
        EventPrompt first = null, done = null;
        EnterLevelWith(t =>
        {
            Scenes.Add<TutorialManager>(t);
            (first = Step<EventPrompt>(t, "First")).AfterCompleteDelayInSeconds = 0f;
            Step<EventPrompt>(t).Skippable = true;   // no text: closes the dialog
            done = Step<EventPrompt>(t, "Done");
            Step<EventPrompt>(t, "Next");
        });
        first.HandleEvent();
        Play.Wait(0.1f);
        done.HandleEvent();   // skips ahead to the next prompt while the dialog is closing
        Play.Wait(1f);
        // The close started by the empty prompt must not hide "Next", which was shown while that
        // close was still running.
        Assert.True(Dialog.gameObject.activeSelf && Dialog.FullSizeTextLabel.text == "Next");
        Assert.Empty(Engine.Exceptions);
    }
}
