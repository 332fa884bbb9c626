/*
 * Activates creature objects on three floors, gives each its floor's patrol manager and links each
 * presence sensor to the others on its floor. Start loads the sound bank if the profile marks the
 * creature alive. Two seconds later it either destroys itself (not alive) or activates everything
 * if already started. Otherwise the player's trigger entry activates them and marks the profile
 * started. executed keeps activation to once.
 */
using UnityEngine;
using System.Collections;
using Welmerio.System;
using GARVALIX;
using System.Collections.Generic;
using GARVALIX.Scheme.Base.Sensor;

public class Welmerio_MoonchildInitializer : MonoBehaviour
{
    public GameObject[] FirstFloor;
    public GameObject[] SecondFloor;
    public GameObject[] ThirdFloor;

    [Header("Patroll Manager")]
    public GARVALIX_PatrolManager PMFirstFloor;
    public GARVALIX_PatrolManager PMSecondFloor;
    public GARVALIX_PatrolManager PMThirdFloor;

    private bool executed;
    private WaitForEndOfFrame frame = new WaitForEndOfFrame();

    void Start()
    {
        if(Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildAlive)
        {
            Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.npc_moonchild);
        }

        Invoke("delayedStart", 2);
    }

    private void delayedStart()
    {
        // executed is set before the delayed destroy so a trigger entry in the next 0.1 s is
        // ignored.
        if (!Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildAlive)
        {
            executed = true;
            Destroy(gameObject, 0.1f);
            return;
        }

        if (Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildStarted && Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildAlive)
        {
            executed = true;
            StartCoroutine(ActivateAll(FirstFloor, PMFirstFloor));
            StartCoroutine(ActivateAll(SecondFloor, PMSecondFloor));
            StartCoroutine(ActivateAll(ThirdFloor, PMThirdFloor));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !executed)
        {
            executed = true;
            StartCoroutine(ActivateAll(FirstFloor, PMFirstFloor));
            StartCoroutine(ActivateAll(SecondFloor, PMSecondFloor));
            StartCoroutine(ActivateAll(ThirdFloor, PMThirdFloor));

            Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildStarted = true;
        }
    }

    /// <summary>
    /// The three floors run as separate coroutines at once. Per creature it waits 2 + Floor.Length
    /// + 1 frames, e.g. 6 frames each and 18 for a floor of three; an empty floor does nothing.
    /// </summary>
    IEnumerator ActivateAll(GameObject[] Floor, GARVALIX_PatrolManager patroll)
    {
        for (int i = 0; i < Floor.Length; i++)
        {
            var ai = setPatrollManager(ref Floor[i], patroll);
    
            Floor[i].SetActive(true);
            // The two waited frames give the creature time to set up its Sensor before it is read.
            // Its Sensor must be a GARVALIX_SensorPresenceGroup.
            yield return frame;
            yield return frame;
            
            var sgp = ai.Sensor as GARVALIX_SensorPresenceGroup;
            // Others gets one slot per other creature, filled in floor order with self skipped:
            // for floor A, B, C, creature B gets A, C.
            sgp.Others = new GARVALIX_SensorPresenceGroup[Floor.Length - 1];

            int pos = 0;
            for (int j = 0; j < Floor.Length; j++)
            {
                // Each object is activated before its sensor is read.
                Floor[j].SetActive(true);
                yield return frame;

                if (j != i)
                {
                    sgp.Others[pos] = getSensor(ref Floor[j]);
                    pos++;
                }
            }
            yield return frame;
        }
    }
    

    private GARVALIX.GARVALIX setPatrollManager(ref GameObject g, GARVALIX_PatrolManager p)
    {
        var ai = g.GetComponent<GARVALIX.GARVALIX>();
        ai.PatrolManager = p;
        return ai;
    }

    private GARVALIX_SensorPresenceGroup getSensor(ref GameObject g)
    {
        var ai = g.GetComponent<GARVALIX.GARVALIX>();
        var sgp = ai.Sensor as GARVALIX_SensorPresenceGroup;
        return sgp;
    }
}
