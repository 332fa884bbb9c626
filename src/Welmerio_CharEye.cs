/*
 * Moves a character's eyes in idle glances and fires blinks. While active with both eyes set, each
 * Update adds frame time. Once that reaches the hold time, it recentres the eyes or offsets both
 * by the same random angles from their rest rotations. It reapplies the held pose every frame.
 * Blinks come from an Animator trigger at random intervals, independent of the eyes.
 */
using UnityEngine;
using Welmerio;

public class Welmerio_CharEye : MonoBehaviour
{
    public Transform LeftEye;
    public Transform RightEye;

    public float MaxAngleHor;
    public float MaxAngleVer;
    public float RandomTime;
    public float CenterTime;

    [Header("Blink Eyes")]
    public Animator BlinkAnimator;

    private Quaternion LeftCenterRotation;
    private Quaternion RightCenterRotation;

    private float CurTime;
    private float randX;
    private float randZ;
    private int intTurn;
    private float time;

    private Vector3 tempLeft;
    private Vector3 tempRight;

    private Quaternion CurLeftRotation;
    private Quaternion CurRightRotation;

    private readonly float SeventhP = 0.7f;
    private readonly float HalfP = 0.5f;

    [Header("Random Eyes")]
    public bool IsActive = true;
    public float BlinkEyeRate = 1f;

    private float blinkEyeTime;
    private readonly float min_blink = 3f;
    private readonly float max_blink = 8;

    void Start()
    {
        setupRandomEyes();
    }

    private void setupRandomEyes()
    {
        // Rest rotations are captured once here; every offset is taken from them, so offsets never
        // accumulate.
        LeftCenterRotation = LeftEye.localRotation;
        RightCenterRotation = RightEye.localRotation;
        CurTime = CenterTime;
        CurLeftRotation = LeftEye.localRotation;
        CurRightRotation = RightEye.localRotation;
    }

    private void updateRandomEyes()
    {
        // intTurn is 1 once time reaches CurTime and before twice CurTime; e.g. CurTime 2 and time
        // 2.1 give 1, and the new pose resets time to 0.
        intTurn = (int)(time / CurTime);
        if (intTurn == 1)
        {
            setRandomEyeMovement();
        }
        else
        {
            LeftEye.localRotation = CurLeftRotation;
            RightEye.localRotation = CurRightRotation;
        }
        time += Time.deltaTime;
    }

    private void setRandomEyeMovement()
    {
        // About three draws in ten recentre and hold 70–100% of CenterTime (1.4–2 s when it is 2);
        // the rest offset up to ±MaxAngleVer on x and ±MaxAngleHor on z and hold 50–100% of
        // RandomTime.
        float chance = UnityEngine.Random.Range(0f, 10f);
        if (chance <= 3f)
        {
            LeftEye.localRotation = LeftCenterRotation;
            RightEye.localRotation = RightCenterRotation;
            CurTime = UnityEngine.Random.Range(CenterTime * SeventhP, CenterTime);
        }
        else
        {
            tempLeft = LeftCenterRotation.eulerAngles;
            tempRight = RightCenterRotation.eulerAngles;
            randZ = UnityEngine.Random.Range(-MaxAngleHor, MaxAngleHor);
            randX = UnityEngine.Random.Range(-MaxAngleVer, MaxAngleVer);
            LeftEye.localRotation = Quaternion.Euler(new Vector3(tempLeft.x + randX, tempLeft.y, tempLeft.z + randZ));
            RightEye.localRotation = Quaternion.Euler(new Vector3(tempRight.x + randX, tempRight.y, tempRight.z + randZ));
            CurTime = UnityEngine.Random.Range(RandomTime * HalfP, RandomTime);
        }
        CurLeftRotation = LeftEye.localRotation;
        CurRightRotation = RightEye.localRotation;
        time = 0;
    }

    void Update()
    {
        if (!IsActive)
        {
            return;
        }

        if (LeftEye != null && RightEye != null)
        {
            updateRandomEyes();
        }
        if (BlinkAnimator == null)
        {
            return;
        }
        // blinkEyeTime starts at 0, so the first active frame blinks; each interval uses the rate
        // in place at that blink, and the new 3–8 s draw applies to the next one.
        if (Time.time > blinkEyeTime)
        {
            blinkEyeTime = Time.time + BlinkEyeRate;
            BlinkAnimator.SetTrigger("Blink");
            BlinkEyeRate = UnityEngine.Random.Range(min_blink, max_blink);
        }
    }

}
