// Cars on their tracks, gizmos, the turning planet and the spline helpers, played in the start's
// second level (it has no tutorial) with the test's pieces built into its world as the start builds it.
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
    /// <summary>
    /// Builds an empty "Spline" object under the parent. Each point becomes a "Node" child carrying
    /// a SplineNode, in argument order. The Spline component is added only after every node child
    /// exists.
    /// </summary>
    static Spline Curve(GameObject parent, params Vector3[] points)
    {
        GameObject g = Scenes.Obj("Spline", parent);
        foreach (Vector3 p in points) Scenes.Add<SplineNode>(Scenes.Obj("Node", g, p));
        return Scenes.Add<Spline>(g);
    }

    /// <summary>A track, 6 long, in front of the world unless other points are given.</summary>
    static CarPath Track(GameObject w, params Vector3[] points)
    {
        // The default track runs straight from x -3 to x 3 at y -4, z -6.5, so it is 6 units long.
        // The CarPath sits on the same object as the Spline, which is why MakeCar and Gate can
        // call path.GetComponent<Spline>().
        return Scenes.Add<CarPath>(Curve(w, points.Length > 0 ? points : new[] { new Vector3(-3f, -4f, -6.5f), new Vector3(3f, -4f, -6.5f) }).gameObject);
    }

    static T MakeCar<T>(CarPath path, float param) where T : CarController
    {
        // The car is a sibling of the track under the track's parent. It starts at the track's
        // point for param, so param 0.5 on the default track puts it at x 0.
        GameObject g = Scenes.Obj("Car", path.transform.parent.gameObject, path.GetComponent<Spline>().GetPositionOnSpline(param));
        Car car = Scenes.Add<Car>(g);
        car.carPath = path;
        car.StartMovingEvent = Scenes.Sound(g, "Play_CarMove");
        car.StopMovingEvent = Scenes.Sound(g, "Stop_CarMove");
        car.MovingParticleSystem = Scenes.Add<ParticleSystem>(Scenes.Obj("Dust", g));
        // The controller is added last, on the car's own object, and is pointed at the car.
        // Callers get the controller and reach the car through controller.car.
        T controller = Scenes.Add<T>(g);
        controller.car = car;
        return controller;
    }

    static DragCarController DragCar(CarPath path, float param)
    {
        DragCarController drag = MakeCar<DragCarController>(path, param);
        // The drag tests press the finger on the car's screen point, and this collider is on that
        // car object.
        Scenes.Add<BoxCollider>(drag.gameObject);
        // Drag cars start powered. The "unpowered" case of ADragDoesNotMoveTheCar turns this back
        // off in its own builder.
        drag.car.startPowered = true;
        return drag;
    }

    /// <summary>A gate on the track: a door whose animator opens once the door is powered.</summary>
    static CarPathGateNode Gate(CarPath path, float param)
    {
        GameObject g = Scenes.Obj("Gate", path.transform.parent.gameObject, path.GetComponent<Spline>().GetPositionOnSpline(param));
        Scenes.Add<DoorPowerSource>(g);
        Animator a = Scenes.Add<Animator>(g);
        // Both animator states last half a second. The bool "Open" moves the door between them,
        // either way.
        a.AddState("ClosedGate", 0.5f); a.AddState("OpenGate", 0.5f);
        a.AddTransition("ClosedGate", "OpenGate", AnimatorCondition.If("Open")); a.AddTransition("OpenGate", "ClosedGate", AnimatorCondition.IfNot("Open"));
        CarPathGateNode gate = Scenes.Add<CarPathGateNode>(g);
        // Clearance is in world units. On the 6-long default track, 0.3 is 0.05 of the spline, so
        // a car coming from below a gate at 0.5 halts at 0.45, and a car coming from above a gate
        // at 0.6 halts at 0.65.
        gate.Clearance = 0.3f;
        // Gates are registered on the path in the order they are built.
        path.Gates.Add(gate);
        return gate;
    }

    static BELMETOGizmo Gizmo(GameObject w, params GizmoReceiver[] receivers)
    {
        GameObject g = Scenes.Obj("Gizmo", w, new Vector3(3f, 2f, -6f));
        // The 1.5-radius sphere is the gizmo's collider. APoweredGizmoGrows... checks that it
        // stays disabled until the gizmo is powered.
        Scenes.Add<SphereCollider>(g).radius = 1.5f;
        BELMETOGizmo gizmo = Scenes.Add<BELMETOGizmo>(g);
        gizmo.RotationAxis = BELMETOGizmo.GizmoRotationAxis.Z;
        gizmo.GizmoHandles = Scenes.Obj("Handles", g);
        gizmo.GizmoExtendSFX = Scenes.Sound(g, "Play_GizmoExtend");
        gizmo.GizmoRetractSFX = Scenes.Sound(g, "Play_GizmoRetract");
        // Receivers are handed over as given. Gizmo(w) with none gives a gizmo that drives
        // nothing.
        gizmo.AllReceivers = receivers;
        Scenes.Add<GizmoPowerSource>(g);
        return gizmo;
    }

    /// <summary>
    /// A source powers itself by passing itself as the source, and un-powers by removing itself as
    /// an input. Each call then waits a tenth of a second, so every Power call also advances the
    /// clock by 0.1 s.
    /// </summary>
    static void Power(PowerSource p, bool on = true) { if (on) p.TurnOnPower(p); else p.RemoveInput(p); Play.Wait(0.1f); }

    /// <summary>
    /// A missing value reads as -1, so a "&gt; 0" check fails instead of throwing on a null.
    /// </summary>
    static float Rtpc(string name, GameObject on) { return AkSoundEngine.GetRTPC(name, on) ?? -1f; }

    /// <summary>
    /// The implicit Vector3-to-Vector2 conversion drops the depth and keeps the pixel x and y.
    /// </summary>
    static Vector2 Screen(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

    /// <summary>The host's mouse: pressed at the first point, a frame at each point, the check, a release.</summary>
    static void Finger(Vector2[] points, System.Action held = null)
    {
        // The press is set before the first position. The press and the first point therefore
        // arrive in the same frame, with no earlier frame at the old mouse position.
        Input.SetMouseButton(0, true);
        foreach (Vector2 p in points) { Input.SetMousePosition(p); Engine.Frame(Program.FrameTime); }
        // The check runs after the last move frame but before the release, so it sees the drag
        // still under way.
        if (held != null) held();
        Input.SetMouseButton(0, false);
        Engine.Frame(Program.FrameTime);
    }

    /// <summary>Points 40 pixels around a screen point, from one angle to another in even steps.</summary>
    static Vector2[] Arc(Vector2 centre, float from, float to, int steps)
    {
        // Returns steps + 1 points, both ends included. For example, Arc(c, 0, 100, 10) gives
        // angles 0, 10, … 100 degrees. Screen y grows upward, so rising angles go
        // counter-clockwise on screen.
        return Enumerable.Range(0, steps + 1).Select(i => from + (to - from) * i / steps)
            .Select(a => centre + 40f * new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad))).ToArray();
    }

    // ---- cars ----

    [Fact]
    public void DraggingAPoweredCarMovesItUnderTheFingerWithSoundDustAndTheWorldLocked()
    {
        DragCarController drag = null;
        GameObject world = Play.Level(w =>
        {
            // The middle point dips to y -4.3, so this track is bent rather than straight.
            drag = DragCar(Track(w, new Vector3(-3f, -4f, -6.5f), new Vector3(0f, -4.3f, -6.5f), new Vector3(3f, -4f, -6.5f)), 0.5f);
            // With this set, the drag must also lock the world's arcball. The check during the
            // hold and the check after the release both rely on it.
            drag.car.LockWorldRotation = true;
        });
        Car car = drag.car;
        ArcballRotation arcball = world.GetComponent<ArcballRotation>();
        Vector2 from = Screen(car), to = from + new Vector2(100f, 0f);
        // Six points from the car to 100 pixels right of it, in 20-pixel steps (i/5 for i = 0..5).
        Finger(Enumerable.Range(0, 6).Select(i => Vector2.Lerp(from, to, i / 5f)).ToArray(), () =>
            Assert.True(car.IsMoving() && car.MovingParticleSystem.isPlaying && arcball.LockRotation && Rtpc("Track_Object_Velocity", car.gameObject) > 0f));
        Assert.False(car.IsMoving() || car.MovingParticleSystem.isPlaying || arcball.LockRotation);
        // A single drag posts exactly one start sound and one stop sound.
        Assert.Equal(new[] { 1, 1 }, new[] { Play.Posted("Play_CarMove"), Play.Posted("Stop_CarMove") });
        // After the release, the car must have followed the finger to within 8 pixels
        // horizontally.
        Assert.InRange(Screen(car).x - to.x, -8f, 8f);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("unpowered")]
    [InlineData("tutorial lock")]
    [InlineData("player on the car")]
    public void ADragDoesNotMoveTheCar(string why)
    {
        DragCarController drag = null;
        Play.Level(w =>
        {
            drag = DragCar(Track(w), 0.5f);
            // The deck NavNode on the car is what the "player on the car" case marks as traversed.
            Scenes.Add<NavNode>(Scenes.Obj("Deck", drag.gameObject));
            drag.car.startPowered = why != "unpowered";
        });
        if (why == "tutorial lock") drag.SendMessage("OnTutorialLock");
        if (why == "player on the car") drag.GetComponentInChildren<NavNode>().isBeingTraversed = true;
        Play.Do("drag Car 100 0");
        // The exact equality means the car has not moved at all from its start at 0.5.
        Assert.True(drag.car.GetSplinePosition() == 0.5f && Play.Posted("Play_CarMove") == 0);
    }

    [Theory]
    [InlineData(0.1f, 0.95f, 0.35f)]
    [InlineData(0.9f, 0.05f, 0.65f)]
    public void ADraggedCarStopsAtTheFirstClosedGateOnItsWay(float from, float to, float stop)
    {
        DragCarController drag = null;
        Play.Level(w =>
        {
            CarPath path = Track(w);
            drag = DragCar(path, from);
            Gate(path, 0.4f);
            Gate(path, 0.6f);
        });
        // The finger jumps in one frame from the car to the screen point of the target param. The
        // gate, not the finger path, decides where the car stops.
        Finger(new[] { Screen(drag), (Vector2)Camera.main.WorldToScreenPoint(drag.car.carPath.GetPositionOnSpline(to)) });
        // From 0.1 toward 0.95, the first gate met is at 0.4, giving a stop at 0.4 - 0.05 = 0.35.
        // From 0.9 toward 0.05, the first gate met is at 0.6, giving a stop at 0.65. Each checked
        // to three decimals.
        Assert.Equal(stop, drag.car.GetSplinePosition(), 3);
    }

    [Fact]
    public void APoweredFerryCarriesThePlayerToAClosedGateAndOnToTheEndOnceItOpens()
    {
        FerryCarController ferry = null;
        CarPathGateNode gate = null;
        NavNode deck = null;
        Play.Level(w =>
        {
            CarPath path = Track(w, new Vector3(1f, -1.8f, -4.6f), new Vector3(2.7f, -1.8f, -3.9f), new Vector3(4f, -1.8f, -2.5f));
            ferry = MakeCar<FerryCarController>(path, 0f);
            gate = Gate(path, 0.5f);
            deck = Scenes.Add<NavNode>(Scenes.Obj("Deck", ferry.gameObject));
            NavNode start = w.transform.Find("StartNode").GetComponent<NavNode>();
            // The start node and the deck are linked both ways, so "tap Deck" has a route onto the
            // ferry.
            start.ConnectedNodes.Add(deck);
            deck.ConnectedNodes.Add(start);
        });
        Player sam = LevelManager.Inst.PlayerInst;
        Car car = ferry.car;
        Play.Do("tap Deck");
        Play.Wait(3f);
        Assert.Equal(deck, sam.CurrentNodeStoppedAt());
        Power(car);
        Play.Wait(0.5f);
        // Half a second after power, the ferry is between 0.15 and 0.2, and the player on it
        // cannot move.
        Assert.True(car.IsMoving() && !sam.CanMove() && car.GetSplinePosition() > 0.15f && car.GetSplinePosition() < 0.2f);
        Play.Wait(2f);
        Assert.True(!car.IsMoving() && sam.CanMove());
        // The ferry waits the gate's own clearance short of it, read from the gate rather than
        // hard-coded, because this bent track is not 6 long.
        Assert.Equal(gate.SplinePosition - gate.SplineClearance, car.GetSplinePosition(), 3);
        Power(gate.GetComponent<DoorPowerSource>());
        Play.Wait(3f);
        Assert.True(!car.IsMoving() && car.GetSplinePosition() == 1f);
        // Each leg posts one start sound and one stop sound: the leg to the gate and the leg to
        // the end.
        Assert.Equal(new[] { 2, 2 }, new[] { Play.Posted("Play_CarMove"), Play.Posted("Stop_CarMove") });
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AtTheEndATwoWayFerryTurnsBackWhileAOneWayFerryStaysForGood(bool oneWay)
    {
        FerryCarController ferry = null;
        // Both ferries start at 0.8, so one second of power brings them exactly to the end.
        Play.Level(w => { ferry = MakeCar<FerryCarController>(Track(w), 0.8f); ferry.OneWay = oneWay; });
        Power(ferry.car);
        Play.Wait(1f);
        Assert.Equal(1f, ferry.car.GetSplinePosition());
        // Cutting and restoring power is what sends a two-way ferry back.
        Power(ferry.car, false);
        Power(ferry.car);
        Play.Wait(1f);
        // Rounded to one decimal, a two-way ferry is back near 0.7, heading toward 0. A one-way
        // ferry stays at 1.
        Assert.Equal(oneWay ? 1f : 0.7f, ferry.car.GetSplinePosition(), 1);
    }

    [Fact]
    public void TheBatteryFerryHoldsItsBatteryWhileMovingAndDrainsItWhenItStops()
    {
        BatteryPoweredFerryCarController ferry = null;
        Play.Level(w =>
        {
            ferry = MakeCar<BatteryPoweredFerryCarController>(Track(w), 0f);
            ferry.AdvanceSpeed = 0.1f;
            ferry.BatteryItemHolder = w.transform.Find("PlugNode").GetComponent<ItemHolder>();
            // The plug's power source feeds the car, so plugging the battery in powers the ferry.
            ferry.BatteryItemHolder.GetComponent<PowerSource>().powerOutputs.Add(ferry.car);
        });
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Play.Do("tap PlugNode");
        Play.Wait(6f);
        // While the ferry runs, the holder refuses pickup, so the battery cannot be taken out
        // mid-trip.
        Assert.True(ferry.car.IsMoving() && !ferry.BatteryItemHolder.allowItemPickup);
        Play.Wait(10f);
        Assert.True(ferry.car.GetSplinePosition() == 1f && ferry.BatteryItemHolder.allowItemPickup && !ferry.car.IsPowered);
        // At the end, the battery in the holder has no charges left, and the ferry is unpowered.
        Assert.Equal(0, ferry.BatteryItemHolder.Item.GetComponent<BatteryPowerSource>().numCharges);
    }

    [Fact]
    public void TheWasteFerryRunsOnItsMachineAndResetsTheWasteCountAtTheEnd()
    {
        WasteEnteryPoweredFerryCarController ferry = null;
        Play.Level(w =>
        {
            ferry = MakeCar<WasteEnteryPoweredFerryCarController>(Track(w), 0.7f);
            GameObject m = Scenes.Obj("WasteMachine", w, new Vector3(0f, 0f, 5f));
            Scenes.Add<Animator>(m);
            TogglePips pips = Scenes.Add<TogglePips>(Scenes.Obj("Pips", m));
            // The machine's billboard gets two pip objects.
            pips.allPips = new[] { Scenes.Obj("Pip0", m), Scenes.Obj("Pip1", m) };
            Scenes.Add<WasteToEnergy>(m).billboardPips = pips;
            // The ferry's machine is the WasteToEnergyPower, and that machine feeds the car.
            ferry.WasteMachine = Scenes.Add<WasteToEnergyPower>(m);
            ferry.WasteMachine.powerOutputs.Add(ferry.car);
        });
        // Three pieces of waste are added directly to the machine, with no player involved, and
        // they power the ferry.
        for (int i = 0; i < 3; i++) ferry.WasteMachine.AddWaste();
        Play.Wait(0.5f);
        Assert.True(ferry.car.IsMoving());
        Play.Wait(1.5f);
        // From 0.7, the ferry reaches the end within two seconds. Arriving resets the machine's
        // waste count to 0 and leaves the car unpowered.
        Assert.True(ferry.car.GetSplinePosition() == 1f && ferry.WasteMachine.GetWasteCount() == 0 && !ferry.car.IsPowered);
    }

    [Fact]
    public void APoweredGateCarWaitsAtAClosedGateGoesOnWhenItOpensAndTurnsAtTheEnd()
    {
        GateCarController cart = null;
        CarPathGateNode gate = null;
        Play.Level(w => { CarPath path = Track(w); cart = MakeCar<GateCarController>(path, 0f); gate = Gate(path, 0.5f); });
        Power(cart.car);
        Play.Wait(2f);
        // The gate sits at 0.5 with a clearance of 0.3 on a 6-long track, so the cart waits at 0.5
        // - 0.05 = 0.45.
        Assert.True(!cart.car.IsMoving() && Mathf.Abs(cart.car.GetSplinePosition() - 0.45f) < 1e-4f);
        Power(gate.GetComponent<DoorPowerSource>());
        Play.Wait(2.5f);
        Assert.True(!cart.car.IsMoving() && cart.car.GetSplinePosition() == 1f);
        // As with the two-way ferry, an off-then-on cycle at the end turns the cart back. One
        // second later it rounds to 0.7.
        Power(cart.car, false);
        Power(cart.car);
        Play.Wait(1f);
        Assert.Equal(0.7f, cart.car.GetSplinePosition(), 1);
    }

    [Fact]
    public void AGateCarWaitingAtAGateStopsOnceAndGoesOnWhenTheGateOpensOnlyWithPower()
    {
        GateCarController cart = null;
        CarPathGateNode gate = null;
        Play.Level(w => { CarPath path = Track(w); cart = MakeCar<GateCarController>(path, 0f); gate = Gate(path, 0.5f); });
        Power(cart.car);
        Play.Wait(2f);
        Power(cart.car, false);
        // Cutting power while the cart already waits at the gate must not post a second stop
        // sound.
        Assert.Equal(1, Play.Posted("Stop_CarMove"));
        Power(gate.GetComponent<DoorPowerSource>());
        Play.Wait(2.5f);
        // The gate opens while the cart is unpowered, so the cart stays at 0.45.
        Assert.Equal(0.45f, cart.car.GetSplinePosition(), 3);
        Power(cart.car);
        Play.Wait(2.5f);
        Assert.Equal(1f, cart.car.GetSplinePosition());
    }

    [Fact]
    public void ACarIsDrivenByItsFirstControllerOnlyAndAControllerWithNoCarIsSwitchedOff()
    {
        PingPongCarController cart = null;
        DragCarController lone = null;
        Play.Level(w =>
        {
            cart = MakeCar<PingPongCarController>(Track(w), 0.2f);
            // A second controller on the same object is pointed at the same car.
            Scenes.Add<PingPongCarController>(cart.gameObject).car = cart.car;
            // A controller on an object with no Car.
            lone = Scenes.Add<DragCarController>(Scenes.Obj("NoCar", w));
        });
        // Building the level raised no exception, and the controller with no car has been
        // disabled.
        Assert.True(Engine.Exceptions.Count == 0 && !lone.enabled);
        Power(cart.car);
        float from = cart.car.GetSplinePosition();
        for (int i = 0; i < 10; i++) Engine.Frame(Program.FrameTime);
        // Ten frames must advance the car by exactly one controller's share, 10 × FrameTime ×
        // AdvanceSpeed, to four decimals. If both controllers drove the car, the difference would
        // be twice that.
        Assert.Equal(10f * Program.FrameTime * cart.AdvanceSpeed, cart.car.GetSplinePosition() - from, 4);
    }

    [Fact]
    public void APoweredPingPongCarShuttlesTurningAtAClosedGateAndAtTheEnd()
    {
        PingPongCarController cart = null;
        // The cart starts at 0.2, and a closed gate stands at 0.6.
        Play.Level(w => { CarPath path = Track(w); cart = MakeCar<PingPongCarController>(path, 0.2f); Gate(path, 0.6f); });
        Power(cart.car);
        // Records the cart's position after each of 120 frames.
        float[] seen = Enumerable.Range(0, 120).Select(i => { Engine.Frame(Program.FrameTime); return cart.car.GetSplinePosition(); }).ToArray();
        // The cart turns at the gate's stop point, 0.6 - 0.05 = 0.55, and never passes it.
        Assert.Equal(0.55f, seen.Max(), 3);
        // The cart has also reached 0, the track's start end. On the last frame it is heading up
        // again, and it is still moving.
        Assert.True(seen.Min() == 0f && seen[119] > seen[118] && cart.car.IsMoving());
        Power(cart.car, false);
        Assert.False(cart.car.IsMoving());
    }

    // ---- gizmos ----

    [Fact]
    public void APoweredGizmoGrowsTurnsUnderTheFingerSnapsAndDrivesItsCarAndPrompt()
    {
        BELMETOGizmo gizmo = null;
        GizmoCarController cart = null;
        GizmoPrompt prompt = null;
        Play.Level(w =>
        {
            cart = MakeCar<GizmoCarController>(Track(w), 0f);
            // A very small AdvanceSpeed, so the cart's move comes from the gizmo turn rather than
            // from its own running.
            cart.AdvanceSpeed = 0.002f;
            prompt = Scenes.Add<GizmoPrompt>(Scenes.Obj("Prompt", w));
            // Empty lists for the prompt's icons and locks, so the prompt has nothing else to
            // touch.
            prompt.PromptIcons = new System.Collections.Generic.List<GameObject>();
            prompt.LockInteraction = new System.Collections.Generic.List<GameObject>();
            gizmo = Gizmo(w, Scenes.Add<GizmoCarReceiver>(cart.gameObject), Scenes.Add<GizmoPromptReceiver>(prompt.gameObject));
            // Counter-clockwise is the gizmo's positive direction. The Arc points rise
            // counter-clockwise on screen.
            gizmo.PositiveRotationDirection = BELMETOGizmo.GizmoDirection.COUNTER_CLOCKWISE;
        });
        Collider collider = gizmo.GetComponent<Collider>();
        Transform handles = gizmo.GizmoHandles.transform;
        // Before power, the collider is off and the handles are at zero scale.
        Assert.False(collider.enabled || handles.localScale != Vector3.zero);
        // The car is powered too, for the gizmo to drive it.
        Power(cart.car);
        Power(gizmo.GetComponent<GizmoPowerSource>());
        Play.Wait(1f);
        Assert.True(collider.enabled && handles.localScale == Vector3.one && Play.Posted("Play_GizmoExtend") > 0);
        // A 100-degree arc in ten 10-degree steps. The car must be moving while the finger is
        // still down.
        Finger(Arc(Screen(gizmo), 0f, 100f, 10), () => Assert.True(cart.car.IsMoving()));
        // The 100-degree arc posts the turn sound twice.
        Assert.Equal(2, Play.Posted("Play_Rubic_Degree_Turn"));
        // Right after the release, the car is at 0.2, stopped, and the prompt receiver has
        // completed the prompt.
        Assert.True(Mathf.Abs(cart.car.GetSplinePosition() - 0.2f) < 1e-3f && !cart.car.IsMoving() && prompt.IsCompleted());
        Play.Wait(3f);
        // Three seconds later, the 100-degree turn has settled on 90 degrees about Z.
        Assert.Equal(90f, gizmo.transform.localEulerAngles.z, 1);
        Power(gizmo.GetComponent<GizmoPowerSource>(), false);
        Play.Wait(1f);
        // After power is cut, the collider is off and the handles are back to zero scale. The
        // retract sound has been posted twice by this point.
        Assert.True(!collider.enabled && handles.localScale == Vector3.zero && Play.Posted("Play_GizmoRetract") == 2);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PausingShrinksAGizmosHandlesAndResumingGrowsThemAgain()
    {
        BELMETOGizmo gizmo = null;
        Play.Level(w => { gizmo = Gizmo(w); gizmo.GetComponent<GizmoPowerSource>().startPowered = true; });
        Play.Wait(1f);
        int extends = Play.Posted("Play_GizmoExtend"), retracts = Play.Posted("Play_GizmoRetract");
        // Twice over: one paused frame at time scale 0, then a second at normal speed.
        for (int i = 0; i < 2; i++) { Time.timeScale = 0f; Engine.Frame(Program.FrameTime); Time.timeScale = 1f; Play.Wait(1f); }
        // Each pause-and-resume adds exactly one retract and one extend, on top of the counts at
        // the start.
        Assert.Equal(new[] { extends + 2, retracts + 2 }, new[] { Play.Posted("Play_GizmoExtend"), Play.Posted("Play_GizmoRetract") });
        // After the last resume, the handles are back at full scale.
        Assert.Equal(Vector3.one, gizmo.GizmoHandles.transform.localScale);
    }

    [Fact]
    public void TurningAGizmoAcrossTheLeftOfItsCentreCountsOnlyTheAngleTurned()
    {
        BELMETOGizmo gizmo = null;
        Play.Level(w => { gizmo = Gizmo(w); gizmo.GetComponent<GizmoPowerSource>().startPowered = true; });
        Play.Wait(1f);
        // Points at 170, 180 and 190 degrees cross the left of the centre, where an angle measured
        // from -180 to 180 jumps from 180 to -180. Only 20 degrees are really turned, so no
        // 90-degree turn sound may play.
        Finger(Arc(Screen(gizmo), 170f, 190f, 2));
        Assert.Equal(0, Play.Posted("Play_Rubic_Degree_Turn"));
    }

    [Fact]
    public void ATouchedRubikPieceLiftsTurnsWithTheGizmoAndReturnsToItsPlace()
    {
        RubicSphereGizmoReceiver piece = null;
        BELMETOGizmo gizmo = null;
        GameObject world = Play.Level(w =>
        {
            piece = Scenes.Add<RubicSphereGizmoReceiver>(Scenes.Obj("Piece", Scenes.Obj("Rubik", w, new Vector3(-3f, 2f, -3f))));
            // While touched, the piece moves toward this local point. The hold checks its z
            // partway there.
            piece.MoveRotatableTo = new Vector3(0f, 0f, -2f);
            piece.ControlObjectRotationAxis = BELMETOGizmo.GizmoRotationAxis.Z;
            gizmo = Gizmo(w, piece);
            gizmo.GetComponent<GizmoPowerSource>().startPowered = true;
        });
        Play.Wait(1f);
        ArcballRotation arcball = world.GetComponent<ArcballRotation>();
        Vector2[] arc = Arc(Screen(gizmo), 0f, 90f, 9);
        // The finger rests 15 frames on the arc's first point, then turns 90 degrees in nine
        // 10-degree steps. The rest gives the lift time to ease before the check runs.
        Finger(Enumerable.Repeat(arc[0], 15).Concat(arc).ToArray(), () =>
        {
            Assert.True(arcball.LockRotation);
            Assert.InRange(piece.transform.localPosition.z, -1.6f, -1.1f); // easing in: partway after 0.8 s of 1
            // localEulerAngles reports angles in 0–360, so this 270 is the 90-degree finger turn
            // applied to the piece as -90.
            Assert.Equal(270f, piece.transform.localEulerAngles.z, 1);
        });
        // One touch opens and closes the Rubik world once each, and the release unlocks the
        // planet.
        Assert.True(Play.Posted("Play_Rubic_World_Open") == 1 && Play.Posted("Play_Rubic_World_Close") == 1 && !arcball.LockRotation);
        Play.Wait(0.3f);
        Assert.True(piece.transform.localPosition.z < -1.2f); // the return eases in too
        Play.Wait(0.3f);
        Assert.Equal(1, Play.Posted("Play_Rubic_World_Combine"));
        Play.Wait(1f);
        // After the return, the piece is back at its original local place.
        Assert.Equal(Vector3.zero, piece.transform.localPosition);
    }

    // ---- the planet ----

    /// <summary>A drag to the right turns about the fixed up axis the negative way.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DraggingTheWorldSpinsItWithItsSoundUntilTheSpinDecays(bool free)
    {
        GameObject world = Play.Level();
        // When free rotation is off, the drag must keep the town's height (checked in the next
        // assertions).
        world.GetComponent<ArcballRotation>().bFreeRotation = free;
        Transform town = GameObject.Find("TownNode").transform;
        Vector3 before = town.position;
        int stops = Play.Posted("Stop_WorldTurn");
        Play.Do("drag World 200 0");
        Vector3 released = town.position;
        // A drag to the right moves the town toward +x. Without free rotation its y stays within
        // 1e-3.
        Assert.True(released.x > before.x && (free || Mathf.Abs(released.y - before.y) < 1e-3f));
        Assert.True(Play.Posted("Play_WorldTurn") == 1 && Rtpc("Planet_Velocity", world) > 0f);
        Play.Wait(3f);
        // After release, the spin keeps carrying the town on, and it posts one stop sound.
        Assert.True(town.position.x > released.x && Play.Posted("Stop_WorldTurn") == stops + 1);
        Vector3 settled = town.position;
        Play.Wait(1f);
        // After the stop, one more second leaves the town exactly where it was.
        Assert.Equal(settled, town.position);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALockedWorldDoesNotTurn(bool tutorial)
    {
        GameObject world = Play.Level();
        // The two ways of locking: the tutorial message, or the level manager's lock.
        if (tutorial) world.SendMessage("OnTutorialLock");
        else LevelManager.SetWorldRotationLock(true);
        Quaternion before = world.transform.rotation;
        Play.Do("drag World 200 0");
        Play.Wait(1f);
        Assert.True(world.transform.rotation == before && Play.Posted("Play_WorldTurn") == 0);
    }

    [Fact]
    public void AnArcballReceiverTakesTheSpinInDegreesInsteadOfTheWorld()
    {
        ArcballReceiver moon = null;
        GameObject world = Play.Level(w =>
        {
            moon = Scenes.Add<ArcballReceiver>(Scenes.Obj("Moon", w, new Vector3(0f, 7f, 0f)));
            // The moon takes the spin instead of the world.
            moon.MovementSpeed = 0f;
            w.GetComponent<ArcballRotation>().ReceiverObject = moon;
        });
        Quaternion worldBefore = world.transform.rotation;
        Play.Do("drag World 200 0");
        Quaternion last = moon.transform.rotation;
        Engine.Frame(Program.FrameTime);
        // Converts the planet velocity value into this frame's turn, assuming the value is in
        // degrees per second.
        float degrees = Rtpc("Planet_Velocity", world) * Time.deltaTime;
        // The moon turns by that amount, within 0.05 degrees, over a frame longer than half a
        // degree, while the world stays put.
        Assert.True(degrees > 0.5f && Mathf.Abs(degrees - Quaternion.Angle(last, moon.transform.rotation)) < 0.05f);
        Assert.Equal(worldBefore, world.transform.rotation);
    }

    [Fact]
    public void FindingAnObjectTurnsTheWorldUntilItFacesTheCameraTarget()
    {
        Play.Level();
        Transform town = GameObject.Find("TownNode").transform;
        // The point 7 units above the camera. Angles are measured between directions from the
        // origin.
        Vector3 target = Camera.main.transform.position + Vector3.up * 7f;
        // Makes sure the town starts more than 20 degrees off, so the turn has something to do.
        Assert.True(Vector3.Angle(town.position, target) > 20f);
        Object.FindObjectOfType<GameMenu>().RotateToObject(town);
        Play.Wait(4f);
        // After four seconds, the town is within 1.5 degrees of the target direction.
        Assert.InRange(Vector3.Angle(town.position, target), 0f, 1.5f);
    }

    // ---- the look of power lines, and the spline helpers ----

    [Fact]
    public void APoweredLineLaysItsLineAlongTheSplineSendsProtonsAndTilesItsCable()
    {
        PowerLinePowerSource line = null;
        Spline spline = null;
        NormalizeSplineMaterialTiling tiling = null;
        SplineMesh mesh = null;
        Play.Level(w =>
        {
            spline = Curve(w, new Vector3(-4f, 3f, -6f), new Vector3(0f, 5f, -6f), new Vector3(4f, 3f, -6f));
            GameObject g = spline.gameObject;
            Scenes.Add<RenderLineAcrossSpline>(g).spline = spline;
            SpawnProtonOnSpline spawn = Scenes.Add<SpawnProtonOnSpline>(g);
            spawn.spline = spline;
            spawn.minSpawnVelocity = spawn.maxSpawnVelocity = 0.1f;
            // Each proton prefab is a bare object with a SplineAnimator.
            spawn.prefab = Engine.Prefab(() => Scenes.Add<SplineAnimator>(Scenes.Obj("Proton")).gameObject);
            line = Scenes.Add<PowerLinePowerSource>(g);
            // Off and on line prefabs, told apart by name when the test reads which LineRenderer
            // is drawn.
            line.powerOffLine = Engine.Prefab(() => Scenes.Obj("OffLine")).AddComponent<LineRenderer>();
            line.powerOnLine = Engine.Prefab(() => Scenes.Obj("OnLine")).AddComponent<LineRenderer>();
            GameObject cable = Scenes.Obj("Cable", g);
            tiling = Scenes.Add<NormalizeSplineMaterialTiling>(cable);
            tiling.matRenderer = Scenes.Add<MeshRenderer>(cable);
            tiling.matRenderer.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
            // Only the second of the two materials is retiled, and the first must keep its default
            // scale.
            tiling.materialIndex = 1;
            mesh = Scenes.Add<SplineMesh>(cable);
            mesh.spline = spline;
            // The cable mesh starts halfway along the spline.
            mesh.segmentStart = 0.5f;
            AttachParticleToEndOfSplineMesh spark = Scenes.Add<AttachParticleToEndOfSplineMesh>(cable);
            spark.splineMesh = mesh;
            spark.prefab = Scenes.Particles("Spark", 1f);
        });
        Material[] materials = tiling.matRenderer.materials;
        // Reading materials returns the renderer's instances. The second has its x tiling set to
        // the spline's length.
        Assert.True(materials[0].mainTextureScale == Vector2.one && materials[1].mainTextureScale.x == spline.Length);
        // The spark is at (0, 5, -6), the curve's middle node.
        Assert.True((mesh.GetComponentInChildren<ParticleSystem>().transform.position - new Vector3(0f, 5f, -6f)).magnitude < 0.01f);
        Power(line);
        Play.Wait(3f);
        LineRenderer drawn = line.GetComponentInChildren<LineRenderer>();
        Assert.StartsWith("OnLine", drawn.name);
        Vector3[] points = drawn.positions.ToArray();
        // The drawn line has 11 points. Points 0, 5 and 10 land on the three nodes.
        Assert.Equal(11, points.Length);
        Assert.True((points[0] - new Vector3(-4f, 3f, -6f)).magnitude + (points[5] - new Vector3(0f, 5f, -6f)).magnitude + (points[10] - new Vector3(4f, 3f, -6f)).magnitude < 0.01f);
        float[] steps = Enumerable.Range(1, 10).Select(i => Vector3.Distance(points[i - 1], points[i])).ToArray();
        // Gaps between neighbouring points differ by less than 5%, so the points are spaced by
        // distance along the curve.
        Assert.True(steps.Max() / steps.Min() < 1.05f);
        SplineAnimator[] protons = line.GetComponentsInChildren<SplineAnimator>();
        // Every proton sits at the spline point for its own passedTime.
        Assert.True(protons.Length > 0 && protons.All(p => (spline.GetPositionOnSpline(p.passedTime) - p.transform.position).magnitude < 0.01f));
        Power(line, false);
        Play.Wait(3f);
        Assert.StartsWith("OffLine", line.GetComponentInChildren<LineRenderer>().name);
        // Power off swaps the line back to the off prefab and clears every proton.
        Assert.Empty(line.GetComponentsInChildren<SplineAnimator>());
    }

    [Fact]
    public void TheSplineAnimatorsFollowTheirSpline()
    {
        // Starts from a clean engine with a scene of its own rather than a level.
        Engine.Reset();
        Spline spline = null;
        Rigidbody body = null;
        SplineAnimatorClosestPoint[] closest = null;
        SplineAnimatorCustomValue tinted = null;
        Engine.RegisterScene("Splines", () =>
        {
            spline = Curve(null, new Vector3(-3f, 0f, 0f), new Vector3(0f, 2f, 0f), new Vector3(3f, 0f, 0f));
            // Only the middle node is given a custom value, 1.
            spline.transform.GetChild(1).GetComponent<SplineNode>().customValue = 1f;
            Transform target = Scenes.Obj("Target", null, new Vector3(0f, 10f, 0f)).transform;
            // Three followers that differ only in wrap mode. Each one aims at the point closest to
            // a target straight above the middle of the curve.
            closest = new[] { WrapMode.Clamp, WrapMode.Loop, WrapMode.PingPong }.Select(mode =>
            {
                SplineAnimatorClosestPoint a = Scenes.Add<SplineAnimatorClosestPoint>(Scenes.Obj("Follower"));
                a.spline = spline; a.target = target; a.offset = 0.7f; a.wMode = mode;
                return a;
            }).ToArray();
            tinted = Scenes.Add<SplineAnimatorCustomValue>(Scenes.Obj("Tinted"));
            tinted.spline = spline; tinted.speed = 0.25f;
            body = Scenes.Add<Rigidbody>(Scenes.Obj("Body", null, new Vector3(0f, 5f, 0f)));
            Scenes.Add<SplineGravitySimulator>(body.gameObject).spline = spline;
        });
        Engine.LoadFirstScene("Splines");
        Engine.Run(1f, 0.05f);
        // The closest point is near param 0.5, and the offset 0.7 takes it to 1.2. Clamp gives 1,
        // Loop gives 0.2, and PingPong folds 1.2 back to 0.8. Vector3.ToString rounds to one
        // decimal, so positions match to about 0.05.
        Assert.Equal(new[] { 1f, 0.2f, 0.8f }.Select(p => spline.GetPositionOnSpline(p).ToString()), closest.Select(a => a.transform.position.ToString()));
        Color tint = tinted.renderer.material.color;
        Assert.True(Mathf.Abs(tint.r - 0.5f) < 0.05f && Mathf.Abs(tint.b - 0.5f) < 0.05f);
        // The body does not use gravity. It falls toward the spline: below 5 and moving down,
        // still at x 0.
        Assert.True(!body.useGravity && body.position.y < 5f && body.velocity.y < 0f && Mathf.Abs(body.position.x) < 1e-3f);
    }
}
