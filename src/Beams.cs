/*
 * Builds and grows a curved beam from an emitter to a receiver's target. AimBeam builds a chain of
 * helper transforms, each segLength past the previous one and pitched by segmentAngle relative to
 * it, so the pitch accumulates into an arc, and it clones the particle template onto each section.
 * Update clamps segments to 1..9 and rebuilds the chain when the count changes. While powered, it
 * lengthens the beam each frame, moves testSphere as the tip along the chain and rewrites the line
 * vertices. Changing currentBeamType swaps in a new beam prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable pair of an audio event name and a trigger message name, editable in the inspector.
/// </summary>
[System.Serializable]
public class AudioData
{
    public string audioEvent;
    public string triggerMessage;
}

public class BeamEmitter : MonoBehaviour
{
    public Transform SolarBeamPrefab;

    public Transform WindBeamPrefab;

    public Transform WasteBeamPrefab;
	
	public Transform CarbonBeamPrefab;

    public Transform BatteryBeamPrefab;

    public BeamReceiver TargetReceiver;
    public Transform MyBeam;
    public LineRenderer MyBeamLineR;
    public ParticleSystem MyParticles;

    public Transform segmentHelper;
    public List<Transform> segmentHelpers;
    public List<ParticleSystem> segmentParticles;

    public int segments = 1;
    private int lastSegments;

    public bool Powered;
    public float beamLength;
    public GameObject testSphere;

    private float segLength;

    /// <summary>
    /// MAX means no type is chosen; both fields start equal, so no prefab loads until
    /// currentBeamType changes.
    /// </summary>
    public ItemToCarry.ItemType currentBeamType = ItemToCarry.ItemType.MAX;
    private ItemToCarry.ItemType lastBeamType = ItemToCarry.ItemType.MAX;

	float arcAngleMod = 1.0f, arcDistMod=1.0f;

    /// <summary>
    /// A type with no matching prefab leaves the current beam in place but is still recorded, so
    /// Update does not retry it.
    /// </summary>
    public void LoadBeamType(ItemToCarry.ItemType type)
    {
       
        Transform beam = null;
        if (type == ItemToCarry.ItemType.Battery)
        {
            beam = Instantiate(BatteryBeamPrefab) as Transform;
        }
        if (type == ItemToCarry.ItemType.SolarPanel)
        {
            beam = Instantiate(SolarBeamPrefab) as Transform;
        }
        if (type == ItemToCarry.ItemType.WindTurbine)
        {
            beam = Instantiate(WindBeamPrefab) as Transform;
        }
        if (type == ItemToCarry.ItemType.Waste)
        {
            beam = Instantiate(WasteBeamPrefab) as Transform;
        }
        if (type == ItemToCarry.ItemType.EnergyCube)
        {
            beam = Instantiate(CarbonBeamPrefab) as Transform;
        }

        if (beam != null)
        {
            // cleanup
            testSphere.transform.parent = transform;

            // re-parent
            Vector3 localPos = MyBeam.localPosition;
            // The new beam takes the old beam's parent and local pose.
            Quaternion localRot = MyBeam.localRotation;
            Transform oldParent = MyBeam.gameObject.transform.parent; 
            Destroy(MyBeam.gameObject);
            MyBeam = beam;
            MyBeam.parent = oldParent;
            MyBeam.localPosition = localPos;
            MyBeam.localRotation = localRot;
            MyBeamLineR = MyBeam.GetComponentInChildren<LineRenderer>();
            MyParticles = MyBeam.GetComponentInChildren<ParticleSystem>();
            segmentHelper = MyBeam.FindChild("segmentHelper");
            SetPowered(false);
            // -1 never equals the clamped segment count, so the next Update rebuilds the chain on
            // the new beam.
            lastSegments = -1;
        }

        lastBeamType = currentBeamType = type;
        
    }

    void Start()
    {
        if (MyBeam != null)
        {
            MyBeamLineR = MyBeam.GetComponentInChildren<LineRenderer>();
        }
        if (MyBeam != null)
        {
            MyParticles = MyBeam.GetComponentInChildren<ParticleSystem>();
        }
        SetPowered(false);
    }

    public void SetPowered(bool bPower)
    {
        Powered = bPower;
        // Hiding or showing the beam also restarts its growth from zero.
        MyBeam.gameObject.SetActive(bPower);
        beamLength = 0.0f;
    }


    void Update()
    {
        if (currentBeamType != lastBeamType)
        {
            LoadBeamType(currentBeamType);
        }

        // Lets Powered be set directly as a field; the next Update shows or hides the beam to
        // match.
        if (Powered != MyBeam.gameObject.activeSelf)
        {
            SetPowered(Powered);
        }

        if (TargetReceiver == null)
        {
            return;
        }

        if (segments <= 0)
        {
            segments = 1;
        }
        if (segments > 9)
        {
            segments = 9;
        }

        // The chain is rebuilt only when the count changes, not when the target moves.
        if (segments != lastSegments)
        {
            AimBeam(TargetReceiver.MyTarget, segments);
        }
        lastSegments = segments;

        if (Powered)
        {
            // Growth is per frame, not per second: from zero it reaches 1 after about 34 frames.
            beamLength += 0.03f;
            if (beamLength < 0.0f)
            {
                beamLength = 0.0f;
            }
            if (beamLength > 1.0f)
            {
                beamLength = 1.0f;
            }


            // Finds the section holding the tip: with 4 segments and beamLength 0.6, 0.6 / 0.25 =
            // 2.4 floors to 2. At beamLength 1 it is 4, the last helper, since segmentHelpers
            // holds segments + 1 entries.
            int sectionIndex = Mathf.FloorToInt(beamLength / (1.0f / segments));
            if (sectionIndex < 0)
            {
                sectionIndex = 0;
            }
            if (sectionIndex > segments)
            {
                sectionIndex = segments;
            }

            testSphere.transform.parent = segmentHelpers[sectionIndex].transform;
            testSphere.transform.localPosition = Vector3.zero;

            float sectionStart = sectionIndex * (1.0f / segments);
            float lengthIntoSection = beamLength - sectionStart;

            // Fraction through the section: (0.6 - 0.5) / 0.25 = 0.4, so the tip sits 0.4
            // segLength along helper 2.
            float ratio = lengthIntoSection / (1.0f / segments);

            testSphere.transform.localPosition = new Vector3(0, 0, segLength * ratio);

            

            for (int partIndex = 0; partIndex < segmentParticles.Count; partIndex++)
            {
                // Particles show only on sections the tip has fully passed.
                segmentParticles[partIndex].gameObject.SetActive(partIndex < sectionIndex);
            }

            
            // Vertices are the beam origin, then the end helper of each passed section, then the
            // tip, all in the beam's local space.
            MyBeamLineR.SetVertexCount(sectionIndex + 2);

            MyBeamLineR.SetPosition(0, Vector3.zero);
            for (int i = 0; i < sectionIndex; i++) {
                MyBeamLineR.SetPosition(i+1, (MyBeam.transform).worldToLocalMatrix.MultiplyPoint(segmentHelpers[i+1].transform.position));
            }
            MyBeamLineR.SetPosition(sectionIndex+1, (MyBeam.transform).worldToLocalMatrix.MultiplyPoint(testSphere.transform.position));
        }
    }

    /// <summary>
    /// The arc table is keyed on the segments field, while the chain length comes from sections;
    /// Update passes segments for both.
    /// </summary>
    public void AimBeam(Transform target, int sections)
    {
        // The tip may still hang under an old helper, so it is moved out before they are destroyed.
        testSphere.transform.parent = transform;
        foreach (Transform t in segmentHelpers)
        {
            if (t != null) {
                Destroy(t.gameObject);
            }
        }
        segmentHelpers.Clear();

        foreach (ParticleSystem p in segmentParticles)
        {
            // MyParticles is the template for the clones, so it is not destroyed.
            if (p != null && p != MyParticles)
            {
                Destroy(p.gameObject);
            }
        }
        segmentParticles.Clear();

        // More sections pitch each step more and stretch each step slightly; a single section uses
        // no modifier.
        switch (segments)
        {
        case 2:
            arcAngleMod = 1.35f;
            arcDistMod = 1.02f;
            break;
        case 3:
            arcAngleMod = 1.52f;
            arcDistMod = 1.03f;
            break;
        case 4:
            arcAngleMod = 1.61f;
            arcDistMod = 1.04f;
            break;
        case 5:
            arcAngleMod = 1.66f;
            arcDistMod = 1.04f;
            break;
        case 6:
            arcAngleMod = 1.71f;
            arcDistMod = 1.04f;
            break;
        case 7:
            arcAngleMod = 1.76f;
            arcDistMod = 1.04f;
            break;
        case 8:
            arcAngleMod = 1.79f;
            arcDistMod = 1.05f;
            break;
        case 9:
            arcAngleMod = 1.82f;
            arcDistMod = 1.05f;
            break;
        default:
            arcAngleMod = 1.0f;
            arcDistMod = 1.0f;
            break;
        }


        // The template is active while it is cloned, so the clones start active; it is hidden
        // again at the end.
        MyParticles.gameObject.SetActive(true);

        // Root helper at the beam origin, the first of the segments + 1 entries in segmentHelpers.
        segmentHelper = new GameObject().transform;
        segmentHelper.parent = MyBeam;
        segmentHelper.localPosition = Vector3.zero;
        segmentHelper.localRotation = Quaternion.identity;
        segmentHelper.localScale = Vector3.one;

        Vector3 beamEndPosOffset = MyBeam.position - target.position;
        beamEndPosOffset = (MyBeam.transform).worldToLocalMatrix.MultiplyVector(beamEndPosOffset);
        // Provisional end point, overwritten once the chain is built.
        MyBeamLineR.SetPosition(1, new Vector3(0,0,beamEndPosOffset.magnitude));


        // Only the pitch from LookAt is kept, then split across the sections. The beam itself is
        // reset to zero pitch so the helper chain alone produces the curve. The pitch is read as
        // -180..180, so a target above the emitter gives a negative angle rather than one near 360.
        MyBeam.LookAt(TargetReceiver.MyTarget.transform, MyBeam.parent.up);
        float beamAngle = MyBeam.localEulerAngles.x;
        if (beamAngle > 180f) beamAngle -= 360f;

        // With a pitch of -30 and 3 sections, each helper adds -30 / 3 * 1.52 = -15.2 degrees, and
        // each section is a third of the distance times 1.03.
        float segmentAngle = beamAngle / sections * arcAngleMod;
        segLength = beamEndPosOffset.magnitude / sections * arcDistMod;

        // Particle lifetime grows with section length.
        MyParticles.startLifetime = segLength * 3.0f;

        MyBeam.localEulerAngles = new Vector3(0, MyBeam.localEulerAngles.y, MyBeam.localEulerAngles.z);

        segmentHelper.localPosition = new Vector3(0, 0, 0);
        segmentHelper.localEulerAngles = new Vector3(segmentAngle, 0, 0);

        MyBeamLineR.SetPosition(1, (MyBeam.transform).worldToLocalMatrix.MultiplyPoint(segmentHelper.position));

        MyBeamLineR.SetVertexCount(sections + 1);

        segmentHelpers.Add(segmentHelper);

        Transform lastSection = segmentHelper;
        // Each pass puts a particle clone at the start of the section, then adds a new helper
        // segLength along the previous helper's forward axis and pitched again, and sets vertex i
        // + 1 to that helper.
        for (int i = 0; i < sections; i++)
        {
            ParticleSystem newSegmentParticles = Instantiate(MyParticles) as ParticleSystem;
            newSegmentParticles.transform.parent = lastSection.transform;
            newSegmentParticles.transform.localPosition = Vector3.zero;
            newSegmentParticles.transform.localRotation = Quaternion.identity;
            newSegmentParticles.transform.localScale = Vector3.one;
            newSegmentParticles.startLifetime = segLength * 3.0f;
            segmentParticles.Add(newSegmentParticles);

            GameObject newSection = new GameObject();
            newSection.transform.parent = lastSection;
            newSection.transform.localPosition = new Vector3(0, 0, segLength);
            newSection.transform.localEulerAngles = new Vector3(segmentAngle, 0, 0);
            newSection.transform.localScale = Vector3.one;
            lastSection = newSection.transform;

            MyBeamLineR.SetPosition(i+1, (MyBeam.transform).worldToLocalMatrix.MultiplyPoint(newSection.transform.position));
            segmentHelpers.Add(newSection.transform);
        }

        MyParticles.gameObject.SetActive(false);
    }
}


/// <summary>
/// Holds the point that emitters aim at and has no behaviour of its own.
/// </summary>
public class BeamReceiver : MonoBehaviour
{
    public Transform MyTarget;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}
