// Creatures, spline walkers, whimsies and ambient effects, built on the World of the start's first
// level (as the start builds its scenes) and driven by host taps, time, power and animation events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using E = WhimsyParameters.WhimsyEventType;

public class CreatureTests
{
    // Boots the start, enters its first level and builds the objects on its World in a small scene.
    static void Level(Action<GameObject> build)
    {
        // Boots the start and enters its first level.
        Play.Boot();
        Play.EnterLevel(0);
        GameObject world = LevelManager.Inst.world;
        // The builder is handed the level's World, fetched before the scene loads. The objects are
        // built there and not in the new scene's root.
        Engine.RegisterScene("CreatureTest", () => build(world));
        Application.LoadLevelAdditive("CreatureTest");
        // One frame is stepped before the test goes on.
        Engine.Frame(Program.FrameTime);
    }

    // A creature facing the camera, a box to tap, an animator where each trigger leads to its state.
    static GameObject Creature(GameObject world, string name, Vector3 position, params string[] triggers)
    {
        GameObject g = Obj(name, world, position);
        // Faces -z, with its up axis pointing out from the world's centre through its position.
        g.transform.rotation = Quaternion.LookRotation(-Vector3.forward, position.normalized);
        Add<BoxCollider>(g).size = Vector3.one;
        Animator a = Add<Animator>(g);
        // "Start" is added first. Each trigger then gets a state and a transition from any state,
        // so a trigger jumps to its state from wherever the animator is.
        a.AddState("Start", 1f, true);
        foreach (string t in triggers)
        {
            a.AddState(t, 1f, true);
            a.AddTransition(Animator.AnyState, t, AnimatorCondition.If(t));
        }
        return g;
    }

    static SkinnedMeshRenderer Mesh(GameObject g) { return Add<SkinnedMeshRenderer>(Obj(g.name + "Mesh", g)); }

    static ParticleSystem Particles(GameObject parent, string name)
    {
        ParticleSystem p = Add<ParticleSystem>(Obj(name, parent));
        // No looping or play on awake, and half-second duration and lifetime. A played burst is
        // over well within a second.
        p.playOnAwake = p.loop = false;
        p.duration = p.startLifetime = 0.5f;
        return p;
    }

    /// <summary>
    /// Every tap is followed by a tenth of a second of play.
    /// </summary>
    static void Tap(string name) { Play.Do("tap " + name); Play.Wait(0.1f); }

    /// <summary>
    /// Checks the state name on layer 0 only.
    /// </summary>
    static bool In(Component c, string state) { return c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }


    /// <summary>
    /// Takes the direction to the camera, flattened onto the plane whose normal is the creature's
    /// position (its up on the world). The creature faces the camera when its forward is within a
    /// degree of that.
    /// </summary>
    static bool FacesCamera(Transform t) { return Vector3.Angle(t.forward, Vector3.ProjectOnPlane(Camera.main.transform.position - t.position, t.position)) < 1f; }

    [Fact]
    public void DragonWakesBreathesFireAndLeavesOnTaps()
    {
        Dragon dragon = null;
        Level(world =>
        {
            GameObject g = Creature(world, "Dragon", new Vector3(0f, 3f, -4.5f), "Awake", "Fire", "Exit");
            dragon = Add<Dragon>(g);
            dragon.DragonMesh = Mesh(g);
            dragon.Fire = Particles(g, "Fire");
            dragon.ExitPoof = Particles(g, "ExitPoof");
            dragon.PoofEvent = Sound(g, "Play_Poof");
        });
        // The first tap starts the wake-up.
        Tap("Dragon");
        Tap("Dragon");                     // still waking: nothing
        Assert.True(In(dragon, "Awake"));
        // Stands in for the animation event that ends the wake-up. Only after it does a tap
        // breathe fire.
        dragon.SendMessage("WokeUp");
        Tap("Dragon");
        Assert.True(In(dragon, "Fire"));
        dragon.SendMessage("StartFire");
        Assert.True(dragon.Fire.isPlaying);
        // Stands in for the end of the fire.
        dragon.SendMessage("FireDone");
        Tap("Dragon");
        // The third accepted tap sends the dragon off, and its collider is turned off right away.
        Assert.True(In(dragon, "Exit") && !dragon.collider.enabled);
        dragon.SendMessage("ExitDone");
        // The exit event hides the mesh, plays the poof and posts the poof sound once.
        Assert.True(!dragon.DragonMesh.enabled && dragon.ExitPoof.isPlaying && Play.Posted("Play_Poof") == 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GnomeDancesWhenLeftAloneLeavesAfterATouchAndTurnsIntoAMushroomWhenTapped()
    {
        Gnome gnome = null;
        Level(world =>
        {
            GameObject g = Creature(world, "Gnome", new Vector3(0f, 3f, -4.5f), "Enter", "Exit", "Mushroom");
            gnome = Add<Gnome>(g);
            gnome.GnomeMesh = Mesh(g);
            gnome.Mushroom = Obj("Mushroom", world);
            // The mushroom starts hidden. The last tap reveals it.
            gnome.Mushroom.SetActive(false);
            gnome.Hips = Obj("Hips", g, new Vector3(0f, 0.5f, 0f)).transform;
            gnome.Poof = Particles(g, "Poof");
            gnome.PoofEvent = Sound(g, "Play_Poof");
            // The gnome is hidden for its 2-second wait. After 1.5 s it is still hidden; by 2.5 s
            // it is dancing.
            gnome.WaitTime = 2f;
            gnome.ExitTime = 0.5f;
            GameObject tap = Obj("GnomeTap", g, new Vector3(0f, 0f, 0.8f));
            Add<BoxCollider>(tap);
            // Taps land on this child box, which passes them to the gnome.
            Add<GnomeTapCollision>(tap).ParentGnomeScript = gnome;
        });
        Collider tapBox = GameObject.Find("GnomeTap").collider;
        Play.Wait(1.5f);
        Assert.False(gnome.IsDancing() || gnome.GnomeMesh.enabled || tapBox.enabled);
        Play.Wait(1f);
        Assert.True(gnome.IsDancing() && gnome.GnomeMesh.enabled && tapBox.enabled && In(gnome, "Enter"));

        Program.Tap(new Vector2(5f, 5f));  // a touch elsewhere: it leaves when its loop ends
        Play.Wait(1f);
        Assert.True(gnome.IsDancing());
        gnome.SendMessage("OnDanceLooped");
        Play.Wait(0.6f);
        // After the loop event, the 0.5-second exit ends within 0.6 s, and the gnome is fully
        // hidden again.
        Assert.False(gnome.IsDancing() || gnome.GnomeMesh.enabled || tapBox.enabled);
        Assert.Equal(1, Play.Posted("Play_Poof"));

        Play.Wait(2.5f);
        // 2.5 s later, past the 2-second wait, the gnome is back and a tap on its box hits.
        Tap("GnomeTap");
        Assert.True(gnome.Mushroom.activeSelf && In(gnome, "Mushroom") && !gnome.GnomeMesh.enabled);
        // The mushroom is placed a quarter unit below the gnome's hips.
        Assert.Equal(gnome.Hips.position + new Vector3(0f, -0.25f, 0f), gnome.Mushroom.transform.position);
        Assert.Equal(2, Play.Posted("Play_Poof"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GolemStandsOnATapThenSalutesOnASecondTapOrCrumblesAfterWaitTime()
    {
        List<Golem> golems = new List<Golem>();
        Level(world =>
        {
            foreach (float x in new[] { -1.5f, 1.5f })
            {
                GameObject g = Creature(world, x < 0 ? "Golem" : "Golem2", new Vector3(x, 3f, -4f), "Salute", "Crumble");
                // Both golems start turned sideways, so the later FacesCamera check needs the
                // golem to turn.
                g.transform.rotation = Quaternion.LookRotation(Vector3.right, g.transform.position);
                Golem golem = Add<Golem>(g);
                golem.GolemMesh = Mesh(g);
                golem.Poof = Particles(g, "Poof");
                // A 1-second entrance, 2 seconds of waiting, and a 1.5-second salute.
                golem.EntranceTime = 1f; golem.WaitTime = 2f; golem.SaluteTime = 1.5f;
                golems.Add(golem);
            }
        });
        Golem a = golems[0], b = golems[1];
        Play.Wait(0.5f);
        // Before any tap, the animator is frozen at speed 0.
        Assert.Equal(0f, a.GetComponent<Animator>().speed);
        Tap("Golem");
        // The second golem is tapped once only.
        Tap("Golem2");
        // The tap unfreezes the animator, and the collider is off for the entrance.
        Assert.True(a.GetComponent<Animator>().speed == 1f && !a.collider.enabled);
        Play.Wait(1f);
        // After the 1-second entrance, the collider is back and 2 units tall (Creature made it 1).
        Assert.True(a.collider.enabled && ((BoxCollider)a.collider).size.y == 2f);

        Tap("Golem");
        Assert.True(In(a, "Salute") && !a.collider.enabled);
        Play.Wait(1.5f);
        // Once the 1.5-second salute is over, the golem faces the camera, its mesh is hidden and
        // the poof plays.
        Assert.True(FacesCamera(a.transform) && !a.GolemMesh.enabled && a.Poof.isPlaying);
        Play.Wait(1f);
        Assert.True(In(a, "Salute"));
        // Golem2 was tapped about 3.7 s earlier (0.1 + 1 + 0.1 + 1.5 + 1). That is past the
        // 1-second entrance plus the 2-second wait, so it has crumbled without a second tap. Its
        // collider is off and its mesh still shows.
        Assert.True(In(b, "Crumble") && !b.collider.enabled && b.GolemMesh.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MammothTrumpetsOnEveryTap()
    {
        Mammoth m = null;
        Level(world => m = Add<Mammoth>(Creature(world, "Mammoth", new Vector3(0f, 3f, -4.5f), "Trumpet")));
        // The exit transition is added after the level is built. It returns Trumpet to Start after
        // one second.
        m.GetComponent<Animator>().AddExitTransition("Trumpet", "Start", 1f);
        // The loop runs twice, to show that a second tap trumpets again.
        for (int i = 0; i < 2; i++)
        {
            Tap("Mammoth");
            Assert.True(In(m, "Trumpet"));
            Play.Wait(1.5f);
            Assert.True(In(m, "Start"));
        }
    }

    [Fact]
    public void UnicornCleansItsRegionOnASecondTapOrLeavesAfterItsTimeout()
    {
        List<Unicorn> unicorns = new List<Unicorn>();
        Level(world =>
        {
            foreach (float x in new[] { -1.5f, 1.5f })
            {
                GameObject g = Creature(world, x < 0 ? "Unicorn" : "Unicorn2", new Vector3(x, 3f, -4f), "Enter", "Exit");
                Unicorn u = Add<Unicorn>(g);
                u.UnicornMesh = Mesh(g);
                u.EnterAnimationTime = u.ExitAnimationTime = 1f; u.WaitTime = 2f;
                u.Poof = Particles(g, "Poof");
                u.PoofEvent = Sound(g, "Play_Poof");
                u.RainbowFX = Add<ParticleSystem>(Obj("Rainbow", g)).gameObject;
                u.RegionToClean = Add<CleanUpRegion>(Obj("Region", world));
                Material m = new Material(Shader.Find("Diffuse"));
                // The region's material transition has the same material at both ends.
                u.RegionToClean.regionMaterials = new List<MaterialTransition> { new MaterialTransition { startMaterial = m, endMaterial = m } };
                u.RegionToClean.cleanUpObjects = new List<GameObject>();
                unicorns.Add(u);
            }
        });
        Unicorn a = unicorns[0], b = unicorns[1];
        Play.Wait(0.2f);
        Assert.False(a.UnicornMesh.enabled);
        Tap("Unicorn");
        // Unicorn2 is tapped once only. The test checks its timeout at the end.
        Tap("Unicorn2");
        // After the tap, the unicorn shows and enters, and the rainbow is not yet playing.
        Assert.True(a.UnicornMesh.enabled && In(a, "Enter") && !a.RainbowFX.GetComponent<ParticleSystem>().isPlaying);
        Tap("Unicorn");                    // still entering: nothing
        Assert.True(In(a, "Enter"));
        Play.Wait(1f);
        Tap("Unicorn");
        // A tap after the 1-second entrance powers the region, sends the unicorn out and disables
        // its collider.
        Assert.True(a.RegionToClean.IsPowered && In(a, "Exit") && !a.collider.enabled);
        Play.Wait(1f);
        Assert.True(!a.UnicornMesh.enabled && a.Poof.isPlaying);

        Play.Wait(2f);                     // the other one timed out
        // Unicorn2 left without its region being powered, and its mesh is hidden.
        Assert.True(In(b, "Exit") && !b.RegionToClean.IsPowered && !b.UnicornMesh.enabled);
        // Two poofs in all, one for each unicorn.
        Assert.Equal(2, Play.Posted("Play_Poof"));
        Assert.Empty(Engine.Exceptions);
    }

    static Spline Path(GameObject world, string name, params Vector3[] points)
    {
        GameObject g = Obj(name, world);
        // Nodes are named after the path plus their index, for example "PathA0".
        for (int i = 0; i < points.Length; i++) Add<SplineNode>(Obj(name + i, g, points[i]));
        return Add<Spline>(g);
    }

    // A closed ring of nodes on the World's surface, 20 degrees around a point above the player.
    static Spline Ring(GameObject world, string name, float radius = 5f)
    {
        // c has length 1 (0.36 + 0.64). u = right is perpendicular to c, and v = c × u is
        // perpendicular to both, so c, u and v are orthonormal. Each node is cos(0.35)·c plus
        // sin(0.35) times a unit vector in the u–v plane, so every node lies on a sphere of the
        // given radius, 0.35 rad (about 20°) from c. The angle k × 1.047 for k = 0..6 steps about
        // 60° at a time, and the seventh node almost repeats the first.
        Vector3 c = new Vector3(0f, 0.6f, -0.8f), u = Vector3.right, v = Vector3.Cross(c, u);
        return Path(world, name, Enumerable.Range(0, 7).Select(k => (c * Mathf.Cos(0.35f) + (u * Mathf.Cos(k * 1.047f) + v * Mathf.Sin(k * 1.047f)) * Mathf.Sin(0.35f)) * radius).ToArray());
    }

    static Yeti Yeti(GameObject world, string name, Spline path)
    {
        GameObject g = Creature(world, name, path.GetPositionOnSpline(0f), "Enter", "Walk", "Stop", "Wave");
        Yeti y = Add<Yeti>(g);
        y.SplinePath = path;
        y.CreatureMeshRenderer = Mesh(g);
        y.CreatureAnimator = g.GetComponent<Animator>();
        y.SmokePuff = Particles(g, "Smoke");
        // An open path. The yeti does not wrap from 1 back to 0.
        y.PathLoops = false;
        // Speed 0.1, a wait point at 40% of the path, and a 3-second wait.
        y.Speed = 0.1f; y.WaitPercentOfSpline = 0.4f; y.WaitTime = 3f;
        y.EnterAnimationTime = y.VanishTime = 1f; y.WalkTranstionTime = 0.5f;
        return y;
    }

    [Fact]
    public void YetiWalksToItsWaitPointThenVanishesOnATapOrWalksOnAfterItsTimeout()
    {
        Yeti a = null, b = null;
        Level(world =>
        {
            a = Yeti(world, "Yeti", Path(world, "PathA", new Vector3(-3f, 1.5f, -4.5f), new Vector3(3f, 1.5f, -4.5f)));
            b = Yeti(world, "Yeti2", Path(world, "PathB", new Vector3(-3f, 3.5f, -4f), new Vector3(3f, 3.5f, -4f)));
            GameObject cave = Obj("Cave", world, new Vector3(3f, -3f, -2.6f));
            Add<SphereCollider>(cave);
            // Tapping the cave is what activates the second yeti.
            Add<ActivateMagicCreature>(cave).CreatureToActivate = b;
        });
        Play.Wait(0.5f);
        Assert.False(a.CreatureMeshRenderer.enabled);
        Tap("Yeti");
        Tap("Cave");
        Assert.True(a.CreatureMeshRenderer.enabled && b.CreatureMeshRenderer.enabled && In(a, "Enter"));

        Play.Wait(7f);                     // walks, then eases to a stop just past its wait point
        // The position where the yeti stopped, reused below to show that it does not move on.
        float waitPoint = a.SplinePosition;
        Assert.InRange(waitPoint, 0.4f, 0.47f);
        Assert.True(In(a, "Stop"));
        Play.Wait(0.5f);
        Assert.Equal(waitPoint, a.SplinePosition);

        Tap("Yeti");
        Assert.True(In(a, "Wave"));
        Play.Wait(1f);
        Assert.True(FacesCamera(a.transform) && a.SmokePuff.isPlaying && !a.CreatureMeshRenderer.enabled && !a.collider.enabled);
        Play.Wait(3f);                     // its wait timed out meanwhile: it stays gone, waving
        // The timeout leaves a vanished yeti where it was, still in "Wave".
        Assert.True(In(a, "Wave") && a.SplinePosition == waitPoint);

        Assert.True(In(b, "Walk") && b.CreatureMeshRenderer.enabled);
        Play.Wait(5f);
        // Yeti2 was never tapped at its wait point. After its wait it walked on to the end of its
        // open path and disappeared.
        Assert.True(b.SplinePosition == 1f && !b.CreatureMeshRenderer.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    static WanderingAnimal Animal(GameObject world, string name, Spline path, string sound)
    {
        GameObject g = Creature(world, name, path.GetPositionOnSpline(0f), "Walk", "Pause", "Run");
        WanderingAnimal w = Add<WanderingAnimal>(g);
        w.SplinePath = path;
        w.TappedSound = Sound(g, sound);
        w.Acceleration = 10f;
        // Pauses come exactly one second apart and last exactly one second, since each min equals
        // its max.
        w.PauseInterval = w.PauseWaitTime = new WanderingAnimal.MinMax { Min = 1f, Max = 1f };
        w.StartledTime = 1f; w.RunSpeed = 4f;
        return w;
    }

    /// <summary>
    /// Distance in spline param the short way around a loop. From 0.9 to 0.1: Repeat(-0.8, 1) =
    /// 0.2, and the result is min(0.2, 0.8) = 0.2.
    /// </summary>
    static float Moved(float from, float to) { float d = Mathf.Repeat(to - from, 1f); return Mathf.Min(d, 1f - d); }

    [Fact]
    public void WanderingAnimalPausesNowAndThenAndRunsWhenTappedIfItCanBeStartled()
    {
        WanderingAnimal deer = null, sheep = null;
        Level(world =>
        {
            Spline ring = Ring(world, "Ring");
            deer = Animal(world, "Deer", ring, "Play_Deer");
            deer.CanBeStartled = true;
            sheep = Animal(world, "Sheep", ring, "Play_Sheep");
            sheep.SplinePosition = 0.5f;
            // The sheep stands still halfway round the same ring.
            sheep.WanderSpeed = 0f;
        });
        float length = deer.SplinePath.Length;
        Play.Wait(0.5f);                   // walking, not startled at load
        // After half a second, the deer has walked between 0.3 and 0.6 world units (param times
        // the ring's length).
        Assert.InRange(deer.SplinePosition * length, 0.3f, 0.6f);
        Assert.True(!In(deer, "Run") && Play.Posted("Play_Deer") == 0);
        Play.Wait(0.8f);
        float paused = deer.SplinePosition;
        // About 1.3 s in, past its 1-second pause interval, the deer is paused.
        Assert.True(In(deer, "Pause"));
        Play.Wait(0.5f);
        Assert.Equal(paused, deer.SplinePosition);
        Play.Wait(0.8f);
        // About a second into the pause, the deer is walking again and has moved on.
        Assert.True(In(deer, "Walk") && deer.SplinePosition > paused);

        Tap("Sheep");                      // cannot be startled
        Assert.True(!In(sheep, "Run") && Play.Posted("Play_Sheep") == 0);
        Tap("Deer");
        Assert.True(In(deer, "Run") && Play.Posted("Play_Deer") == 1);
        float from = deer.SplinePosition;
        Play.Wait(0.5f);
        // At run speed 4, half a second covers about 2 units.
        Assert.InRange(Moved(from, deer.SplinePosition) * length, 1.8f, 2.2f);
        Play.Wait(0.6f);
        from = deer.SplinePosition;
        Play.Wait(0.3f);
        // The 1-second startle is over and the deer walks again, covering 0.25 to 0.35 units in
        // 0.3 s.
        Assert.True(In(deer, "Walk"));
        Assert.InRange(Moved(from, deer.SplinePosition) * length, 0.25f, 0.35f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SplineWalkerStaysOnALoopingPathAndKeepsItsHeadingAtTheEndOfAnOpenOne()
    {
        WanderingAnimal looping = null, open = null;
        Level(world =>
        {
            looping = Animal(world, "Looper", Ring(world, "Ring"), "Play_Loop");
            // Ground snapping and pauses are off for the looping walker.
            looping.SnapToGround = looping.Pauses = false;
            looping.YOffset = 0.5f;
            open = Animal(world, "Walker", Path(world, "Line", new Vector3(-2f, -2.5f, -3.8f), new Vector3(2f, -2.5f, -3.8f)), "Play_Walk");
            open.PathLoops = open.Pauses = false;
            looping.WanderSpeed = open.WanderSpeed = 4f;
        });
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame(Program.FrameTime);
            // Checked every frame: the looping walker sits exactly on its spline point, with no
            // 0.5 YOffset added.
            Assert.Equal(looping.SplinePath.GetPositionOnSpline(looping.SplinePosition), looping.transform.position);
        }
        Assert.Equal(1f, open.SplinePosition);
        // After 100 frames, the open walker has stopped at the end of its 4-unit line. It still
        // faces +x, flattened onto its local ground plane.
        Assert.True(Vector3.Angle(open.transform.forward, Vector3.ProjectOnPlane(Vector3.right, open.transform.position)) < 5f);
        Assert.Empty(Engine.Exceptions);
    }

    // The world's ground: a sphere on the Ground layer.
    static GameObject Ground(GameObject world, float radius)
    {
        GameObject ground = Obj("Ground", world);
        ground.layer = LayerMask.NameToLayer("Ground");
        // The sphere is centred on the World's origin, so points on the ground lie at the given
        // radius.
        Add<SphereCollider>(ground).radius = radius;
        return ground;
    }

    static HerdLeader Herd(GameObject world, GameObject leader, int followers)
    {
        HerdLeader herd = Add<HerdLeader>(leader);
        // Each follower keeps within 0.5 of the leader and wants at least 0.4 from the others.
        herd.HerdRadius = 0.5f;
        herd.MinDistBetweenHerdMembers = 0.4f;
        herd.HerdMembers = Enumerable.Range(0, followers).Select(i =>
            Add<HerdFollower>(Creature(world, leader.name + "Calf" + i, leader.transform.position * 0.8f, "Walk", "Pause", "Run"))).ToArray();
        return herd;
    }

    [Fact]
    public void HerdFollowsItsLeaderOnTheGroundAndIsStartledByATapOnAFollower()
    {
        HerdLeader herd = null;
        Level(world =>
        {
            Ground(world, 5f);
            WanderingAnimal leader = Animal(world, "Bull", Ring(world, "Ring"), "Play_Stampede");
            // Pauses and the leader's own collider are off, so the tap can only reach it through a
            // follower.
            leader.Pauses = leader.collider.enabled = false;
            herd = Herd(world, leader.gameObject, 3);
        });
        Play.Wait(3f);
        foreach (HerdFollower f in herd.HerdMembers)
        {
            Assert.InRange((f.transform.position - herd.transform.position).magnitude, 0.05f, 0.8f);
            // Every follower has come up onto the radius-5 ground.
            Assert.Equal(5f, f.transform.position.magnitude, 3);
        }
        Tap(herd.HerdMembers[0].name);
        // The tap on the follower plays "Run" on the leader's animator and posts its sound.
        Assert.True(In(herd, "Run") && Play.Posted("Play_Stampede") == 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HerdFollowersSpreadOutAtOnceInALevelOpenedAtTheStartOfTheGame()
    {
        HerdLeader herd = null;
        Play.OpenLevel(0, () =>
        {
            GameObject world = GameObject.Find("World");
            herd = Herd(world, Obj("Leader", world, new Vector3(0f, 3f, -4f)), 3);
        });
        Play.Wait(0.1f);
        // After a tenth of a second, the three followers already stand in three different places.
        Assert.Equal(3, herd.HerdMembers.Select(f => f.transform.position).Distinct().Count());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HerdFollowersTakeTheirPlacesOffTheGroundAndChangeThemOnlyEveryFewSecondsWhenTooClose()
    {
        HerdLeader herd = null;
        // A fixed seed makes the random offsets repeat from run to run.
        UnityEngine.Random.seed = 7;
        Level(world => herd = Herd(world, Obj("Leader", world, new Vector3(0f, 3f, -4f)), 2));
        // Two followers within 0.5 of the leader can be at most 1 apart, so a minimum of 2 is
        // never met.
        herd.MinDistBetweenHerdMembers = 2f;   // always too close: offsets change only ChangeOffsetTime apart
        Play.Wait(0.1f);
        Vector3[] places = herd.HerdMembers.Select(f => f.transform.position).ToArray();
        // Each follower is within the 0.5 herd radius, with a small float margin. There is no
        // ground here to lift them.
        foreach (Vector3 p in places) Assert.InRange((p - herd.transform.position).magnitude, 0f, 0.5001f);
        Play.Wait(3f);
        Assert.Equal(places, herd.HerdMembers.Select(f => f.transform.position).ToArray());
        Play.Wait(2f);                     // then they pick new places
        Assert.NotEqual(places, herd.HerdMembers.Select(f => f.transform.position).ToArray());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WhimsyReactsToTapsPowerAnimationEventsAndOtherWhimsies()
    {
        Whimsy flower = null;
        PowerSource plug = null;
        EventPrompt prompt = null;
        // A prefab, so a spawned copy is named "Butterfly(Clone)".
        GameObject butterfly = Engine.Prefab(() => Obj("Butterfly"));
        Level(world =>
        {
            GameObject g = Creature(world, "Flower", new Vector3(0f, 3f, -4.5f), "Wilt");
            flower = Add<Whimsy>(g);
            Whimsy bee = Add<Whimsy>(Obj("Bee", world));
            bee.WhimsyParams.Add(new WhimsyParameters { WhimsyEvent = E.WhimsyTrigger, SoundToPlay = Sound(bee.gameObject, "Play_Buzz") });
            plug = flower.PowerSourceToMonitor = Add<PowerSource>(Obj("Plug", world));
            prompt = Add<EventPrompt>(Obj("Prompt", world));
            // One empty list serves as both the icons and the locks.
            prompt.PromptIcons = prompt.LockInteraction = new List<GameObject>();
            flower.WhimsyParams.AddRange(new[]
            {
                new WhimsyParameters { WhimsyEvent = E.Tap, ChanceToTrigger = 0f, SoundToPlay = Sound(g, "Play_Never") },
                new WhimsyParameters { WhimsyEvent = E.Tap, Cooldown = 1f, SoundToPlay = Sound(g, "Play_Giggle"), ParticleToPlay = Particles(g, "Pollen") },
                new WhimsyParameters { WhimsyEvent = E.PowerSourceOn, SpawnObject = butterfly, SpawnObjectTransform = Obj("Spot", g, Vector3.up).transform, SpawnObjectParent = world.transform },
                new WhimsyParameters { WhimsyEvent = E.PowerSourceOff, AnimatorToTrigger = g.GetComponent<Animator>(), TriggerName = "Wilt" },
                new WhimsyParameters { WhimsyEvent = E.AnimationEvent, WhimsyName = "Yawn", SoundToPlay = Sound(g, "Play_Yawn") },
                new WhimsyParameters { WhimsyEvent = E.AnimationEvent, WhimsyName = "Sneeze", TutorialPrompt = prompt, OtherWhimsyToTrigger = { bee } },
            });
        });
        GameObject pollen = flower.WhimsyParams[1].ParticleToPlay.gameObject;
        Play.Wait(0.1f);
        // The pollen object starts inactive.
        Assert.False(pollen.activeSelf);

        plug.TurnOnPower(plug);
        Play.Wait(0.1f);
        Transform spawned = GameObject.Find("Butterfly(Clone)").transform;
        Assert.Equal(LevelManager.Inst.world.transform, spawned.parent);
        // The butterfly is spawned at the Spot one unit up from the flower, and parented to the
        // World.
        Assert.Equal(flower.transform.position + flower.transform.up, spawned.position);
        plug.TurnOffPower();
        Play.Wait(0.1f);
        Assert.True(In(flower, "Wilt"));

        flower.SendMessage("TriggerAnimationEvent", "Sneeze");
        // The Sneeze event completes the prompt and triggers the bee. The Yawn entry, keyed to
        // another name, stays silent.
        Assert.True(prompt.IsCompleted() && Play.Posted("Play_Buzz") == 1 && Play.Posted("Play_Yawn") == 0);

        Tap("Flower");
        // The chance-0 tap entry never plays, while the other tap entry does.
        Assert.True(Play.Posted("Play_Giggle") == 1 && Play.Posted("Play_Never") == 0);
        Assert.True(pollen.activeSelf && pollen.GetComponent<ParticleSystem>().isPlaying);
        Tap("Flower");                     // cooling down
        Assert.Equal(1, Play.Posted("Play_Giggle"));
        Play.Wait(1f);
        // Once the half-second burst has run out, the pollen object is inactive again.
        Assert.False(pollen.activeSelf);
        Tap("Flower");
        // A second later the 1-second cooldown is over, so the tap giggles again.
        Assert.Equal(2, Play.Posted("Play_Giggle"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SplineDecorationsPlaceTheirCopiesAlongTheSpline()
    {
        DistributePrefabAcrossSpline still = null, moving = null;
        SpawnGameObjectAlongSpline single = null;
        GameObject stone = Engine.Prefab(() => Obj("Stone"));
        Level(world =>
        {
            foreach (bool every in new[] { false, true })
            {
                DistributePrefabAcrossSpline d = Add<DistributePrefabAcrossSpline>(Obj(every ? "Fence" : "Wall", world));
                // Each line runs 8 units along x at y 0.
                d.spline = Path(world, d.name + "Line", new Vector3(-4f, 0f, -6f), new Vector3(4f, 0f, -6f));
                d.prefab = stone;
                d.updateEveryFrame = every;
                if (every) moving = d; else still = d;
            }
            single = Add<SpawnGameObjectAlongSpline>(Obj("Sign", world));
            single.spline = still.spline;
            single.prefab = stone;
            single.paramPosition = 0.25f;
        });
        Play.Wait(0.1f);
        Transform[] stones = still.GetComponentsInChildren<Transform>().Where(t => t.name == "Stone(Clone)").ToArray();
        Assert.Equal(4, stones.Length);
        // The still line gets four copies, at x -4, -2, 0 and 2, each at y 1.
        for (int i = 0; i < 4; i++) Assert.True((new Vector3(-4f + 2f * i, 1f, -6f) - stones[i].position).magnitude < 1e-3f);
        // Param 0.25 of the line from -4 to 4 is x -2.
        Assert.True((new Vector3(-2f, 0f, -6f) - single.transform.GetChild(0).position).magnitude < 1e-3f);

        still.spline.transform.position += Vector3.up;
        moving.spline.transform.position += Vector3.up;
        Play.Wait(0.1f);
        // Without updateEveryFrame, the copies stay where they were first placed after the line
        // moves up.
        Assert.Equal(1f, stones[0].position.y);
        // The updating copy follows its line up, from y 1 to y 2.
        Assert.Equal(2f, moving.transform.GetChild(0).position.y);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AmbientEffectsFaceSpinScrollGrowSoundAndGoAway()
    {
        Material scrolled = new Material(Shader.Find("Water")), queued = new Material(Shader.Find("Glow"));
        Transform billboard = null, arrow = null, spinner = null, mover = null, flower = null;
        GameObject timed = null, puff = null;
        ParticleSystem steam = null;
        Level(world =>
        {
            GameObject vent = Obj("Vent", world);
            steam = Particles(vent, "Steam");
            PlaySoundForParticle sound = Add<PlaySoundForParticle>(vent);
            sound.PlayEvent = Sound(vent, "Play_Steam");
            sound.StopEvent = Sound(vent, "Stop_Steam");
            billboard = Add<BillboardObject>(Obj("Billboard", world, new Vector3(2f, 0f, -6f))).transform;
            arrow = Add<BillboardRotateToFaceObject>(Obj("Arrow", world, new Vector3(-2f, 0f, -6f))).transform;
            arrow.GetComponent<BillboardRotateToFaceObject>().ObjectToFace = world;
            Rotation r = Add<Rotation>(Obj("Cloud", world));
            r.PickRandomAxis = false; r.VectorRotationSpeed = 90f;
            spinner = r.transform;
            MeshRenderer water = Add<MeshRenderer>(Obj("Water", world));
            water.sharedMaterial = scrolled;
            Add<UVScroller>(water.gameObject);
            timed = Obj("Spark", world);
            Add<TimedDestruction>(timed).seconds = 0.5f;
            puff = Obj("Puff", world);
            Particles(puff, "PuffParticles");
            Add<DestoryParticleAfterLifetime>(puff);
            AnimateBetweenPoints a = Add<AnimateBetweenPoints>(Obj("Bird", world));
            a.StartPoint = Obj("From", world, new Vector3(0f, 0f, -6f));
            a.EndPoint = Obj("To", world, new Vector3(2f, 0f, -6f));
            a.EasingType = iTween.EaseType.linear;
            mover = a.transform;
            flower = Obj("Daisy", world).transform;
            Add<FlowerScatterGrow>(Obj("Meadow", world)).flowers = new[] { flower.gameObject };
            MeshRenderer layered = Add<MeshRenderer>(Obj("Layered", world));
            Add<SetLayer>(layered.gameObject).layerName = "Foreground";
            SetShaderRenderQueue queue = Add<SetShaderRenderQueue>(layered.gameObject);
            queue.materials = new[] { queued };
            queue.renderQueue = new[] { 3100 };
        });
        // Right after load, the flower is scaled down to 0.01.
        Assert.Equal(0.01f, flower.localScale.x, 4);
        Assert.Equal("Foreground", GameObject.Find("Layered").renderer.sortingLayerName);
        Quaternion spun = spinner.rotation;
        Play.Wait(0.5f);
        Assert.Equal(0f, Quaternion.Angle(Camera.main.transform.rotation, billboard.rotation), 2);
        // The arrow faces the camera, with its up turned toward the World's centre.
        Assert.True(Vector3.Angle(arrow.forward, Camera.main.transform.position - arrow.position) < 0.5f);
        Assert.True(Vector3.Angle(arrow.up, Vector3.ProjectOnPlane(-arrow.position, arrow.forward)) < 0.5f);
        // 90 degrees a second for half a second is 45 degrees, to the nearest degree.
        Assert.Equal(45f, Quaternion.Angle(spun, spinner.rotation), 0);
        // After half a second, the scroller has moved the water material's x offset to 0.25.
        Assert.Equal(0.25f, scrolled.GetTextureOffset("_MainTex").x, 2);
        Assert.Equal(3100, queued.renderQueue);
        // A linear ease from x 0 to x 2 is near x 1 after half a second.
        Assert.InRange(mover.position.x, 0.9f, 1.1f);
        // Unity objects test false once destroyed, so these check that both still exist.
        Assert.True(timed && puff);
        Play.Wait(1f);
        // By now the 0.5-second timer and the particle lifetime have destroyed both objects.
        Assert.False(timed || puff);
        // The flower has grown to full size.
        Assert.Equal(Vector3.one, flower.localScale);

        // the steam sound plays once while emission is on (even with nothing alive), stops once
        Assert.True(Play.Posted("Play_Steam") == 1 && Play.Posted("Stop_Steam") == 0);
        steam.loop = true;
        steam.Play();
        Play.Wait(0.5f);
        steam.enableEmission = false;
        Play.Wait(0.2f);
        // Emission is off, but particles from the last 0.5 s are still alive, so no stop sound has
        // been posted yet.
        Assert.Equal(0, Play.Posted("Stop_Steam"));
        Play.Wait(0.5f);
        // Once those particles die, the stop posts once, and the play count stays at 1.
        Assert.True(Play.Posted("Play_Steam") == 1 && Play.Posted("Stop_Steam") == 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SplineCopyPushedAwayFromTheWorldStaysPutWhenUpdatedEveryFrame()
    {
        SpawnGameObjectAlongSpline sign = null;
        GameObject stone = Engine.Prefab(() => Obj("Stone"));
        Level(world =>
        {
            sign = Add<SpawnGameObjectAlongSpline>(Obj("Sign", world));
            sign.spline = Path(world, "Line", new Vector3(-4f, 0f, -6f), new Vector3(4f, 0f, -6f));
            sign.prefab = stone;
            // The copy is pushed out from the World by the point's own offset from the World's
            // position.
            sign.offsetFromWorld = 1f;
            sign.updateEveryFrame = true;
        });
        Play.Wait(1f);
        Vector3 point = sign.spline.GetPositionOnSpline(0f);
        // For example, with the World at the origin, the point (-4, 0, -6) gives (-8, 0, -12).
        Vector3 expected = point + (point - LevelManager.Inst.world.transform.position);
        Assert.True((expected - sign.transform.GetChild(0).position).magnitude < 1e-3f, sign.transform.GetChild(0).position.ToString());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WalkersAndHerdsSnapToTheGroundLayerNotToATriggerOnAHigherLayer()
    {
        HerdLeader herd = null;
        Level(world =>
        {
            GameObject ground = Ground(world, 5f), shell = Obj("Shell", world);
            // The trigger shell is on the next layer up and is larger than the ground, so a snap
            // that took any layer would land on the shell at radius 6.
            shell.layer = ground.layer + 1;
            SphereCollider trigger = Add<SphereCollider>(shell);
            trigger.radius = 6f;
            trigger.isTrigger = true;
            WanderingAnimal leader = Animal(world, "Bull", Ring(world, "Ring"), "Play_Stampede");
            leader.Pauses = false;
            herd = Herd(world, leader.gameObject, 2);
        });
        Play.Wait(1f);
        foreach (Transform t in herd.HerdMembers.Select(f => f.transform).Append(herd.transform))
            Assert.Equal(5f, t.position.magnitude, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWalkerSnapsToTheGroundOfALargeWorld()
    {
        WanderingAnimal walker = null;
        Level(world =>
        {
            Ground(world, 40f);
            // The ring is built at radius 40, the same as the ground, so a snap must reach that
            // far.
            walker = Animal(world, "Bull", Ring(world, "Ring", 40f), "Play_Stampede");
            walker.Pauses = false;
        });
        Play.Wait(1f);
        Assert.Equal(40f, walker.transform.position.magnitude, 3);
        Assert.Empty(Engine.Exceptions);
    }
}
