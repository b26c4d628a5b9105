/*
 * Each frame, probes downward from points around a CharacterController to set allowFall and to
 * adjust stepOffset at ledges. allowFall is true when a ray from one radius behind the last
 * direction of motion finds nothing within one radius. While the toe finds ground within 0.75
 * radius, the controller is grounded and the centre finds nothing, stepOffset is raised to 10; it
 * returns to its starting value once the toe finds nothing.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class HeelScript : MonoBehaviour
{
    public virtual void Start()
    {
        originalSO = charCont.stepOffset;
    }

    public virtual void Update()
    {
        // When horizontal velocity is about zero, direction keeps its last value, which starts as
        // +z from the constructor.
        if (!(Mathf.Approximately(charCont.velocity.x,0) && Mathf.Approximately(charCont.velocity.z,0)))
        {
            // The probe point lies one radius opposite the motion on the flat plane, so allowFall
            // checks the ground behind the controller.
            direction = -charCont.velocity.normalized * charCont.radius;
            direction.y = 0;
        }

        allowFall = !Physics.Raycast(transform.position + direction, new Vector3(0, -1, 0), charCont.radius, layerMask);

        if (Physics.Raycast(toe.position, new Vector3(0, -1, 0), out hitFront, charCont.radius * 0.75f, layerMask))
        {
            if (charCont.isGrounded)
            {
                if (!Physics.Raycast(transform.position, new Vector3(0, -1, 0), charCont.radius, layerMask))
                {
                    // When the toe finds ground but the test fails, stepOffset keeps its current
                    // value, whether raised or not.
                    charCont.stepOffset = 10;
                }
            }
        }
        else
        {
            charCont.stepOffset = originalSO;
        }

        Debug.DrawLine(
            toe.position,
            toe.position + new Vector3(0, -charCont.radius * 0.75f, 0),
            Color.red,
            Time.deltaTime
        );
    }

    public HeelScript()
    {
        distance = 10f;
        // Bitmask of physics layers that every ray in Update tests against.
        layerMask = 1073831936;
        direction = new Vector3(0f, 0f, 1f);
    }

    public float distance;
    public Transform toe;
    public bool allowFall;
    public bool blockedFront;
    private int layerMask;
    public CharacterController charCont;
    private Vector3 direction;
    public bool onLedge;
    public float extraYAmount;
    private RaycastHit hitFront;
    private RaycastHit hitBack;
    private float originalSO;
}
