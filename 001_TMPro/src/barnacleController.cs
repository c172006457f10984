/*
 * Drives a creature that turns a chain of bones toward a look target and changes behaviour through
 * an integer state. States 0–6 are the creature alone, and 10–16 are the same moods with something
 * inside its trigger; entering adds 10 and leaving subtracts 10. LateUpdate runs a state's
 * one-time setup when justChangedState is set, schedules metabolism ticks and head shakes with
 * Invoke, handles the feed key, then bends every segment toward lookAtObject. MetabolismRunning
 * and DoneEating change hunger and state, and the next LateUpdate applies the change.
 */
using UnityEngine;

public class BarnacleController : MonoBehaviour
{
    public Transform rootNode;
    public BendingSegment[] segments;
    public NonAffectedJoints[] nonAffectedJoints;
    public bool overrideAnimation = false;
    public Vector3 headLookVector = Vector3.forward;
    public Vector3 headUpVector = Vector3.up;
    public Transform lookAtObject;
    public Transform lookAtObjectFallback;
    public Transform lookAtObjectFeeding;
    public Transform lookAtObjectHiding;
    public Transform headShakeLeft;
    public Transform headShakeRight;

    public Animation idleAnim;
    public Animation lookAtAnim;

    public GameObject pearl;
    public Transform spawnPearlPoint;
    public GameObject fish;
    public Transform fishSpawnPoint;

    /// <summary>
    /// The meaning of each value comes from the comments in the LateUpdate switch; a value with no
    /// case gets no setup.
    /// </summary>
    public int stateOfMind = 0;
    private bool isShaking = false;

    public ParticleSystem heartsEmitter;
    public ParticleSystem sleepEmitter;
    public ParticleSystem hungryEmitter;

    /// <summary>
    /// Flips between 1 and -1 so each HeadShake picks the other side.
    /// </summary>
    private int headShakeFlag = 1;

    public Vector3 target = Vector3.zero;
    public float effect = 1.0f;
    public Vector3 viewOffsetVector = Vector3.zero;

    /// <summary>
    /// Starts true so the first LateUpdate runs the setup of the starting state.
    /// </summary>
    private bool justChangedState = true;

    /// <summary>
    /// Starts at 50, so the first metabolism tick drops it to 49 and makes the creature hungry.
    /// </summary>
    private int hungerStat = 50;
    public float metabolism = 2.0f;
    /// <summary>
    /// True while a MetabolismRunning call is pending, so only one is scheduled at a time.
    /// </summary>
    private bool metabolismPause = false;

    private bool isPersonNear = false;
    private GameObject personObject;

    void Start()
    {
        heartsEmitter.enableEmission = false;
        sleepEmitter.enableEmission = false;
        hungryEmitter.enableEmission = false;
        if (rootNode == null)
        {
            rootNode = transform;
        }

        // The reference look and up axes are stored in the space of the first transform's parent,
        // so later bending is measured relative to that parent wherever it moves.
        for (int i = 0; i < segments.Length; i++)
        {
            BendingSegment segment = segments[i];

            Quaternion parentRot = segment.firstTransform.parent.rotation;
            Quaternion invParentRot = Quaternion.Inverse(parentRot);

            segment.referenceLookDir = invParentRot * rootNode.rotation * headLookVector.normalized;
            segment.referenceUpDir = invParentRot * rootNode.rotation * headUpVector.normalized;

            segment.angleH = 0;
            segment.angleV = 0;
            segment.dirUp = segment.referenceUpDir;

            // calculate chain length
            segment.chainLength = 1;
            // Counts the transforms from lastTransform up to firstTransform, both included; the
            // walk stops at the hierarchy root if firstTransform is not an ancestor.
            Transform tm = segment.lastTransform;
            while (tm != segment.firstTransform && tm != tm.root)
            {
                segment.chainLength++;
                tm = tm.parent;
            }

            segment.origRotations = new Quaternion[segment.chainLength];

            tm = segment.lastTransform;
            // Stored top down: index 0 is the transform nearest firstTransform and the last index
            // is lastTransform, the same order used when restoring.
            for (int j = segment.chainLength - 1; j >= 0; j--)
            {
                segment.origRotations[j] = tm.localRotation;
                tm = tm.parent;
            }
        }
    }

    void LateUpdate()
    {
        // Returns while time is stopped, so no tick is scheduled and no bending happens.
        if (Time.deltaTime == 0) { return; }
        if (metabolismPause == false)
        {
            // With metabolism 2, a tick lands about every two seconds; MetabolismRunning clears
            // the flag so the following frame schedules the next one.
            Invoke("MetabolismRunning", metabolism);
            metabolismPause = true;
        }

        // Only one HeadShake is pending at a time, and HeadShake clears isShaking, so while happy
        // the head target flips about once a second.
        if ((isShaking == false && stateOfMind == 6) || (isShaking == false && stateOfMind == 16))
        {
            isShaking = true;
            Invoke("HeadShake", 1.0f);
        }

        switch (stateOfMind)
        {
            case 0: //Idle
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    lookAtObject = lookAtObjectFallback;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 1: //Hungry
                if (justChangedState == true)
                {
                    heartsEmitter.enableEmission = false;
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = true;
                    lookAtObject = lookAtObjectFallback;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 2: //Sleepy
                if (justChangedState == true)
                {
                    lookAtObject = lookAtObjectHiding;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    sleepEmitter.enableEmission = true;
                    justChangedState = false;
                }
                break;
            case 3: //Eat
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    lookAtObject = lookAtObjectFeeding;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 4:
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = true;
                    lookAtObject = lookAtObjectFeeding;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 5:
                if (justChangedState == true)
                {
                    hungryEmitter.enableEmission = false;
                    lookAtObject = lookAtObjectFallback;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 6: //Happy
                if (justChangedState == true)
                {
                    hungryEmitter.enableEmission = false;
                    sleepEmitter.enableEmission = false;
                    heartsEmitter.enableEmission = true;
                    lookAtObject = headShakeRight;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 10: //PersonNear
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    // Looks at whatever collider entered the trigger.
                    lookAtObject = personObject.transform;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 11: //Hungry PersonNear
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    lookAtObject = personObject.transform;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 12: //Sleepy PersonNear
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    lookAtObject = personObject.transform;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 13:
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    lookAtObject = lookAtObjectFeeding;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 14:
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = true;
                    lookAtObject = lookAtObjectFeeding;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 15: //Hide PersonNear
                if (justChangedState == true)
                {
                    sleepEmitter.enableEmission = false;
                    hungryEmitter.enableEmission = false;
                    lookAtObject = lookAtObjectFallback;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    justChangedState = false;
                }
                break;
            case 16: //Happy PersonNear
                if (justChangedState == true)
                {
                    hungryEmitter.enableEmission = false;
                    sleepEmitter.enableEmission = false;
                    heartsEmitter.enableEmission = true;
                    // Queues three pearls half a second apart, then drops to state 10.
                    // justChangedState is left true, so next frame case 10 runs the person-near
                    // setup.
                    lookAtObject = headShakeRight;
                    GetComponent<Animation>().CrossFade("BarnacleSpud_Idle");
                    Invoke("ShootPearls", 1.0f);
                    Invoke("ShootPearls", 1.5f);
                    Invoke("ShootPearls", 2.0f);

                    if (stateOfMind == 16)
                    {
                        stateOfMind = 10;
                    }
                    else if (stateOfMind == 6)
                    {
                        stateOfMind = 0;
                    }

                    justChangedState = true;
                }
                break;
        }

        // Feeding works only while the state is 10, 11 or 12 and something is near. A sleepy
        // creature (12) eats for 3 seconds in state 14. The others eat for 15 seconds in state 13,
        // where metabolism skips its ticks.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (stateOfMind > 9 && stateOfMind < 13 && isPersonNear == true)
            {
                if (stateOfMind == 12)
                {
                    GameObject fishtemp =
                        (GameObject)Instantiate(fish, fishSpawnPoint.position, fishSpawnPoint.rotation);
                    stateOfMind = 14;
                    Destroy(fishtemp, 3);
                    Invoke("DoneEating", 3.0f);
                }
                else
                {
                    GameObject fishtemp =
                        (GameObject)Instantiate(fish, fishSpawnPoint.position, fishSpawnPoint.rotation);
                    stateOfMind = 13;
                    Destroy(fishtemp, 15);
                    Invoke("DoneEating", 15.0f);
                }

                justChangedState = true;
            }
        }

        // Before bending, records each unaffected joint's offset to its first child, so its
        // direction can be restored after the chain moves; a joint with no children keeps a zero
        // offset.
        Vector3[] stacks = new Vector3[nonAffectedJoints.Length];

        for (int j = 0; j < nonAffectedJoints.Length; ++j)
        {
            foreach (Transform tn in nonAffectedJoints[j].joint)
            {
                stacks[j] = tn.position - nonAffectedJoints[j].joint.position;
                break;
            }
        }

        foreach (BendingSegment segment in segments)
        {
            Transform tm = segment.lastTransform;

            // Puts the chain back to the poses saved in Start, so the bend replaces the pose
            // instead of adding to what animation set this frame.
            if (overrideAnimation)
            {
                for (int j = segment.chainLength - 1; j >= 0; j--)
                {
                    tm.localRotation = segment.origRotations[j];
                    tm = tm.parent;
                }
            }

            Quaternion parentRot = segment.firstTransform.parent.rotation;
            Quaternion invParentRot = Quaternion.Inverse(parentRot);

            // The world direction to the target is turned into the parent space of the first
            // transform.
            Vector3 lookDir = (lookAtObject.position + viewOffsetVector - segment.lastTransform.position).normalized; //this is the target's position.
            Vector3 lookDirLocal = invParentRot * lookDir;

            // Yaw is measured around the reference up axis; pitch is measured from the horizontal
            // part of the direction.
            float angleH = AngleAroundAxis(segment.referenceLookDir, lookDirLocal, segment.referenceUpDir);

            Vector3 axisV = Vector3.Cross(segment.referenceUpDir, lookDirLocal);
            Vector3 lookDirLocalH = lookDirLocal - Vector3.Project(lookDirLocal, segment.referenceUpDir);

            float angleV = AngleAroundAxis(lookDirLocalH, lookDirLocal, axisV);

            // Dead zone: the first thresholdAngleDifference degrees are ignored.
            float diffAngleH = Mathf.Max(0, Mathf.Abs(angleH) - segment.thresholdAngleDifference) * Mathf.Sign(angleH);
            float diffAngleV = Mathf.Max(0, Mathf.Abs(angleV) - segment.thresholdAngleDifference) * Mathf.Sign(angleV);

            // Example: angle 50, threshold 10, multiplier 0.5, maxAngleDifference 30. The scaled
            // part is 40·0.5 = 20 and the floor is 50−30 = 20, so the result is 20. Before the
            // clamp, the head never trails the target by more than maxAngleDifference.
            angleH = Mathf.Max(Mathf.Abs(diffAngleH) * Mathf.Abs(segment.bendingMultiplier),
                Mathf.Abs(angleH) - segment.maxAngleDifference) * Mathf.Sign(angleH) * Mathf.Sign(segment.bendingMultiplier);
            angleV = Mathf.Max(Mathf.Abs(diffAngleV) * Mathf.Abs(segment.bendingMultiplier),
                Mathf.Abs(angleV) - segment.maxAngleDifference) * Mathf.Sign(angleV) * Mathf.Sign(segment.bendingMultiplier);

            angleH = Mathf.Clamp(angleH, -segment.maxBendingAngle, segment.maxBendingAngle);
            angleV = Mathf.Clamp(angleV, -segment.maxBendingAngle, segment.maxBendingAngle);

            Vector3 axisH = Vector3.Cross(segment.referenceUpDir, segment.referenceLookDir);

            // Eases toward the target angle; with responsiveness 5 at 60 fps, each frame covers
            // about 1/12 of the gap.
            segment.angleH = Mathf.Lerp(segment.angleH, angleH, Time.deltaTime * segment.responsiveness);
            segment.angleV = Mathf.Lerp(segment.angleV, angleV, Time.deltaTime * segment.responsiveness);

            lookDirLocal = Quaternion.AngleAxis(segment.angleH, segment.referenceUpDir) *
                           Quaternion.AngleAxis(segment.angleV, axisH) * segment.referenceLookDir;
            Vector3 nwDirUp = segment.referenceUpDir;
            // OrthoNormalize makes the new up vector perpendicular to the new look direction.
            Vector3.OrthoNormalize(ref lookDirLocal, ref nwDirUp);
            Vector3 nwDirLook = lookDirLocal;

            // Up follows more slowly, at a fixed rate of 5 per second, and is then made
            // perpendicular to the look again.
            segment.dirUp = Vector3.Slerp(segment.dirUp, nwDirUp, Time.deltaTime * 5f);
            Vector3.OrthoNormalize(ref nwDirLook, ref segment.dirUp);

            // World rotation that carries the reference look frame onto the new look frame.
            Quaternion yawRot = parentRot *
                                Quaternion.LookRotation(nwDirLook, segment.dirUp) *
                                Quaternion.Inverse(parentRot * Quaternion.LookRotation(segment.referenceLookDir,
                                    segment.referenceUpDir));
            // Each transform in the chain gets 1/chainLength of the turn, and turning a parent
            // also turns its children, so lastTransform receives the full turn times effect.
            // Example: chain 3, yaw 60°, effect 1 gives each joint 20° and the tip 60°.
            Quaternion effectualYawRot = Quaternion.Slerp(Quaternion.identity, yawRot, effect / segment.chainLength);

            tm = segment.lastTransform;
            for (int j = 0; j < segment.chainLength; j++)
            {
                tm.rotation = effectualYawRot * tm.rotation;
                tm = tm.parent;
            }
        }

        // Slerps from the pre-bend offset to the new one by effect, then rotates the joint onto
        // the result. Effect 0 fully restores the joint's earlier direction; effect 1 leaves it
        // bent with the chain.
        for (int i = 0; i < nonAffectedJoints.Length; ++i)
        {
            Vector3 stack = Vector3.zero;

            foreach (Transform tn in nonAffectedJoints[i].joint)
            {
                stack = tn.position - nonAffectedJoints[i].joint.position;
                break;
            }

            Vector3 currentVector = Vector3.Slerp(stacks[i], stack, nonAffectedJoints[i].effect);
            nonAffectedJoints[i].joint.rotation = Quaternion.FromToRotation(stack, currentVector) * nonAffectedJoints[i].joint.rotation;
        }
    }

    /// <summary>
    /// Signed angle in degrees from dirA to dirB around axis, after both are flattened onto the
    /// plane normal to axis. Example: forward to right around up gives +90, because their cross
    /// product points along up.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        // Project A and B onto the plane orthogonal target axis
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);
        // Find (positive) angle between A and B
        float angle = Vector3.Angle(dirA, dirB);
        // Return angle multiplied with 1 or -1
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    /// <summary>
    /// Skips its change in the eating states 3 and 13, though the flag is still cleared. From 50 it
    /// drops to 49 (hungry, 1 or 11). After 49 more ticks it reaches 0 (sleepy, 2 or 12) and never
    /// goes below 0.
    /// </summary>
    void MetabolismRunning()
    {
        if (stateOfMind != 13 && stateOfMind != 3)
        {
            if (hungerStat > 49)
            {
                hungerStat = hungerStat - 1;
                if (hungerStat == 49)
                {
                    if (stateOfMind < 10)
                    {
                        stateOfMind = 1;
                    }
                    else
                    {
                        stateOfMind = 11;
                    }
                    justChangedState = true;
                }
            }
            else if (hungerStat > 0)
            {
                hungerStat = hungerStat - 1;
                if (hungerStat == 0)
                {
                    if (stateOfMind < 10)
                    {
                        stateOfMind = 2;
                    }
                    else
                    {
                        stateOfMind = 12;
                    }
                    justChangedState = true;
                }
            }
        }

        metabolismPause = false;
    }

    void DoneEating()
    {
        // Examples: from 20 it reaches 50, still hungry. From 30 it reaches 60, gets another 30 to
        // 90 and goes idle. From 49 it reaches 79, is set to 100 and turns happy. The <10 test
        // keeps the alone or person-near version of each mood.
        hungerStat = hungerStat + 30;

        if (hungerStat < 51)
        {
            if (stateOfMind < 10)
            {
                stateOfMind = 1;
            }
            else
            {
                stateOfMind = 11;
            }
        }
        else
        {
            if (hungerStat < 70)
            {
                hungerStat = hungerStat + 30;
                if (stateOfMind < 10)
                {
                    stateOfMind = 0;
                }
                else
                {
                    stateOfMind = 10;
                }
            }
            else
            {
                hungerStat = 100;
                if (stateOfMind < 10)
                {
                    stateOfMind = 6;
                }
                else
                {
                    stateOfMind = 16;
                }
            }
        }

        justChangedState = true;
    }

    /// <summary>
    /// Any collider entering counts. A state already at 10 or above is not raised again.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        isPersonNear = true;
        if (stateOfMind < 10)
        {
            stateOfMind = stateOfMind + 10;
        }
        justChangedState = true;

        personObject = other.gameObject;
    }

    void OnTriggerExit(Collider other)
    {
        // Drops back to the alone version of the current mood.
        isPersonNear = false;
        if (stateOfMind > 9)
        {
            stateOfMind = stateOfMind - 10;
        }
        justChangedState = true;

        personObject = null;
    }

    /// <summary>
    /// Fires a pearl forward from the spawn point at 10 units per second and removes it after 30
    /// seconds; the hearts stop on the first shot.
    /// </summary>
    void ShootPearls()
    {
        GameObject temp =
            (GameObject)Instantiate(pearl, spawnPearlPoint.position, spawnPearlPoint.rotation);
        temp.GetComponent<Rigidbody>().velocity =
            spawnPearlPoint.TransformDirection(Vector3.forward)*10.0f;
        Destroy(temp, 30);
        heartsEmitter.enableEmission = false;
    }

    void HeadShake()
    {
        // Once the state is no longer happy, it only clears isShaking and leaves the look target
        // alone.
        if (stateOfMind != 6 && stateOfMind != 16)
        {
            isShaking = false;
            return;
        }
        if (headShakeFlag == 1)
        {
            lookAtObject = headShakeLeft;
        }
        else
        {
            lookAtObject = headShakeRight;
        }
        headShakeFlag = -headShakeFlag;
        isShaking = false;
    }
}
