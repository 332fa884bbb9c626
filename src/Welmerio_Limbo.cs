/*
 * Resets the player or the Tellurian to fixed points when they enter this trigger. The player is
 * moved at once while kinematic and in Action state, then released to Playing 0.1 s later. The
 * Tellurian's movement stops and its rigidbody turns kinematic; it is moved only when resumed 0.1
 * s later.
 */
using GARVALIX;
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;

public class Welmerio_Limbo : MonoBehaviour
{
    public Transform PlayerResetPos;
    public Transform EnemyResetPos;
    public Rigidbody TellRigidbody;
    public GARVALIX.GARVALIX TellGARVALIX;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            Welmerio_SystemStates.Instance.CurrentState = Welmerio_SystemStates.GameState.Action;
            Welmerio_PlayerControl.Instance.PComponents.RigidBody.isKinematic = true;
            Welmerio_PlayerControl.Instance.PComponents.PTransform.position = PlayerResetPos.position;
            Invoke("ResumeState", 0.1f);
        }

        // The Tellurian is matched by GameObject name, not by tag.
        if (other.gameObject.name == "Tellurian")
        {
            TellGARVALIX.Movement.StopMovement();
            TellRigidbody.isKinematic = true;
            Invoke("ResumeTellurian", 0.1f);
        }
    }

    void ResumeState()
    {
        Welmerio_PlayerControl.Instance.PComponents.RigidBody.isKinematic = false;
        Welmerio_SystemStates.Instance.SetPlayingState();
    }

    void ResumeTellurian()
    {
        TellGARVALIX.AiTransform.position = EnemyResetPos.position;
        TellRigidbody.isKinematic = false;
        TellGARVALIX.Movement.ResumeMovement();
    }
}
