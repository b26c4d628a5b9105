/*
 * Plays footstep sounds for a grounded, moving character at a rate tied to its top speed. Each
 * fixed update picks a tick interval from the move direction and the motor's maximum speed, then
 * counts ticks toward it. On reaching it, it plays a clip, or a fire effect while firewalking, and
 * runs the character data's step procs.
 */
using System;
public class Steps : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioClip[] sounds;
    public UnityEngine.AudioClip[] soundsPuddle;
    UnityEngine.AudioClip[] soundsToUse;
    public int intervalWalk;
    public int intervalRun;
    public int intervalReverse;
    public int intervalStrafe;
    int interval;
    [System.NonSerialized]
    public static UnityEngine.Vector3 inputLocalDirection;
    [System.NonSerialized]
    static UnityEngine.CharacterController controller;
    CharacterMotor characterMotor;
    [System.NonSerialized]
    public static bool running;
    GlobalGameControls globalGameControls;
    CharacterData cD;
    int counter;
    public void Awake()
    {
        globalGameControls = UnityEngine.GameObject.Find("GlobalFunctions").GetComponent<GlobalGameControls>();
        controller = this.GetComponent<UnityEngine.CharacterController>();
        characterMotor = this.GetComponent<CharacterMotor>();
        this.cD = (CharacterData)globalGameControls.characterData;
    }

    public void FixedUpdate()
    {
        if (inputLocalDirection.x != 0 || inputLocalDirection.z != 0 && GlobalGameControls.inGameControls)
        {
        if (controller.isGrounded && !GlobalGameControls.textInput)
        {
        if (inputLocalDirection.z > 0)
        {
        // A higher top speed shortens the interval: with intervalWalk 30 and speed 200, 200 / 100
        // is 2, giving 15 ticks.
        interval = ((int)UnityEngine.Mathf.RoundToInt((float)(this.intervalWalk / (characterMotor.movement.maxForwardSpeed / 100))));
        }
        else
        {
        interval = ((int)UnityEngine.Mathf.RoundToInt((float)(this.intervalWalk / (characterMotor.movement.maxBackwardsSpeed / 100))));
        }

        // Only purely sideways input uses the sideways speed, so diagonals keep the forward or
        // backward interval.
        if ((inputLocalDirection.x != 0 && inputLocalDirection.z == 0))
        {
        interval = ((int)UnityEngine.Mathf.RoundToInt((float)(this.intervalWalk / (characterMotor.movement.maxSidewaysSpeed / 100))));
        }

        // The counter climbs one past interval before the else resets it to zero, so a step sounds
        // every interval + 2 ticks, 17 for 15.
        if (counter <= interval)
        {
        counter++;
        if (counter == interval)
        {
        this.audio.pitch = UnityEngine.Random.Range(0.9f, 1.05f);
        if (globalGameControls.puddleWalking == true)
        {
        this.soundsToUse = this.soundsPuddle;
        }
        else
        {
        this.soundsToUse = this.sounds;
        }

        if ((globalGameControls.characterData.isFirewalking == true || globalGameControls.characterData.activeCharacter.permanentFirewalking == true))
        {
        this.audio.PlayOneShot(globalGameControls.sounds.fireballBounce);
        globalGameControls.characterData.SpawnFirestep();
        }
        else
        {
        // The int overload of Random.Range excludes its maximum, so the index stays below Length.
        this.audio.PlayOneShot(soundsToUse[((int)UnityEngine.Random.Range(0, soundsToUse.Length))]);
        }

        this.cD.DoStepProcs();
        }

        }
        else
        {
        counter = 0;
        }

        }

        }

    }

}
