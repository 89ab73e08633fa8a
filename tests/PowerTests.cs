// Items, the power graph, clean-up and the win: the start's levels as they are, or its second level
// with what a job adds, built as example/Scenes.cs builds its scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using IT = ItemToCarry.ItemType;
using UObject = UnityEngine.Object;

/// <summary>
/// Each fact builds a fresh run through Play. It either enters the unchanged second level or adds
/// objects into that level's World while the level is built. It then drives the run with taps,
/// drags and waits, and ends by asserting that Engine.Exceptions stayed empty. The static world
/// field and the by-name lookups rely on tests running one at a time, as the assembly attribute in
/// Play.cs sets.
/// </summary>
public class PowerTests
{
    /// <summary>
    /// Set by Level to the level's World object before the test's build step runs, so Node and Wind
    /// can parent to it; it holds the world of the most recent Level call only.
    /// </summary>
    static GameObject world;
    /// <summary>
    /// Lookup is by name alone, so every object a test adds needs a unique name. A missing name
    /// gives null, so F(...) inside an assert checks whether the object exists.
    /// </summary>
    static GameObject F(string n) { return GameObject.Find(n); }
    static GameObject O(string n, GameObject parent = null, Vector3 at = default(Vector3)) { return Scenes.Obj(n, parent, at); }
    /// <summary>
    /// A name that is not found makes F return null, and the GetComponent call on it then throws.
    /// </summary>
    static T Get<T>(string n) where T : Component { return F(n).GetComponent<T>(); }
    /// <summary>
    /// Returns the first object of the type, which is only meaningful when the scene holds one of
    /// them.
    /// </summary>
    static T One<T>() where T : UObject { return UObject.FindObjectOfType<T>(); }
    static T Add<T>(string n, GameObject parent = null, Vector3 at = default(Vector3)) where T : Component { return O(n, parent, at).AddComponent<T>(); }
    /// <summary>
    /// Read through LevelManager.Inst on every use, so it only works after a level has been
    /// entered.
    /// </summary>
    static Player Sam { get { return LevelManager.Inst.PlayerInst; } }
    /// <summary>
    /// Powered flag of the scene's TownNode, which every Stand feeds, so it shows whether an item
    /// placed on a stand got its power through.
    /// </summary>
    static bool Town { get { return Get<TownNode>("TownNode").bPowered; } }
    /// <summary>
    /// A material with no shader and only a colour, enough for the colour comparisons the asserts
    /// make.
    /// </summary>
    static Material Mat(Color c) { return new Material((Shader)null) { color = c }; }
    /// <summary>
    /// Both ends are fresh materials, so no two transitions share one.
    /// </summary>
    static MaterialTransition Blend(Color from, Color to) { return new MaterialTransition { startMaterial = Mat(from), endMaterial = Mat(to) }; }

    /// <summary>
    /// The prefab root carries a ParticleSystem under the given name, so each spawned copy can be
    /// found as name + "(Clone)".
    /// </summary>
    static GameObject Asset(string n) { return Engine.Prefab(() => Add<ParticleSystem>(n).gameObject); }

    /// <summary>
    /// Defaults to a white material so the renderer always has a sharedMaterial for colour checks
    /// and blends.
    /// </summary>
    static MeshRenderer Mesh(string n, GameObject parent, Material m = null) { var r = Add<MeshRenderer>(n, parent); r.sharedMaterial = m ?? Mat(Color.white); return r; }

    /// <summary>
    /// Builds a power node at the scene root, not under the world.
    /// </summary>
    static T Power<T>(string n, float delay, params PowerSource[] outputs) where T : PowerSource
    {
        var p = Add<T>(n);
        // The per-node delay the asserts time against, for example 0.5 s on each link in the hub
        // test.
        p.powerOnDelay = delay;
        // Outputs are appended in the order given; each one is a node this source passes power on
        // to.
        p.powerOutputs.AddRange(outputs);
        return p;
    }

    // The start's second level with what the test adds, entered through the scene manager.
    static void Level(Action build) { Play.Level(w => { world = w; build(); }); }

    // A node on the world with its visual, linked to StartNode, as the start makes them.
    static T Node<T>(string n, Vector3 at) where T : NavNode
    {
        // Placed under the world, so turning the world turns the node with it, which the solar
        // test uses.
        var node = Add<T>(n, world, at);
        // Stands the node upright on the sphere's surface: (0,-3,-4) gives an up of (0,-0.6,-0.8)
        // from a radius of 5.
        node.transform.up = at.normalized;
        // The visual object is where a placed item gets parented, as the asserts on
        // "...NodeVisual" show.
        node.VisualDescriptorInst = node.gameObject.AddComponent<NodeVisualDescriptor>();
        node.VisualDescriptorInst.VisualObject = O(n + "Visual", node.gameObject);
        // The link goes both ways, so the player can walk from the start to the new node and back.
        var start = Get<NavNode>("StartNode");
        start.ConnectedNodes.Add(node);
        node.ConnectedNodes.Add(start);
        return node;
    }

    /// <summary>
    /// Returned so the caller can set Item to a holder that starts filled.
    /// </summary>
    static ItemHolder Holder(Component node, IT type) { var h = node.gameObject.AddComponent<ItemHolder>(); h.PickupItemType = type; return h; }

    // A node below the start with a holder of the type, on a source that feeds the town.
    static NavNode Stand(string n, IT type)
    {
        // Same spot as the other tests' extra nodes, below the start at radius 5; one level uses
        // only one such node.
        var node = Node<NavNode>(n, new Vector3(0f, -3f, -4f));
        Holder(node, type);
        // The node's own source feeds TownNode, so Town follows whatever powers this stand.
        node.gameObject.AddComponent<PowerSource>().powerOutputs.Add(Get<PowerSource>("TownNode"));
        return node;
    }

    // A carried item as a prefab the level manager hands to the player at start.
    static GameObject StartItem<T>(IT type, Action<GameObject> parts) where T : ItemToCarry
    {
        // Engine.Prefab builds the object from the callback, and the level manager spawns its own
        // copy.
        var prefab = Engine.Prefab(() =>
        {
            var g = O(typeof(T).Name);
            g.AddComponent<Animator>();
            // Parts may add components that bring T with them.
            parts(g);
            (g.GetComponent<T>() ?? g.AddComponent<T>()).DefaultHeldLocalScale = Vector3.one;
            // The line above reuses a T that parts already brought in, such as SolarSpear through
            // AddComponent<SolarSpearPowerSource>. This keeps the object from carrying two; for
            // WastePellet, whose parts add nothing, T is added there.
            return g;
        });
        var manager = Get<LevelManager>("LevelManager");
        // Both settings are needed: the type picks the item and the prefab list is replaced by
        // this single prefab.
        manager.startItem = type;
        manager.GetComponent<PickupItemManager>().ItemPrefabs = new[] { prefab };
        // Returned so a test can instantiate more copies, as the waste test does for each later
        // pellet.
        return prefab;
    }

    // The player's tap on the ground beside a node, then the walk there.
    static void Arrive(string node, float wait = 6f)
    {
        // Taps the ground a quarter of the way from the node back toward StartNode, not the node
        // itself, then converts that point to the screen through the main camera.
        Program.Tap(Camera.main.WorldToScreenPoint(Vector3.Lerp(F(node).transform.position, F("StartNode").transform.position, 0.25f)));
        // The default 6 s covers the walk and the place or pick-up; shorter waits stop partway
        // through the action.
        Play.Wait(wait);
    }

    /// <summary>
    /// The untouched second level played by script commands: the battery is picked up, carried to
    /// the plug, placed, lights the town, and the win sound posts exactly once.
    /// </summary>
    [Fact]
    public void StartLevelPicksUpPlacesPowersTheTownAndWinsOnce()
    {
        Play.Boot();
        Play.EnterLevel(1);
        var battery = Get<Battery>("Battery");
        // Play.Do fails the test when Program.Run rejects a line.
        Play.Do("tap BatteryNode");
        Play.Do("wait 4");
        // While carried, the battery hangs from the right hand and its holder is empty.
        Assert.Same(Sam.rightHand, battery.transform.parent);
        Assert.True(Sam.animator.GetBool("IsCarrying1Hander") && !Get<ItemHolder>("BatteryNode").HasItem());

        Play.Do("tap PlugNode");
        Play.Do("wait 12");
        // Once placed, the battery sits under the plug's visual and is that holder's Item.
        Assert.Same(F("PlugNodeVisual").transform, battery.transform.parent);
        Assert.Same(battery, Get<ItemHolder>("PlugNode").Item);
        Assert.True(!Sam.animator.GetBool("IsCarrying1Hander") && Get<PowerSource>("PlugNode").IsPowered && Town);
        Assert.True(LevelManager.Inst.isWon && Play.Posted("Play_LevelWin") == 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BatteryChargesOnItsChargerAndSpendsAChargeEachSession()
    {
        // The battery starts with no charge, so its charge can only come from the charger.
        // "PickUp" makes the pick-up wait for the carry-bone event. FarTown is a second town that
        // stays dark, so one lit town must not win. The plug starts refusing items.
        Level(() =>
        {
            Get<BatteryPowerSource>("Battery").numCharges = 0;
            Get<Battery>("Battery").pickupAnimTriggerName = "PickUp";
            F("BatteryNode").AddComponent<BatteryCharger>().startPowered = true;
            Node<TownNode>("FarTown", new Vector3(2f, 3f, -3.46f));
            Get<ItemHolder>("PlugNode").allowItemPlacement = false;
        });
        var battery = Get<BatteryPowerSource>("Battery");
        var plug = Get<ItemHolder>("PlugNode");
        // The charger is powered from the start, so by now the battery holds one charge and its
        // charged loop has posted.
        int loops = Play.Posted("Play_BatteryChargedLoop");
        Assert.True(battery.numCharges == 1 && loops > 0);

        Arrive("BatteryNode");
        // With a pick-up trigger set, the battery is still on its holder until the animation event
        // below arrives.
        Assert.True(Sam.animator.GetBool("PickUp") && Get<ItemHolder>("BatteryNode").HasItem());
        // Sends the event the PickUp animation would raise, which moves the battery to the hand.
        Sam.SendMessage("AttachItemToCarryBone");
        Assert.Same(Sam.rightHand, battery.transform.parent);
        // Lifting the battery unhooks it from the charger's outputs.
        Assert.DoesNotContain(battery, Get<BatteryCharger>("BatteryNode").powerOutputs);

        // The first trip to the plug is refused while placement is off. The second, after
        // placement is allowed, succeeds in the shorter 3 s wait.
        Arrive("PlugNode");
        Assert.False(plug.HasItem());
        plug.allowItemPlacement = true;
        Arrive("PlugNode", 3f);
        // The town lights, but FarTown is still dark, so the level is not won.
        Assert.True(Town && !LevelManager.Inst.isWon);

        // A tap at the plug while the player stands there empty-handed lifts the battery again,
        // and the event completes the lift.
        Arrive("PlugNode", 0.5f);
        Sam.SendMessage("AttachItemToCarryBone");
        Play.Wait(2f);
        // Lifting it off the plug clears its outputs, turns the plug and town off and spends its
        // one charge, so numCharges falls to 0.
        Assert.Empty(battery.powerOutputs);
        Assert.False(Get<PowerSource>("PlugNode").IsPowered || Town || battery.numCharges > 0);
        Assert.Contains(AkSoundEngine.Stopped, e => e.eventName == "Play_BatteryChargedLoop");

        // Back on the charger it recharges to 1 and posts the loop again, so the posted count
        // rises past its first value.
        Arrive("BatteryNode");
        Assert.True(battery.numCharges == 1 && Play.Posted("Play_BatteryChargedLoop") > loops);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABatteryWithNoChargedLoopStillChargesOnItsCharger()
    {
        // Same charger setup, but with no charged-loop sound; charging must still reach one charge
        // without throwing.
        Level(() =>
        {
            Get<BatteryPowerSource>("Battery").numCharges = 0;
            Get<Battery>("Battery").BatteryChargedLoop = null;
            F("BatteryNode").AddComponent<BatteryCharger>().startPowered = true;
        });
        Assert.Equal(1, Get<BatteryPowerSource>("Battery").numCharges);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PowerPassesOnAfterItsDelayAndGoesDarkOnlyWithTheLastInput()
    {
        // Gate animator with two states switched by the "Open" bool.
        Level(() =>
        {
            var gate = Add<Animator>("GateAnim", O("Gate"));
            gate.AddState("ClosedGate", 0.5f);
            gate.AddState("OpenGate", 0.5f);
            gate.AddTransition("ClosedGate", "OpenGate", AnimatorCondition.If("Open"));
            gate.AddTransition("OpenGate", "ClosedGate", AnimatorCondition.IfNot("Open"));
            var door = F("Gate");
            // Powering the door should open the gate and post its sound once.
            door.AddComponent<DoorNode>().DoorOpenEvent = Scenes.Sound(door, "Play_GateOpen");
            door.AddComponent<DoorPowerSource>().powerOnDelay = 0.5f;
            var gizmo = Power<GizmoPowerSource>("Gizmo", 0.5f);
            gizmo.gameObject.AddComponent<BoxCollider>();
            // A power line along a 4-unit spline, with prefabs for its on and off look and protons
            // that travel it.
            var line = Power<PowerLinePowerSource>("Line", 0.5f);
            var spline = line.gameObject.AddComponent<Spline>();
            Add<SplineNode>("From", line.gameObject);
            Add<SplineNode>("To", line.gameObject, new Vector3(4f, 0f, 0f));
            line.powerOnLine = Engine.Prefab(() => O("OnLine")).AddComponent<LineRenderer>();
            line.powerOffLine = Engine.Prefab(() => O("OffLine")).AddComponent<LineRenderer>();
            line.gameObject.AddComponent<RenderLineAcrossSpline>().spline = spline;
            var protons = line.gameObject.AddComponent<SpawnProtonOnSpline>();
            protons.spline = spline; protons.prefab = Engine.Prefab(() => Add<SplineAnimator>("Proton").gameObject);
            // The hub feeds the door, the gizmo and the line. It also carries a TownNode, so its
            // lit state shows as bPowered once power has gone through.
            var hub = Power<PowerSource>("Hub", 0.5f, door.GetComponent<DoorPowerSource>(), gizmo, line);
            hub.gameObject.AddComponent<TownNode>();
            Add<ToggleGlow>("HubGlow", hub.gameObject).GlowGameObjects = new[] { Mesh("Glow", hub.gameObject).gameObject };
            // The lamp has no delay and two glow slots; the test destroys GlowA before powering
            // it.
            var lamp = Power<PowerSource>("Lamp", 0f).gameObject;
            Add<ToggleGlow>("LampGlow", lamp).GlowGameObjects = new[] { Mesh("GlowA", lamp).gameObject, Mesh("GlowB", lamp).gameObject };
            // Two feeds into one hub, so the hub stays on until the last one goes off.
            Power<PowerSource>("FeedA", 0.5f, hub);
            Power<PowerSource>("FeedB", 0.5f, hub);
        });
        PowerSource hubPower = Get<PowerSource>("Hub"), a = Get<PowerSource>("FeedA"), b = Get<PowerSource>("FeedB"), lampPower = Get<PowerSource>("Lamp");
        var hubTown = Get<TownNode>("Hub");
        var glow = Get<MeshRenderer>("Glow");
        // Counts the hub's on and off events to prove one switch each way, however many inputs
        // change.
        int ons = 0, offs = 0;
        hubPower.OnPowerSourceOn += () => ons++;
        hubPower.OnPowerSourceOff += () => offs++;
        Assert.False(glow.enabled);
        // Destroyed before the lamp is powered, so ToggleGlow must skip a slot whose object is
        // gone.
        UObject.Destroy(F("GlowA"));
        Play.Wait(0.1f);
        lampPower.TurnOnPower(lampPower);

        a.TurnOnPower(a);
        b.TurnOnPower(b);
        Play.Wait(0.8f);
        // At 0.8 s after the feeds turn on, the hub reports power but its town has not yet gone
        // on.
        Assert.True(hubPower.IsPowered && !hubTown.bPowered);
        Play.Wait(1.2f);
        // By 2 s the town is on, the on event fired once, and the hub glow has faded fully in: an
        // alpha above 0.99 checks the end of the fade.
        Assert.True(hubTown.bPowered && ons == 1 && glow.enabled && glow.material.color.a > 0.99f && Get<MeshRenderer>("GlowB").enabled);
        Assert.True(Get<Animator>("GateAnim").GetBool("Open") && Play.Posted("Play_GateOpen") == 1 && Get<BoxCollider>("Gizmo").enabled);
        // Powered, the line shows only its on copy.
        Assert.True(F("OnLine(Clone)") && !F("OffLine(Clone)"));
        Play.Wait(2f);
        // Protons appear after a further 2 s; the hub town alone does not win the level.
        Assert.True(F("Proton(Clone)") && !LevelManager.Inst.isWon);

        // One of two inputs off: the hub stays lit and no off event fires.
        a.TurnOffPower();
        Play.Wait(2f);
        Assert.True(hubTown.bPowered && offs == 0);

        // The last input off puts out the town, the glow, the gate, the gizmo collider and the
        // protons, with exactly one off event.
        b.TurnOffPower();
        Play.Wait(2f);
        Assert.False(hubTown.bPowered || glow.enabled || Get<Animator>("GateAnim").GetBool("Open") || Get<BoxCollider>("Gizmo").enabled);
        Assert.True(offs == 1 && F("OffLine(Clone)") && !F("Proton(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A glow skips an empty slot, and a quick re-plug during its fade-out leaves it lit.</summary>
    [Fact]
    public void GlowSkipsAnEmptySlotAndStaysLitWhenRepoweredDuringItsFadeOut()
    {
        // A glow list whose first slot is null, then power off and back on within 0.1 s, while the
        // fade-out runs.
        Level(() =>
        {
            var lamp = Power<PowerSource>("Lamp", 0f).gameObject;
            Add<ToggleGlow>("LampGlow", lamp).GlowGameObjects = new[] { null, Mesh("Glow", lamp).gameObject };
        });
        var lamp = Get<PowerSource>("Lamp");
        var glow = Get<MeshRenderer>("Glow");
        Assert.False(glow.enabled);
        lamp.TurnOnPower(lamp);
        Play.Wait(1f);
        lamp.TurnOffPower();
        Play.Wait(0.1f);
        lamp.TurnOnPower(lamp);
        Play.Wait(1f);
        // After the quick re-plug the glow ends lit, not left dark by the fade-out that was cut
        // short.
        Assert.True(lamp.IsPowered && glow.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SolarSpearDeploysOnItsSourceAndPowersOnlyInTheSunRays()
    {
        Level(() =>
        {
            // A solar stand below the start, with the spear as the item the player starts with.
            Stand("SpearNode", IT.SolarPanel);
            StartItem<SolarSpear>(IT.SolarPanel, g =>
            {
                g.AddComponent<SphereCollider>().radius = 0.2f;
                var spear = g.AddComponent<SolarSpearPowerSource>().GetComponent<SolarSpear>();
                spear.solarPanel = Add<SolarPanelFollowSun>("Panel", g).gameObject;
                // A 30° tilt that the panel must keep when placed.
                spear.solarPanel.transform.localEulerAngles = new Vector3(0f, 0f, 30f);
                spear.absorbingFX = O("Absorbing", g);
                spear.sparksFX = O("Sparks", g);
                spear.glintFX = O("Glint", g);
                spear.glowFX = O("GlowFX", g);
            });
            // Sun rays with a material whose colour the state changes.
            var rays = F("SunRays").AddComponent<SunRayStates>();
            rays.sunRayMaterial = Get<MeshRenderer>("SunRaysMesh").sharedMaterial = Mat(Color.white); rays.invitingColor = Color.red;
            rays.successColor = Color.green;
            Add<BoxCollider>("SunBeam", F("SunRays")).isTrigger = true;
            // The stand's spot (0,-3,-4) turned 50° about x. With the world at the origin, turning
            // the world by the same angle brings the stand into this trigger.
            F("SunBeam").transform.position = Quaternion.Euler(50f, 0f, 0f) * new Vector3(0f, -3f, -4f);
            // A sun edge capsule of height 4 at z = 30; the Lit material receives a radius value
            // from it.
            Add<CapsuleCollider>("SunEdge", null, new Vector3(0f, 0f, 30f)).height = 4f;
            Mesh("Lit", null).gameObject.AddComponent<LitBySunEdge>().Sun = F("SunEdge").AddComponent<SunEdge>();
        });
        var spear = One<SolarSpear>();
        // The panel does not follow the sun while the spear is carried.
        Assert.False(spear.solarPanel.GetComponent<SolarPanelFollowSun>().enabled);

        // On placement the spear sits under the stand's visual, the panel starts following and
        // sparks show. The town stays off because the stand is out of the beam, and the rays turn
        // away from white.
        Arrive("SpearNode", 2f);
        Assert.Same(F("SpearNodeVisual").transform, spear.transform.parent);
        Assert.True(spear.solarPanel.GetComponent<SolarPanelFollowSun>().enabled && spear.sparksFX.activeSelf && !Town);
        Assert.Equal(30f, spear.solarPanel.transform.localEulerAngles.z, 1);
        Assert.NotEqual(Color.white, Get<MeshRenderer>("SunRaysMesh").sharedMaterial.color);
        var rays = F("SunRays").GetComponent<SunRayStates>();
        // A disable and re-enable of the rays, after which setting Success must still recolour
        // their material green.
        rays.enabled = false; rays.enabled = true;   // the rays keep showing their colours after a re-enable
        rays.SetSunState(SunRayStates.SunStates.Success);
        Play.Wait(1f);
        Assert.Equal(Color.green, Get<MeshRenderer>("SunRaysMesh").sharedMaterial.color);
        Assert.Equal(4f, Get<MeshRenderer>("Lit").sharedMaterial.GetFloat("_SunCylinderBoundingSphereRadiusSquared"), 3);

        // Turns the stand into the beam: the spear powers and the town lights. Turning back puts
        // the town out again.
        world.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        Play.Wait(2f);
        Assert.True(spear.GetComponent<PowerSource>().IsPowered && Town);
        world.transform.rotation = Quaternion.identity;
        Play.Wait(2f);
        Assert.False(Town);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Wind on the world at an object, blowing along its right: into a turbine there, which faces its left.</summary>
    static GameObject Wind(string n, Transform at)
    {
        // The cone sits on the world at the object's position, blowing along that object's right,
        // with a 0.6-unit trigger box.
        var wind = Add<WindCone>(n, world, at.position);
        wind.LocalSpaceWindDirection = at.right;
        var box = wind.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * 0.6f;
        return wind.gameObject;
    }

    /// <summary>The second level with a wind stand below the start and a turbine as the start item.</summary>
    static void WindLevel()
    {
        // The wind is placed on the stand itself, so a turbine placed there is inside the cone.
        Level(() =>
        {
            Wind("Wind", Stand("WindNode", IT.WindTurbine).transform);
            StartItem<WindTurbine>(IT.WindTurbine, g =>
            {
                g.AddComponent<SphereCollider>().radius = 0.2f;
                // The fan's spin is what the tests read as isSpinning and velocity.
                g.AddComponent<WindTurbinePowerSource>().GetComponent<WindTurbine>().fan = Add<FanSpin>("Fan", g);
            });
        });
    }

    [Fact]
    public void WindTurbinePowersOnlyWhenPlacedFacingTheWindForItsChargeTime()
    {
        // A gust around the turbine while it is still carried: after 4 s there is neither power
        // nor spin, so wind on a carried turbine does nothing.
        WindLevel();
        var turbine = One<WindTurbinePowerSource>();
        var fan = turbine.GetComponent<WindTurbine>().fan;
        var gust = Wind("Gust", turbine.transform);
        Play.Wait(4f);
        Assert.False(turbine.IsPowered || fan.isSpinning);
        // Moves the gust far away so it plays no part once the turbine is placed.
        gust.transform.position = Vector3.one * 50f;

        // On placement the fan spins at once, but power needs the further charge time: off after 3
        // s, on after 3 s more.
        Arrive("WindNode", 3f);
        Assert.Same(F("WindNodeVisual").transform, turbine.transform.parent);
        Assert.True(fan.isSpinning && !turbine.IsPowered);
        Play.Wait(3f);
        Assert.True(turbine.IsPowered && fan.velocity > 0f && Town);

        // Turning the stand's visual 90° about y turns the turbine out of the wind, and spin,
        // power and town all stop.
        F("WindNodeVisual").transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        Play.Wait(2f);
        Assert.False(turbine.IsPowered || fan.isSpinning || Town);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A cone with two overlapping colliders keeps blowing while the turbine is inside either.</summary>
    [Fact]
    public void WindTurbineKeepsTheWindWhileInsideAnotherColliderOfTheCone()
    {
        // The turbine is placed and powered, then the cone gets a second, 4-unit trigger.
        WindLevel();
        Arrive("WindNode", 6f);
        Assert.True(One<WindTurbinePowerSource>().IsPowered);
        var cone = F("Wind").AddComponent<BoxCollider>();
        cone.isTrigger = true;
        cone.size = Vector3.one * 4f;
        Play.Wait(0.1f);
        // Moves the first box 5 units off, so the turbine is now only inside the second one.
        F("Wind").GetComponent<BoxCollider>().center = Vector3.one * 5f;
        Play.Wait(1f);
        // Leaving one collider of the cone while inside another keeps the wind and the power.
        Assert.True(One<WindTurbinePowerSource>().IsPowered && Town);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// One character per pip in order, "1" for active: "1000" means only the first pip shows.
    /// </summary>
    static string Pips() { return string.Concat(Get<TogglePips>("Pips").allPips.Select(p => p.activeSelf ? "1" : "0")); }

    [Fact]
    public void WastePelletsPowerThePlantAtTheThirdAndAResetShowsTheFirstPip()
    {
        GameObject pellet = null;
        Level(() =>
        {
            // Same spot below the start, with a waste holder whose node source feeds the town.
            var node = Node<NavNode>("WasteNode", new Vector3(0f, -3f, -4f)).gameObject;
            var holder = node.AddComponent<WasteToEnergyHolder>();
            holder.PickupItemType = IT.WasteToEnergy;
            node.AddComponent<PowerSource>().powerOutputs.Add(Get<PowerSource>("TownNode"));
            var waste = Add<WasteToEnergy>("Plant", node);
            waste.gameObject.AddComponent<Animator>();
            waste.gameObject.AddComponent<WasteToEnergyPower>();
            waste.wasteAddStartEffects.EventSound = Scenes.Sound(waste.gameObject, "Play_WasteAdd");
            waste.doorCloseFXPrefab = Asset("DoorFX");
            Add<WasteToEnergyAnimTriggers>("PlantAnim", waste.gameObject);
            waste.billboardPips = Add<TogglePips>("Pips", waste.gameObject);
            // Four pips, all hidden at build time, so "1000" after the start shows that the plant
            // set its first pip itself.
            waste.billboardPips.allPips = Enumerable.Range(0, 4).Select(n => O("Pip" + n, waste.billboardPips.gameObject)).ToArray();
            foreach (GameObject pip in waste.billboardPips.allPips) pip.SetActive(false);
            // The holder starts filled with the plant, so it reports HasItem from the start.
            holder.Item = waste;
            // The start pellet; later pellets are copies of this prefab.
            pellet = StartItem<WastePellet>(IT.Waste, g => { });
            pellet.GetComponent<WastePellet>().wasteGrindedEffects.EventSound = Scenes.Sound(pellet, "Play_Grind");
        });
        var holder = Get<WasteToEnergyHolder>("WasteNode");
        var plant = Get<WasteToEnergyPower>("Plant");
        Assert.Equal("1000", Pips());
        // While locked, arriving with a pellet adds no waste and the pellet stays in hand.
        holder.SendMessage("OnTutorialLock");
        Arrive("WasteNode");
        Assert.True(Play.Posted("Play_WasteAdd") == 0 && Sam.rightHand.GetComponentInChildren<WastePellet>());

        holder.SendMessage("OnTutorialUnlock");
        // Trips 1 to 3 each add one pellet. Trip 1 uses the pellet still in hand; trips 2 and 3
        // are given a new copy. Each deposit is finished by the holder event. Power comes on only
        // at the third pellet. The fourth trip adds nothing, so the add count stays at 3.
        for (int n = 1; n <= 4; n++)
        {
            if (n > 1) Sam.GiveItem(((GameObject)UObject.Instantiate(pellet)).GetComponent<ItemToCarry>());
            Arrive("WasteNode", n < 4 ? 1f : 3f);
            if (n == 4) break;
            Assert.True(Play.Posted("Play_WasteAdd") == n && Sam.animator.GetBool("WasteToEnergyDeposit"));
            // Sends the event the deposit animation would raise, which grinds the pellet.
            Sam.SendMessage("AttachItemToHolder");
            Play.Wait(0.1f);
            Assert.True(!Sam.rightHand.GetComponentInChildren<WastePellet>() && Play.Posted("Play_Grind") == n && plant.GetWasteCount() == n && plant.IsPowered == (n == 3));
        }
        // After three pellets only the last pip shows.
        Assert.Equal("0001", Pips());
        Assert.True(Town && Play.Posted("Play_WasteAdd") == 3 && holder.HasItem());

        // The door-close event spawns its effect as a child of the holder.
        F("PlantAnim").SendMessage("OnDoorClose");
        Assert.Same(holder.transform, F("DoorFX(Clone)").transform.parent);
        // A reset turns the plant and town off and shows the first pip again.
        plant.ResetWasteCount();
        Play.Wait(2f);
        Assert.False(plant.IsPowered || Town);
        Assert.Equal("1000", Pips());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CarbonLeverTogglesPowerOnADragLongerThanItsThresholdAndTheGrateCloses()
    {
        Level(() =>
        {
            // The lever stands on its own stand. The node's source also feeds the grate, which
            // closes after its 0.5 s delay.
            var node = Stand("CarbonNode", IT.CarbonCapture);
            var grate = Power<CarbonGrate>("Grate", 0.5f);
            grate.grateOpenEffects = new EventEffects();
            Add<Animator>("GrateAnim", grate.gameObject);
            node.GetComponent<PowerSource>().powerOutputs.Add(grate);
            var lever = Add<Animator>("CarbonCapture", node.gameObject).gameObject;
            lever.AddComponent<SphereCollider>().radius = 0.5f;
            // The holder starts holding the lever, so it is part of the stand from the start.
            node.GetComponent<ItemHolder>().Item = lever.AddComponent<CarbonCapturePowerSource>().GetComponent<CarbonCapture>();
        });
        var lever = Get<CarbonCapturePowerSource>("CarbonCapture");
        Assert.True(lever.GetComponent<Collider>().enabled);
        // A 150-pixel drag is under the threshold: no pull and no power.
        Play.Do("drag CarbonCapture 150 0");
        Play.Wait(1f);
        Assert.False(lever.GetComponent<Animator>().GetBool("PullLever") || lever.IsPowered);

        // A 250-pixel drag sets the trigger at once. Power follows 0.5 s later, and the grate
        // closes after a further 1.5 s.
        Play.Do("drag CarbonCapture 250 0");
        Assert.True(lever.GetComponent<Animator>().GetBool("PullLever") && !lever.IsPowered);
        Play.Wait(0.5f);
        Assert.True(lever.IsPowered && !Get<Animator>("GrateAnim").GetBool("Close"));
        Play.Wait(1.5f);
        Assert.True(Get<CarbonGrate>("Grate").IsPowered && Get<Animator>("GrateAnim").GetBool("Close"));

        // A 250-pixel drag along the other axis toggles the power back off.
        Play.Do("drag CarbonCapture 0 -250");
        Play.Wait(1f);
        Assert.False(lever.IsPowered);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The second level with a pump in a shed and a treatment plant on a node below the start.</summary>
    static void WaterLevel()
    {
        Level(() =>
        {
            // (3,-3,-2.646) is also at radius 5, since 9 + 9 + 7 = 25, so the shed lies on the
            // same sphere as the water node.
            var shed = Node<NavNode>("ShedNode", new Vector3(3f, -3f, -2.646f));
            var node = Node<NavNode>("WaterNode", new Vector3(0f, -3f, -4f)).gameObject;
            Holder(node.transform, IT.WaterTreatment);
            var drain = Power<WaterDrain>("Drain", 0.5f);
            drain.grateOpenEffects = new EventEffects { EventSound = Scenes.Sound(drain.gameObject, "Play_DrainOpen") };
            Add<Animator>("DrainAnim", drain.gameObject);
            var water = Power<WaterPowerSource>("Water", 0f);
            // The water starts empty and fills once the always-on Spring feeds it.
            water.animator = water.gameObject.AddComponent<Animator>(); water.animationTrigger = "Fill"; water.isWaterEmptyOnStart = true;
            var plant = node.AddComponent<WaterTreatmentPlantPowerSource>();
            plant.powerOnDelay = 0.5f;
            plant.powerOutputs.Add(drain);
            // The plant's water mesh starts on the white end of a white-to-blue blend.
            plant.waterSource = water; plant.transitionMaterials = new[] { Blend(Color.white, Color.blue) };
            plant.waterObjects = new[] { Mesh("PlantWater", node, plant.transitionMaterials[0].startMaterial).gameObject };
            Power<PowerSource>("Spring", 0.5f, water).startPowered = true;
            // The pump starts in the shed's holder, so the test carries it from there to the water
            // node.
            var pump = Add<WaterTreatmentPowerSource>("WaterTreatment", shed.gameObject).GetComponent<WaterTreatment>();
            pump.gameObject.AddComponent<Animator>();
            pump.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
            pump.PumpWaterTreatmentParticles = Add<ParticleSystem>("Spray", pump.gameObject); pump.pumpAnimTriggerName = "Pump";
            pump.DefaultHeldLocalScale = Vector3.one;
            Holder(shed, IT.WaterTreatment).Item = pump;
        });
    }

    [Fact]
    public void WaterPumpWorksOnlyInWaterAndPowersTheDrainAfterItsPumps()
    {
        WaterLevel();
        var pump = Get<WaterTreatment>("WaterTreatment");
        var node = Get<NavNode>("WaterNode");
        PowerSource spring = Get<PowerSource>("Spring"), drain = Get<WaterDrain>("Drain");
        var tint = Get<MeshRenderer>("PlantWater").sharedMaterial;
        // Picks up the pump in the shed and places it at the water node; placing it enables its
        // collider and blocks walking on the node.
        Arrive("ShedNode");
        Arrive("WaterNode");
        Assert.Same(F("WaterNodeVisual").transform, pump.transform.parent);
        Assert.True(pump.GetComponent<Collider>().enabled && !node.canNavigate);
        // Each tap is one pump, and the tint's red falls as 1 - n/3: 0.667, 0.333, 0. No power
        // comes on before the third.
        for (int n = 1; n <= 3; n++)
        {
            Assert.False(pump.GetComponent<PowerSource>().IsPowered);
            Play.Do("tap WaterTreatment");
            Play.Wait(0.5f);
            Assert.True(pump.numPumps == n && Mathf.Abs(1f - n / 3f - tint.color.r) < 0.01f);
        }
        // After the third pump the drain powers, opens and posts its sound once.
        Play.Wait(1f);
        Assert.True(drain.IsPowered && Get<Animator>("DrainAnim").GetBool("Open") && Play.Posted("Play_DrainOpen") == 1);

        // With the water gone, the pump's collider and spray stop, the drain closes and the node
        // can be walked on again.
        spring.TurnOffPower();
        Play.Wait(2f);
        Assert.False(pump.GetComponent<Collider>().enabled || pump.PumpWaterTreatmentParticles.enableEmission || drain.IsPowered);
        Assert.True(node.canNavigate && Get<Animator>("DrainAnim").GetBool("Close"));

        // With a lift trigger set, the tap at the node only starts the pick-up. Water returning
        // meanwhile restarts the spray and blocks the node.
        pump.pickupAnimTriggerName = "Lift";
        Arrive("WaterNode", 1f);
        spring.TurnOnPower(spring);
        Play.Wait(1f);
        Assert.True(pump.PumpWaterTreatmentParticles.enableEmission && !node.canNavigate);
        // The carry-bone event finishes the lift: the pump is in hand, its collider is off and the
        // node is free.
        Sam.SendMessage("AttachItemToCarryBone");
        Play.Wait(0.1f);
        Assert.True(pump.transform.parent == Sam.rightHand && !pump.GetComponent<Collider>().enabled && node.canNavigate);

        // Destroying the pump must remove its handler from the scene manager's unload event.
        UObject.Destroy(pump.gameObject);
        Play.Wait(0.1f);
        Assert.DoesNotContain(SceneManager.Inst.onSceneUnLoadStarted.GetInvocationList(), d => d.Target == (object)pump);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Out of water the pump's own power goes off with the plant's, so pumping again restores both.</summary>
    [Fact]
    public void WaterPumpPowersThePlantAgainAfterItsWaterReturns()
    {
        // Pumps three times, drains the water, refills it, then pumps once more.
        WaterLevel();
        PowerSource spring = Get<PowerSource>("Spring"), plant = Get<WaterTreatmentPlantPowerSource>("WaterNode");
        Arrive("ShedNode");
        Arrive("WaterNode");
        for (int n = 0; n < 3; n++) { Play.Do("tap WaterTreatment"); Play.Wait(0.5f); }
        Play.Wait(1f);
        spring.TurnOffPower();
        Play.Wait(2f);
        spring.TurnOnPower(spring);
        Play.Wait(1f);
        Play.Do("tap WaterTreatment");
        Play.Wait(2f);
        // One pump after the water returns is enough to restore both the plant and the drain.
        Assert.True(plant.IsPowered && Get<WaterDrain>("Drain").IsPowered);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PoweredCleanUpRegionFiresEveryTriggerAndBlendsItsMaterials()
    {
        Level(() =>
        {
            // The region waits 0.5 s after the Switch's own 0.5 s delay. Its one material blends
            // white to green on every mesh that shares the start material.
            var region = Power<CleanUpRegion>("Region", 0.5f);
            Power<PowerSource>("Switch", 0.5f, region);
            GameObject stuff = O("Stuff"), flowers = O("Flowers");
            region.cleanUpObjects = new List<GameObject> { stuff };
            region.regionMaterials = new List<MaterialTransition> { Blend(Color.white, Color.green) };
            Mesh("Ground", stuff, region.regionMaterials[0].startMaterial);
            Mesh("Petals", flowers, region.regionMaterials[0].startMaterial);
            // Flowers start hidden, and the Bloom trigger should show them.
            flowers.SetActive(false);
            Add<SetActiveGameObjectOnTrigger>("Bloom", stuff).target = flowers;
            var tree = Add<TreeTransition>("Tree", stuff);
            Mesh("Crown", tree.gameObject).enabled = false;
            // With no random delay and a 100% dove chance, the tree grows and spawns its doves and
            // leaves every time.
            tree.maxRandomDelay = 0f; tree.percentChanceDovesSpawn = 100f; tree.DoveParticlePrefab = Asset("Doves");
            tree.GrowSpawnObjects = new[] { Asset("Leaves") };
            var shrink = Add<ShrinkAndDestroy>("Shrink", stuff);
            shrink.target = O("Rock", stuff); shrink.maxDelay = 0f;
            shrink.startSpawnPrefabs = new List<GameObject> { Asset("Dust") };
            shrink.deathSpawnPrefabs = new List<GameObject> { Asset("Rubble") };
            // The smog sprite fades and then destroys itself, so "Smog" is gone by the end.
            Add<SpriteRenderer>("Smog", stuff).gameObject.AddComponent<FadeImageOnWin>().destoryOnFadeout = true;
            Add<Light>("Lamp", stuff).gameObject.AddComponent<ChangeLightColorOnWin>().color = Color.blue;
            var ice = Add<IceShellCleanUpTrigger>("Ice", stuff);
            ice.iceShell = Mesh("Shell", stuff).gameObject; ice.iceShell.transform.localScale = Vector3.one * 0.1f;
            ice.waterObjects = new[] { Mesh("Pond", stuff).gameObject }; ice.waterMaterialTransition = Blend(Color.white, Color.cyan);
            // The Smoke parent disables the emission of the Fumes system under it.
            Add<ParticleSystem>("Fumes", O("Smoke", stuff)).transform.parent.gameObject.AddComponent<SetParticlesOnWin>().particleBehavior = SetParticlesOnWin.Mode.disable;
            Add<SpawnGameObject>("Vent", stuff).spawnObject = Asset("Steam");
            var moss = Add<BlendMaterialProperties>("Moss", stuff);
            moss.materialTransition = Blend(Color.black, Color.red);
            Mesh("MossMesh", moss.gameObject, moss.materialTransition.startMaterial);
            var bird = Add<PlayAnimTrigger>("Bird", stuff);
            bird.animator = bird.gameObject.AddComponent<Animator>(); bird.triggerName = "Fly";
        });
        var power = Get<PowerSource>("Switch");
        Assert.False(Get<MeshRenderer>("Crown").enabled);
        // By 1.2 s the tree crown shows and the bird trigger is set. By 4.2 s every trigger has
        // finished.
        power.TurnOnPower(power);
        Play.Wait(1.2f);
        Assert.True(Get<MeshRenderer>("Crown").enabled && Get<Animator>("Bird").GetBool("Fly"));
        Play.Wait(3f);
        // The clone of the start material is now green and shared by Ground and Petals, so one
        // material change recoloured both meshes.
        var clean = Get<CleanUpRegion>("Region").regionMaterials[0].GetStartMaterialClone();
        Assert.Equal(Color.green, clean.color);
        Assert.True(Get<MeshRenderer>("Ground").sharedMaterial == clean && Get<MeshRenderer>("Petals").sharedMaterial == clean);
        Assert.True(F("Doves(Clone)") && F("Leaves(Clone)") && F("Dust(Clone)") && F("Rubble(Clone)") && !F("Rock") && !F("Smog"));
        Assert.True(F("Tree").transform.localScale == Vector3.one && F("Shell").transform.localScale == Vector3.one && Get<MeshRenderer>("Shell").enabled);
        Assert.Equal(Color.blue, Get<Light>("Lamp").color);
        Assert.Equal(Color.cyan, Get<MeshRenderer>("Pond").sharedMaterial.color);
        Assert.Equal(Color.red, Get<MeshRenderer>("MossMesh").sharedMaterial.color);
        Assert.False(Get<ParticleSystem>("Fumes").enableEmission || Get<ParticleSystem>("Steam(Clone)").enableEmission);
        // Turning the power off does not bring the region back: it still reports powered 2 s
        // later.
        power.TurnOffPower();
        Play.Wait(2f);
        Assert.True(Get<CleanUpRegion>("Region").IsPowered);
        Assert.Empty(Engine.Exceptions);
    }

    // A clean-up region over a new object, powered straight away.
    static GameObject Region(string n)
    {
        // No delay and powered at start, so clean-up runs as the level opens. The returned object
        // is the one cleaned up.
        var region = Power<CleanUpRegion>("Region", 0f);
        region.regionMaterials = new List<MaterialTransition> { Blend(Color.white, Color.green) };
        region.cleanUpObjects = new List<GameObject> { O(n) };
        region.startPowered = true;
        return region.cleanUpObjects[0];
    }

    // Particles with a child system that lives longer.
    static GameObject Systems(string n, float life)
    {
        // Root lifetime 0.5 s, with a child trail that lasts life seconds, so the longest system
        // is the child.
        return Engine.Prefab(() => { var p = Add<ParticleSystem>(n); p.startLifetime = 0.5f; Add<ParticleSystem>(n + "Trail", p.gameObject).startLifetime = life; return p.gameObject; });
    }

    /// <summary>Clean-up stops every system of a spawned copy; a tap ping lasts as long as its longest system.</summary>
    [Fact]
    public void CleanUpStopsEverySpawnedSystemAndATapPingLastsItsLongestSystem()
    {
        Level(() =>
        {
            // The steam is spawned inside the region. The ping uses systems of 0.5 s and 2 s.
            Add<SpawnGameObject>("Vent", Region("Stuff")).spawnObject = Systems("Steam", 5f);
            Get<UserTapPing>("LevelManager").ValidTapParticle = Systems("Ping", 2f);
        });
        // Both the spawned root and its child trail have stopped; the child keeps its name because
        // only the root is cloned.
        Assert.False(Get<ParticleSystem>("Steam(Clone)").enableEmission || Get<ParticleSystem>("SteamTrail").enableEmission);
        // The ping outlives its 0.5 s root, still there at 1 s, and is gone by 2.5 s, once its 2 s
        // trail is done.
        Arrive("PlugNode", 1f);
        Assert.True(F("Ping(Clone)"));
        Play.Wait(1.5f);
        Assert.False(F("Ping(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A shrink fires the triggers it spawns, not a child trigger the region already fired.</summary>
    [Fact]
    public void ShrinkCleansUpWhatItSpawnsButNotAChildTheRegionFired()
    {
        Level(() =>
        {
            // A shrink spawns sparks that disable their emission on win, and a child shrink,
            // Pebble, spawns dust.
            var shrink = Add<ShrinkAndDestroy>("Shrink", Region("Stuff"));
            shrink.target = O("Rock", shrink.gameObject); shrink.maxDelay = 0f;
            var sparks = Asset("Sparks");
            sparks.AddComponent<SetParticlesOnWin>().particleBehavior = SetParticlesOnWin.Mode.disable;
            shrink.startSpawnPrefabs = new List<GameObject> { sparks };
            shrink.deathSpawnPrefabs = new List<GameObject>();
            var pebble = Add<ShrinkAndDestroy>("Pebble", shrink.gameObject);
            pebble.target = O("Stone", pebble.gameObject); pebble.maxDelay = 0f;
            pebble.startSpawnPrefabs = new List<GameObject> { Asset("Dust") };
            pebble.deathSpawnPrefabs = new List<GameObject>();
        });
        Play.Wait(1f);
        // One Dust copy only: the child's clean-up ran once, not again through the outer shrink.
        Assert.Single(UObject.FindObjectsOfType<ParticleSystem>(), p => p.name == "Dust(Clone)");
        // The spawned sparks were stopped by the win trigger the shrink fired on them.
        Assert.False(Get<ParticleSystem>("Sparks(Clone)").enableEmission);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// A spline animator one unit along x under the sweep, carrying a toggleable of type T.
    /// </summary>
    static void Crumb<T>(string n, GameObject sweep) where T : Toggleable
    {
        var crumb = Add<SplineAnimator>(n, sweep, Vector3.right).gameObject.AddComponent<T>();
        // The fields are set by reflection so one helper serves both crumb types. T must have
        // public fields named onGameObject and offGameObject, or GetField returns null and the
        // call throws.
        typeof(T).GetField("onGameObject").SetValue(crumb, O(n + "On", crumb.gameObject));
        typeof(T).GetField("offGameObject").SetValue(crumb, O(n + "Off", crumb.gameObject));
    }

    [Fact]
    public void GlowsCablesAndBeamsLightUpAndItemUseFiresItsAnimation()
    {
        Level(() =>
        {
            // The plug glow picks its material by the type of item held: blue for a solar panel,
            // red at 0.2 alpha for a battery.
            var glow = F("PlugNode").AddComponent<SetGlowColor>();
            glow.glowRenderer = Mesh("PlugGlow", glow.gameObject);
            glow.itemGlowSettings = new[] { new ItemGlowMaterialSettings { type = IT.SolarPanel, material = Mat(Color.blue) },
                new ItemGlowMaterialSettings { type = IT.Battery, material = Mat(new Color(1f, 0f, 0f, 0.2f)) } };
            // A use node holding batteries, whose altar fires "Glow" when an item is placed there.
            var use = Node<UseItemNode>("UseNode", new Vector3(0f, -3f, -4f));
            Holder(use, IT.Battery);
            var altar = Add<PlayAnimTriggerOnItemPlace>("Altar");
            altar.itemNode = use; altar.animator = altar.gameObject.AddComponent<Animator>(); altar.triggerName = "Glow";

            // A one-second sweep on a cable powered with no delay. The crumb, the proton and the
            // sign light turn on in turn as it runs.
            var sweep = Add<AnimateOnToggleables>("Sweep", Power<PowerSource>("Cable", 0f).gameObject);
            sweep.GlowGameObjects = new GameObject[0]; sweep.duration = 1f;
            sweep.gameObject.AddComponent<Spline>();
            Crumb<PowerCableBreadCrumb>("Crumb", sweep.gameObject);
            Crumb<PowerCableProton>("Proton", sweep.gameObject);
            var sign = Add<ToggleGOActive>("Sign", sweep.gameObject);
            sign.targetGO = O("SignLight", sign.gameObject);
            sign.targetGO.SetActive(false);

            // An emitter at (20,0,0) aims a three-segment beam at a receiver at (26,2,0).
            var emitter = Add<BeamEmitter>("Emitter", null, new Vector3(20f, 0f, 0f));
            emitter.MyBeam = Add<LineRenderer>("Beam", emitter.gameObject).transform;
            Add<ParticleSystem>("BeamFx", emitter.MyBeam.gameObject);
            emitter.testSphere = O("Tip", emitter.gameObject); emitter.segments = 3;
            emitter.segmentHelpers = new List<Transform>(); emitter.segmentParticles = new List<ParticleSystem>();
            emitter.TargetReceiver = Add<BeamReceiver>("Receiver", null, new Vector3(26f, 2f, 0f));
            emitter.TargetReceiver.MyTarget = emitter.TargetReceiver.transform;
        });
        // The plug already holds the battery, so it glows red, asserted here at full alpha.
        Assert.Equal(Color.red, Get<MeshRenderer>("PlugGlow").material.color);

        var sweep = Get<AnimateOnToggleables>("Sweep");
        Get<PowerSource>("Cable").TurnOnPower(Get<PowerSource>("Cable"));
        Play.Wait(0.6f);
        // At 0.6 s only the crumb is on. By 1.6 s the proton and the sign are on too and the sweep
        // is on.
        Assert.True(F("CrumbOn") && !F("CrumbOff") && !F("ProtonOn") && !F("SignLight"));
        Play.Wait(1f);
        Assert.True(F("ProtonOn") && F("SignLight") && sweep.isOn);
        // Toggling the sweep off at once turns its parts off again.
        sweep.Toggle();
        Assert.False(F("CrumbOn") || F("SignLight"));

        var emitter = Get<BeamEmitter>("Emitter");
        emitter.Powered = true;
        Play.Wait(2f);
        var line = Get<LineRenderer>("Beam").positions;
        // Five positions for three segments; after the rebuild with two segments, four.
        Assert.Equal(5, line.Count);
        for (int i = 1; i <= 3; i++)
            Assert.Equal(emitter.MyBeam.InverseTransformPoint(emitter.segmentHelpers[i].position), line[i]);
        // The arc bends up to the target above the emitter; a rebuild while unpowered keeps the tip.
        Assert.InRange((emitter.segmentHelpers[3].position - emitter.TargetReceiver.transform.position).magnitude, 0f, 0.5f);
        emitter.Powered = false; Play.Wait(0.1f);
        emitter.segments = 2; Play.Wait(0.1f);
        emitter.Powered = true; Play.Wait(2f);
        Assert.True(emitter.testSphere && Get<LineRenderer>("Beam").positions.Count == 4);

        // Picks up the battery and places it on the use node, which fires the altar's "Glow"
        // trigger.
        Arrive("BatteryNode");
        Arrive("UseNode");
        Assert.True(Get<Animator>("Altar").GetBool("Glow"));
        Assert.Empty(Engine.Exceptions);
    }
}
