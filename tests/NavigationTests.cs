/*
 * Tests touch routing, player navigation and the special nodes against a small simulated engine.
 * SmallScene builds a bare scene with a camera and touch manager. Play.Level builds a full level
 * and lets a callback add nodes to the world. Node places extra nodes on that world and links them
 * both ways. Static logs such as TouchLog.Got and Engine.Log carry what happened across frames.
 * Each test reads them after Program.Tap, Program.Drag or Play.Wait has advanced time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NavigationTests
{
    /// <summary>Records the touch messages it gets, and TouchManager's phase each frame.</summary>
    public class TouchLog : MonoBehaviour
    {
        public static List<string> Got = new List<string>();
        public static TapInfo LastTap;
        void OnDragStart(DragStartInfo i) { Got.Add(name + " start"); }
        void OnDrag(DragInfo i) { Got.Add(name + " drag"); }
        void OnDragEnd(DragEndInfo i) { Got.Add(name + " end"); }
        void OnTap(TapInfo i) { Got.Add(name + " tap"); LastTap = i; }
        /// <summary>
        /// Logs the phase of touch 0 once per frame while it is valid, so message order and phase
        /// order can be checked in one list.
        /// </summary>
        void Update() { if (TouchManager.IsTouchValid(0)) Got.Add("phase " + TouchManager.GetTouchPhase(0)); }
    }

    /// <summary>
    /// The tests tap here so the press lands on the boxes at x = y = 0 that the camera looks at
    /// head on.
    /// </summary>
    static readonly Vector2 Centre = new Vector2(640f, 360f);

    static NavNode N(string name) { return GameObject.Find(name).GetComponent<NavNode>(); }
    static Player P { get { return LevelManager.Inst.PlayerInst; } }
    static string Path() { return string.Join(",", P.CurrentPath.Select(n => n.name)); }
    /// <summary>
    /// Projects the world point through the main camera and taps the resulting pixel, so a hit test
    /// finds whatever lies under that point.
    /// </summary>
    static void TapAt(Vector3 world) { Program.Tap(Camera.main.WorldToScreenPoint(world)); }
    static readonly Vector3 EmptyGround = new Vector3(0f, 4.5f, -2.18f); // more than 3 from every node

    // A fresh engine with the touch manager, the main camera and what build adds.
    static void SmallScene(Action build)
    {
        Engine.Reset();
        Engine.Echo = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Scenes.Obj("Touch").AddComponent<TouchEventManager>();
        Scenes.Obj("Main Camera", null, new Vector3(0f, 0f, -20f), "MainCamera").AddComponent<Camera>();
        TouchLog.Got.Clear();
        // Runs before the first frame, so objects built here get the same startup frame as the
        // touch manager and camera.
        build();
        // One frame lets the new components start before the test sends input.
        Engine.Frame();
    }

    /// <summary>
    /// The camera sits at z = -20, so a smaller z puts a box nearer the camera. For example, a box
    /// at -5 is hit before one at 0.
    /// </summary>
    static GameObject Box(string name, float z, GameObject parent = null)
    {
        GameObject g = Scenes.Obj(name, parent, new Vector3(0f, 0f, z));
        g.AddComponent<BoxCollider>();
        g.AddComponent<TouchLog>();
        return g;
    }

    static T Node<T>(GameObject world, string name, Vector3 dir, params NavNode[] links) where T : NavNode
    {
        // Puts the node 5 units out from its parent along dir. For example, (0, -3, -4) normalizes
        // to (0, -0.6, -0.8) and lands at (0, -3, -4).
        GameObject g = Scenes.Obj(name, world, dir.normalized * 5f);
        // Points the node's up axis along dir, away from the world's centre, so it stands upright
        // on the surface.
        g.transform.up = dir.normalized;
        T n = g.AddComponent<T>();
        // Links go both ways, so a route can be found from either end.
        foreach (NavNode l in links) { n.ConnectedNodes.Add(l); l.ConnectedNodes.Add(n); }
        return n;
    }

    [Fact]
    public void PressesBecomeDragsOrTapsForTheReceiverUnderThem()
    {
        SmallScene(() => Box("Target", 0f));
        Vector2 at = Camera.main.WorldToScreenPoint(Vector3.zero);
        Program.Tap(at);
        // A tap arrives as drag start then drag end, each followed by a tap message. The frame's
        // phase logs come after the messages for that frame.
        Assert.Equal(new[] { "Target start", "phase BEGAN", "Target end", "Target tap", "phase ENDED" }, TouchLog.Got);
        Assert.Equal(at, TouchLog.LastTap.ScreenPosition);
        // The hit point sits on the box's camera-facing side, half a unit in front of its centre
        // at z = 0.
        Assert.Equal(-0.5f, TouchLog.LastTap.WorldPosition.z, 3);

        TouchLog.Got.Clear();
        Program.Drag(at, new Vector2(4f, 0f)); // within the 5 pixels (160 dpi / 32): still a tap
        Assert.Contains("Target tap", TouchLog.Got);
        Assert.DoesNotContain("Target drag", TouchLog.Got);

        TouchLog.Got.Clear();
        Program.Drag(at, new Vector2(40f, 0f));
        Assert.Contains("phase MOVED", TouchLog.Got);
        // Phase lines are dropped and repeats collapsed, so the order of the three message kinds
        // can be checked over several frames.
        Assert.Equal(new[] { "Target start", "Target drag", "Target end" }, TouchLog.Got.Where(s => !s.StartsWith("phase")).Distinct());
        Assert.DoesNotContain("Target tap", TouchLog.Got);

        TouchLog.Got.Clear();
        // Time is left stopped after this line. Only the absence of messages is asserted, since
        // phase lines may still appear.
        Time.timeScale = 0f; // paused: no messages
        Program.Tap(at);
        Assert.DoesNotContain(TouchLog.Got, s => !s.StartsWith("phase"));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("", "Near")]               // the nearest hit
    [InlineData("priority", "Far")]        // a higher priority beats a nearer hit
    [InlineData("priority cloak", "Near")] // nothing behind a cloak is hit
    [InlineData("priority cloaks", "Near")] // the nearest cloak counts, whatever the hits' order
    [InlineData("negative", "Near")]       // a priority below 0 on the only hit
    [InlineData("body", "Body")]           // the rigidbody's object before the collider's
    public void TheTouchGoesToTheUncloakedHighestPriorityNearestHit(string setup, string receiver)
    {
        // In the cloak case Cloak sits at z = -2, between Near at -5 and Far at 0. It hides Far,
        // so the tap goes to Near despite Far's higher priority.
        SmallScene(() =>
        {
            // The "priority cloaks" setup also matches "cloak", so both cloaks exist. BackCloak at
            // 3 sits behind Far, and Cloak at -2 still hides Far whichever hit comes first.
            if (setup.Contains("cloaks")) Box("BackCloak", 3f).AddComponent<TouchCloak>();
            GameObject body = Scenes.Obj("Body");
            body.AddComponent<TouchLog>();
            // In the body case Near becomes a child of Body, and the test expects the tap to reach
            // Body, the object holding the rigidbody.
            GameObject near = Box("Near", -5f, setup.Contains("body") ? body : null);
            // The rigidbody goes on Body after Near is parented to it. It is kinematic so it does
            // not fall during the frame.
            if (setup.Contains("body")) body.AddComponent<Rigidbody>().isKinematic = true;
            if (setup.Contains("priority")) Box("Far", 0f).AddComponent<TouchPriority>().Priority = 1;
            if (setup.Contains("cloak")) Box("Cloak", -2f).AddComponent<TouchCloak>();
            if (setup.Contains("negative")) near.AddComponent<TouchPriority>().Priority = -1;
        });
        Program.Tap(Centre);
        // Only tap lines are compared, so exactly one receiver must get the tap.
        Assert.Equal(new[] { receiver + " tap" }, TouchLog.Got.Where(s => s.EndsWith("tap")));
    }

    [Fact]
    public void ATapOnTheWorldWalksThePlayerAlongTheCheapestRoute()
    {
        Play.Level();
        Play.Do("tap BatteryNode");
        // A tap that finds a node logs the valid-tap sound event.
        Assert.True(Play.Logged("PostEvent Play_TapValid"));
        Assert.Equal("StartNode,BatteryNode", Path());
        Play.Wait(1f);
        // After 1 s at walkSpeed 1.5 the player is 1.5 units from StartNode, with tolerance to one
        // decimal place.
        Assert.Equal(1.5f, (P.transform.position - N("StartNode").transform.position).magnitude, 1); // walkSpeed 1.5
        Assert.True(P.animator.GetBool("isWalking"));
        // The player stays parented to the node it left until it reaches the next one.
        Assert.Equal("StartNode", P.transform.parent.name);

        Play.Do("tap PlugNode"); // re-routed from the next node
        // The new route starts from BatteryNode, where the player is already heading, then comes
        // back through StartNode to PlugNode.
        Assert.Equal("StartNode,BatteryNode,StartNode,PlugNode", Path());
        Play.Wait(8f);
        Assert.False(P.animator.GetBool("isWalking"));
        Assert.Equal("PlugNode", P.transform.parent.name);
        Assert.True((N("PlugNode").transform.position - P.transform.position).magnitude < 1e-3f);
        // The angle between the player's up axis and its position from the origin shows it stands
        // along the world's radius.
        Assert.True(Vector3.Angle(P.transform.up, P.transform.position) < 5f); // upright on the world
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ArrivingRunsTheNodeOnlyForItsOwnDestinationAfterTheLevelHasPannedIn()
    {
        Play.Boot();
        SceneManager.Inst.LoadScene(Scenes.Levels[1]);
        Play.Wait(1f);
        // A tap one second after loading must not change the path. The path then holds only the
        // start node.
        Play.Do("tap BatteryNode"); // still panning in: movement is off
        Assert.Equal("StartNode", Path());
        Play.Wait(4f);
        int onNode = 0;
        // The handler is added only now, so arrivals before this point are not counted.
        N("BatteryNode").onPlayerOnNode += () => onNode++;
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Assert.Equal(1, onNode);
        // Reaching BatteryNode moves its battery from the holder to the player.
        Assert.Null(GameObject.Find("BatteryNode").GetComponent<ItemHolder>().Item); // handed to the player
        Assert.NotNull(P.GetItemOfType(ItemToCarry.ItemType.Battery));
        Assert.Equal(N("BatteryNode"), P.lastNodeStoppedAt);

        TapAt(EmptyGround); // finds no node: the node under the player is not run again
        Assert.True(Play.Logged("PostEvent Play_TapInvalid"));
        Play.Wait(2f);
        // After the invalid tap and two more seconds, the count still shows one run, and the
        // player keeps its battery.
        Assert.Equal(1, onNode);
        Assert.NotNull(P.GetItemOfType(ItemToCarry.ItemType.Battery));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RoutesAndClosestNodesFollowTheirRules()
    {
        Play.Level();
        NodePathTraverser t = P.NodePathTraverser;
        NavNode start = N("StartNode"), battery = N("BatteryNode"), plug = N("PlugNode"), town = N("TownNode");
        // The only route from BatteryNode to TownNode runs through StartNode and PlugNode.
        Assert.Equal(new[] { battery, start, plug, town }, t.CheapestNodesForRoute(battery, town));
        plug.canNavigate = false;
        // With PlugNode closed no other route exists, so the result is empty rather than partial.
        Assert.Empty(t.CheapestNodesForRoute(battery, town));
        // A point near PlugNode resolves to StartNode while PlugNode is closed to navigation.
        Assert.Equal(start, t.GetClosestNodeByWorldPoint(new Vector3(-2f, -1f, -4.4f))); // plug skipped
        plug.canNavigate = true;
        Assert.Equal(town, t.GetClosestNodeByWorldPoint(town.transform.position + Vector3.up * 2.9f));
        // A node counts as close within about 3 units: 2.9 above TownNode finds it, while 3.1
        // finds nothing.
        Assert.Null(t.GetClosestNodeByWorldPoint(town.transform.position + Vector3.up * 3.1f));
        Assert.Null(t.LastDestinationNode); // the empty lookup is recorded too
    }

    [Fact]
    public void OnlyAFreePlayerIsRoutedAndAPathlessOneStartsFromTheNodeNearIt()
    {
        Play.Level();
        Play.Do("tap BatteryNode");
        // While on a moving cart the player ignores the next tap, and the earlier route stays.
        P.SetOnMovingCart(true);
        Play.Do("tap PlugNode");
        Assert.Equal("StartNode,BatteryNode", Path());
        P.SetOnMovingCart(false);
        Play.Wait(4f);

        // With an empty path the move starts from BatteryNode, where the player stopped after
        // walking there.
        P.CurrentPath.Clear();
        P.TryToMove(N("PlugNode"));
        Assert.Equal("BatteryNode,StartNode,PlugNode", Path());
        P.StartOnNewPath(new List<NavNode> { N("BatteryNode") }); // walking toward the last node
        // With one node left on its path, the player is routed from that node.
        Assert.True(P.TryToMove(N("StartNode")));
        Assert.Equal("BatteryNode,StartNode", Path());
    }

    [Fact]
    public void AGateOpensAndClosesWhenAtRestAndCutsAPathThroughIt()
    {
        DoorNode gate = null;
        Play.Level(w =>
        {
            // Node links the gate to PlugNode and BeyondNode to the gate, so BeyondNode is
            // reachable only through the gate.
            gate = Node<DoorNode>(w, "GateNode", new Vector3(-4f, 1f, -2.8f), N("PlugNode"));
            Node<NavNode>(w, "BeyondNode", new Vector3(-3.5f, 3.5f, -1.5f), gate);
            Animator a = gate.gameObject.AddComponent<Animator>();
            // Each gate animation state lasts 0.5 s. The gate is expected to be passable only once
            // the open state has played through.
            a.AddState("ClosedGate", 0.5f);
            a.AddState("OpenGate", 0.5f);
            a.AddTransition("ClosedGate", "OpenGate", AnimatorCondition.If("Open"));
            a.AddTransition("OpenGate", "ClosedGate", AnimatorCondition.IfNot("Open"));
            Scenes.Obj("Sparks", gate.gameObject).AddComponent<ParticleSystem>();
            gate.DoorOpenEvent = Scenes.Sound(gate.gameObject, "Play_GateOpen");
            gate.DoorCloseEvent = Scenes.Sound(gate.gameObject, "Play_GateClose");
            gate.gameObject.AddComponent<DoorPowerSource>();
        });
        DoorPowerSource power = gate.GetComponent<DoorPowerSource>();
        // An unpowered gate is closed to navigation.
        Assert.False(gate.CanNavigate());
        power.TurnOnPower(power);
        Play.Wait(0.2f);
        Assert.True(gate.GetComponent<Animator>().GetBool("Open"));
        Assert.True(gate.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Play.Logged("PostEvent Play_GateOpen"));
        Assert.False(gate.CanNavigate()); // still opening
        Play.Wait(0.6f);
        // At 0.8 s after power on, the 0.5 s open state has finished and the gate is passable.
        Assert.True(gate.CanNavigate());

        Play.Do("tap BeyondNode");
        Assert.Equal("StartNode,PlugNode,GateNode,BeyondNode", Path());
        power.TurnOffPower();
        Play.Wait(8f);
        Assert.True(Play.Logged("PostEvent Play_GateClose"));
        // Closing the gate cuts the route at the node before it, so the player ends at PlugNode.
        Assert.Equal("PlugNode", Path());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Sam with a kinematic head body, a scarf, feet and a footstep particle.</summary>
    static GameObject FullPlayer()
    {
        // The prefab is built once and cloned by the level, which is why the scarf and dust appear
        // later as "(Clone)" objects.
        return Engine.Prefab(() =>
        {
            GameObject g = Scenes.PlayerPrefab();
            Player player = g.GetComponent<Player>();
            player.head.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            AttachScarfToPlayer scarf = g.AddComponent<AttachScarfToPlayer>();
            // Zero amplitude and awayForce leave the scarf moved only by its pull toward the world
            // and the +x wind, which the scarf check relies on.
            scarf.amplitude = scarf.awayForce = 0f;
            scarf.ApplyWindForce = true;
            scarf.WindDirection = Vector3.right;
            scarf.WindIntensity = 1f;
            scarf.scarfPrefab = Scenes.Obj("Scarf");
            scarf.scarfPrefab.AddComponent<Rigidbody>().useGravity = false;
            scarf.scarfPrefab.AddComponent<Joint>();
            // The tip hangs 0.3 units behind the scarf root, giving a point whose motion can be
            // measured.
            Scenes.Obj("ScarfTip", scarf.scarfPrefab, new Vector3(0f, 0f, -0.3f)).AddComponent<Rigidbody>().useGravity = false;
            g.GetComponent<Animator>().SetBoneTransform(HumanBodyBones.LeftFoot, Scenes.Obj("LeftFoot", g, new Vector3(-0.2f, 0f, 0f)).transform);
            g.GetComponent<Animator>().SetBoneTransform(HumanBodyBones.RightFoot, Scenes.Obj("RightFoot", g, new Vector3(0.2f, 0f, 0f)).transform);
            g.AddComponent<PlayerFootStep>().particle = Scenes.Obj("Dust");
            return g;
        });
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)] // a target in the same world, no exit world named: the player walks on from it
    public void ATeleportDoorSinksAndMovesThePlayerOntoItsTarget(bool otherWorld)
    {
        DoorTeleportNode door = null;
        NavNode exit = null;
        GameObject world2 = null;
        Play.Level(w =>
        {
            GameObject.Find("LevelManager").GetComponent<LevelManager>().playerPrefab = FullPlayer();
            door = Node<DoorTeleportNode>(w, "TeleportNode", new Vector3(2f, 2f, -4.2f), N("StartNode"));
            Scenes.Obj("TeleportMesh", door.gameObject).AddComponent<MeshRenderer>();
            world2 = otherWorld ? Scenes.Obj("World2") : w;
            // In the same-world case the exit is linked to TownNode so the player can walk on from
            // it; in the other world it has no links.
            exit = Node<NavNode>(world2, "ExitNode", Vector3.up, otherWorld ? new NavNode[0] : new[] { N("TownNode") });
            // The exit's mesh starts hidden; the test later expects the teleport to show it.
            Scenes.Obj("ExitMesh", exit.gameObject).AddComponent<MeshRenderer>().enabled = false;
            door.targetDoorNode = exit;
            if (otherWorld) door.exitWorldTarget = world2;
        });
        Play.Do("tap TeleportNode");
        Play.Wait(3f);
        // Three seconds after the tap the player stands on the door, already in the target world.
        Assert.Equal("TeleportNode", P.transform.parent.name);
        Assert.Equal(world2, P.World);
        Play.Wait(4f);
        Assert.Equal(3f, door.transform.localPosition.magnitude, 2); // sunk by yPosOffset
        // The door stays closed to navigation after teleporting until its exit animation event
        // arrives.
        Assert.False(door.CanNavigate());
        Assert.True(exit.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.Equal(exit.transform.position, P.transform.position);
        // After teleporting, the path holds only the exit node, and the player counts as stopped
        // there.
        Assert.Equal("ExitNode", Path());
        Assert.Equal(exit, P.lastNodeStoppedAt);
        door.SendMessage("exit"); // the door's animation event
        // The door is passable again 3.5 s after its exit animation event.
        Play.Wait(3.5f);
        Assert.True(door.CanNavigate());
        if (!otherWorld)
        {
            Play.Do("tap TownNode");
            Play.Wait(6f);
            Assert.Equal("TownNode", P.transform.parent.name);
        }
        Assert.Equal(world2, P.World);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFanTurnsAQuarterOnEachArrivalAndItsSoundFollowsTheLevel()
    {
        FanNode fan = null;
        Play.Level(w =>
        {
            fan = Node<FanNode>(w, "FanNode", new Vector3(0f, -3f, -4f), N("StartNode"));
            fan.MyFan = Scenes.Obj("Fan", fan.gameObject);
            fan.StartFanEvent = Scenes.Sound(fan.gameObject, "Play_Fan");
            fan.StopFanEvent = Scenes.Sound(fan.gameObject, "Stop_Fan");
        });
        // The fan's start event is posted when the level loads, before any tap.
        Assert.True(Play.Logged("PostEvent Play_Fan"));
        Play.Do("tap FanNode");
        Play.Wait(6f);
        // Each arrival turns the fan a quarter: 90° after the first visit and 180° after the
        // second.
        Assert.Equal(90f, fan.MyFan.transform.localEulerAngles.y, 1);
        Play.Do("tap StartNode");
        Play.Wait(3f);
        Play.Do("tap FanNode");
        Play.Wait(6f);
        Assert.Equal(180f, fan.MyFan.transform.localEulerAngles.y, 1);
        Assert.False(Play.Logged("Stop_Fan"));
        SceneManager.Inst.MainMenu(); // unloading stops it while the fan is still there
        // Returning to the main menu posts the stop event while the fan is still active.
        Assert.True(Play.Logged("PostEvent Stop_Fan") && fan.gameObject.activeInHierarchy);
        Engine.Log.Clear();
        fan.gameObject.SetActive(false);
        // Turning the fan off alone posts the stop event again; the log was cleared just before.
        Assert.True(Play.Logged("PostEvent Stop_Fan"));
    }

    static DynamicLink Link(NavNode node)
    {
        // Link expects the node to already carry a Rigidbody, which it makes kinematic so the node
        // stays where the test puts it.
        DynamicLink link = node.gameObject.AddComponent<DynamicLink>();
        link.ConnectableObject = node;
        node.GetComponent<Rigidbody>().isKinematic = true;
        // below the ground, so taps still reach the world
        Scenes.Obj("Trigger", node.gameObject, new Vector3(0f, -0.6f, 0f)).AddComponent<SphereCollider>().isTrigger = true;
        return link;
    }

    [Fact]
    public void OverlappingLinksJoinNodesAndSeparatingOnesSplitThemAndCutThePath()
    {
        NavNode a = null, b = null;
        DynamicLink linkB = null;
        Play.Level(w =>
        {
            a = Node<NavNode>(w, "LinkA", new Vector3(1.5f, 2.5f, -4f), N("StartNode"));
            b = Node<NavNode>(w, "LinkB", new Vector3(3.5f, 2.5f, -3f));
            Link(a);
            linkB = Link(b);
        });
        // near lies 0.8 units from LinkA on the line toward LinkB's first position, close enough
        // for the two triggers to overlap. away is that first position.
        Vector3 away = b.transform.position, near = a.transform.position + (away - a.transform.position).normalized * 0.8f;
        Play.Do("tap LinkB");
        // LinkB starts unlinked, so tapping it leaves the player at StartNode.
        Assert.Equal("StartNode", Path());
        b.transform.position = near;
        // A short wait lets physics report the overlap before the tap.
        Play.Wait(0.1f);
        Play.Do("tap LinkB");
        Assert.Equal("StartNode,LinkA,LinkB", Path());
        Play.Wait(1f);
        b.transform.position = away;
        Play.Wait(0.1f);
        Assert.DoesNotContain(b, a.ConnectedNodes);
        // The path is cut at the removed LinkB and keeps the nodes up to LinkA.
        Assert.Equal("StartNode,LinkA", Path()); // cut at the removed node
        Play.Wait(4f);

        // With AddConnections off, LinkB is added to LinkA's list but LinkA is not added to
        // LinkB's.
        linkB.AddConnections = false; // a one-way link
        b.transform.position = near;
        Play.Wait(0.1f);
        Assert.Contains(b, a.ConnectedNodes);
        Assert.DoesNotContain(a, b.ConnectedNodes);
        b.transform.position = away;
        Play.Wait(0.1f);
        Assert.DoesNotContain(b, a.ConnectedNodes);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AMouseSwipeOrAnEdgePressTurnsThePage()
    {
        SwipeGesture swipe = null;
        SmallScene(() =>
        {
            swipe = Scenes.Obj("Swipe").AddComponent<SwipeGesture>();
            swipe.edgeClickMargin = 0.1f;
            swipe.minSwipeDistance = 50f;
        });
        List<string> got = new List<string>();
        swipe.onSwipeLeft += () => got.Add("left");
        swipe.onSwipeRight += () => got.Add("right");
        // Drags of 100 pixels pass minSwipeDistance 50: leftward gives left and rightward gives
        // right. The 30-pixel drag gives nothing.
        Program.Drag(Centre, new Vector2(-100f, 0f));
        Program.Drag(Centre, new Vector2(100f, 0f));
        Program.Drag(Centre, new Vector2(30f, 0f));
        // Presses within the edge margin turn the page: near the left edge gives right, near the
        // right edge gives left.
        Program.Tap(new Vector2(20f, 360f));
        Program.Tap(new Vector2(1260f, 360f));
        Assert.Equal(new[] { "left", "right", "right", "left" }, got);
    }

    [Fact]
    public void TheUseItemNodeUsesTheItemThePlayerPlacesOnIt()
    {
        CarbonSourceNode node = null;
        Play.Level(w =>
        {
            node = Node<CarbonSourceNode>(w, "CarbonNode", new Vector3(3f, -3f, -2.8f), N("BatteryNode"));
            node.EnergyCubePrefab = Engine.Prefab(() => Scenes.Obj("Cube").AddComponent<EnergyCube>().gameObject);
            node.SmokeParticles = Scenes.Obj("Smoke", node.gameObject).AddComponent<ParticleSystem>();
            node.SmokeParticles.emissionRate = 10f;
            // The holder takes batteries, so the player's battery is placed here on arrival.
            node.gameObject.AddComponent<ItemHolder>().PickupItemType = ItemToCarry.ItemType.Battery;
            PlayAnimTriggerOnItemPlace place = node.gameObject.AddComponent<PlayAnimTriggerOnItemPlace>();
            place.itemNode = node;
            place.animator = node.gameObject.AddComponent<Animator>();
            place.triggerName = "Placed";
        });
        bool onNode = false;
        node.onPlayerOnNode += () => onNode = true;
        // The player first collects the battery at BatteryNode, which links to CarbonNode.
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Play.Do("tap CarbonNode");
        Play.Wait(3f);
        // Placing the item sets the trigger, keeps the Battery in the holder and stops the smoke.
        Assert.True(node.GetComponent<Animator>().GetBool("Placed"));
        Assert.IsType<Battery>(node.GetComponent<ItemHolder>().Item);
        Assert.Equal(0f, node.SmokeParticles.emissionRate);
        // A node that uses a placed item does not raise its ordinary arrival event.
        Assert.False(onNode);
        Play.Wait(2f); // the cube has grown and waits at the node
        Assert.IsType<EnergyCube>(node.CurrentItem);
        // Two seconds later an energy cube has grown to nearly full size at the node.
        Assert.True(node.CurrentItem.transform.localScale.x > 0.9f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayerExtrasFollowThePlayerAndTheWorld()
    {
        GameObject marker = null, crank = null, segment = null;
        Play.Level(w =>
        {
            GameObject.Find("LevelManager").GetComponent<LevelManager>().playerPrefab = FullPlayer();
            Scenes.Obj("WinAnimation", GameObject.Find("LevelManager")).AddComponent<PlayerWinAnimation>();
            crank = Scenes.Obj("Crank", null, new Vector3(0f, 3f, -10f));
            crank.AddComponent<BoxCollider>();
            crank.AddComponent<ClickToDrag>().rotationVector = 5f;
            GameObject wind = Scenes.Obj("Wind", null, new Vector3(0f, -6f, -6f));
            wind.AddComponent<SphereCollider>().isTrigger = true;
            WindCone cone = wind.AddComponent<WindCone>();
            cone.LocalSpaceWindDirection = Vector3.right;
            // Equal minimum and maximum gusts give a steady wind of 10 along +x, the wind cone's
            // local right.
            cone.MinGustStrength = cone.MaxGustStrength = 10f;
            segment = Scenes.Obj("Segment", null, new Vector3(0f, -6f, -6f));
            // Without gravity, any downward pull on the segment comes from the world.
            segment.AddComponent<Rigidbody>().useGravity = false;
            segment.AddComponent<SphereCollider>().radius = 0.1f;
            segment.AddComponent<ScarfSegment>();
        });
        // a marker is held at its radius, facing the world
        marker = Scenes.Obj("Marker", null, new Vector3(6f, 0f, 0f));
        marker.AddComponent<PointOfInterest>().World = LevelManager.Inst.world;
        Engine.Frame();
        // A marker placed 6 units out along x is pulled in to 4.5, and turned to face the centre
        // along -x.
        Assert.Equal(new Vector3(4.5f, 0f, 0f), marker.transform.position);
        Assert.True(Vector3.Angle(marker.transform.forward, Vector3.left) < 1f);
        // the wind pushes the segment along the ground and gravity pulls it to the world
        Vector3 v = segment.GetComponent<Rigidbody>().velocity;
        // Wind gives positive x. The world's pull from (0, -6, -6) toward the origin gives
        // positive y and z.
        Assert.True(v.x > 1f && v.y > 0f && v.z > 0f);

        // the scarf hangs from the head and is pulled toward the world and by its wind
        GameObject scarf = GameObject.Find("Scarf(Clone)");
        // The cloned scarf hangs from the player's head rigidbody through its joint.
        Assert.Equal(P.head.GetComponent<Rigidbody>(), scarf.GetComponent<Joint>().connectedBody);
        Vector3 tip = scarf.transform.Find("ScarfTip").position;
        Play.Wait(0.5f);
        Vector3 moved = scarf.transform.Find("ScarfTip").position - tip;
        // A positive dot product with -tip means the tip moved toward the origin. Positive x comes
        // from the wind.
        Assert.True(Vector3.Dot(moved, -tip) > 0f && moved.x > 0f);

        P.gameObject.SendMessage("onFootStepLeft");
        // The footstep event spawns the dust at the left foot.
        Assert.Equal(P.transform.Find("LeftFoot").position, GameObject.Find("Dust(Clone)").transform.position);

        crank.GetComponent<ClickToDrag>().player = P;
        Vector2 at = Camera.main.WorldToScreenPoint(crank.transform.position);
        Program.Drag(at, new Vector2(0f, 200f));
        Quaternion turned = crank.transform.rotation;
        // A 200-pixel upward drag leaves the crank turned 16° from its start.
        Assert.Equal(16f, Quaternion.Angle(Quaternion.identity, turned), 0);
        Input.SetMousePosition(at);
        Play.Wait(0.2f);
        // Holding the mouse still for 0.2 s after release leaves the rotation unchanged.
        Assert.Equal(turned, crank.transform.rotation);
        // a turn blocked by a Collidable below the player keeps the rotation reached and goes on from it
        GameObject wall = Scenes.Obj("Wall", null, P.transform.position - new Vector3(0f, 0.5f, 0f), "Collidable");
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 0.4f, 1f);
        Input.SetMouseButton(0, true);
        foreach (float dy in new[] { 0f, 100f, 200f, 210f })
        {
            // Each step runs one frame at the program's frame time, so the blocked step lasts
            // exactly one frame.
            wall.SetActive(dy == 200f);
            Input.SetMousePosition(at + new Vector2(0f, dy));
            Engine.Frame(Program.FrameTime);
        }
        Input.SetMouseButton(0, false);
        // The crank ends 24.8° from its start after the blocked step.
        Assert.Equal(24.8f, Quaternion.Angle(Quaternion.identity, crank.transform.rotation), 0);

        LevelManager.Inst.Win();
        // Winning sets the player's win flag and disables it.
        Assert.True(P.animator.GetBool("levelWin"));
        Assert.False(P.enabled);
        Assert.Empty(Engine.Exceptions);
    }
}
