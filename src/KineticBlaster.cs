/*
 * A short-lived trigger that pushes non-kinematic rigidbodies on layers 14 and 15 away from the
 * camera and sends a kinetic blast to main enemy colliders on layer 16. The box collider's height
 * acts as its reach. Its parent is destroyed on the second LateUpdate.
 */
using UnityEngine;

[System.Serializable]
public class KineticBlaster : MonoBehaviour
{
    private Component       characterData;
    private Collider[]      colliders;
    private int             framesAlive;
    private int             maxFramesAlive = 1;

    public void Awake()
    {
        // Needs a scene object named GlobalFunctions that carries CharacterData.
        characterData = (GameObject.Find("GlobalFunctions").GetComponent(typeof(CharacterData)) as CharacterData);
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.rigidbody && (other.gameObject.layer == 14 || other.gameObject.layer == 15))
        {
            if(!other.rigidbody.isKinematic)
            {
                Vector3 force = (Camera.main.transform.position-other.transform.position).normalized;
                force = force*((CharacterData)characterData).GetKineticBlastForce();

                // Strength falls off with distance: at distance 2 with size.y 8, mult = 0.75, and
                // anything at or beyond size.y clamps to 0.
                float mult = 1-((Camera.main.transform.position - other.transform.position).magnitude/((BoxCollider)collider).size.y);
                mult = Mathf.Clamp01(mult);
                force *= mult;
                force *= -1;

                // Replaces the body's velocity rather than adding to it.
                other.rigidbody.velocity = force;
            }
        }
        else if(other.gameObject.layer == 16)
        {
            if(other.gameObject.tag == "nmeDmgCollMain")
                ((other.gameObject.GetComponent(typeof(EnemyColliderScript))) as EnemyColliderScript).enemyGeneralBehaviour.TakeKineticBlast(((BoxCollider)collider).size.y);
        }
    }

    public void LateUpdate()
    {
        // With maxFramesAlive 1, the first LateUpdate raises framesAlive from 0 to 1 and the
        // second destroys the parent.
        if(framesAlive >= maxFramesAlive)
            Destroy(transform.parent.gameObject);
        else
            ++framesAlive;
    }
}
