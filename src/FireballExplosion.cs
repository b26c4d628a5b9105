/*
 * On start, spawns the explosion effect and applies area damage to every collider within radius of
 * its position. Rigidbodies on layer 14 are pushed outward, destructible PhysicsObjectBehaviour
 * components take damage, and enemy colliders on layer 16 get a ranged hit unless they are heads.
 * FireballPayload.Explode sets radius and dmgData right after instantiating, and that happens
 * before Start runs.
 */
using UnityEngine;

[System.Serializable]
public class FireballExplosion : MonoBehaviour
{
    private bool                exploded;
    public DmgData              dmgData;
    public float                radius;
    /// <summary>
    /// Halves knockback for physics bodies, so knockback 10 becomes an explosion force of 5.
    /// </summary>
    private float               physicsForceMultiplier = 0.5f;
    public GameObject           explosionFXPrefab;
    private float               multiplier;

    public void Start()
    {
        Instantiate(explosionFXPrefab, transform.position, Quaternion.identity);
        Vector3 myPos = transform.position;
        // An object with several colliders appears once per collider, so it can be processed and
        // damaged more than once.
        Collider[] hitColliders = Physics.OverlapSphere(myPos, radius);
        PhysicsObjectBehaviour objBehav = null;
        for(int i = 0; i < hitColliders.Length; ++i)
        {
            if(hitColliders[i])
            {
                if(hitColliders[i].gameObject.layer == 14)
                {
                    if(hitColliders[i].GetComponent<Rigidbody>())
                        hitColliders[i].GetComponent<Rigidbody>().AddExplosionForce(dmgData.knockback*physicsForceMultiplier, myPos, radius);

                    if(hitColliders[i].transform.gameObject.GetComponent(typeof(PhysicsObjectBehaviour)))
                    {
                        objBehav = hitColliders[i].transform.gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour;
                        if(objBehav.destructible)
                            objBehav.TakeDmg(dmgData.dmg[0]);
                    }
                    else if(hitColliders[i].GetComponent<Rigidbody>() && hitColliders[i].GetComponent<Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)))
                    {
                        objBehav = hitColliders[i].GetComponent<Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour;
                        if(objBehav.destructible)
                            objBehav.TakeDmg(dmgData.dmg[0]);
                    }
                }
                else if(hitColliders[i].GetComponent<Rigidbody>() && hitColliders[i].GetComponent<Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)))
                {
                    objBehav = hitColliders[i].GetComponent<Rigidbody>().gameObject.GetComponent(typeof(PhysicsObjectBehaviour)) as PhysicsObjectBehaviour;
                    if(objBehav.destructible)
                        objBehav.TakeDmg(dmgData.dmg[0]);
                }

                // Damage enemies
                if(hitColliders[i].gameObject.layer == 16
                && !((hitColliders[i].gameObject.GetComponent(typeof(EnemyColliderScript))) as EnemyColliderScript).head)
                    ((hitColliders[i].gameObject.GetComponent(typeof(EnemyColliderScript))) as EnemyColliderScript).enemyGeneralBehaviour.TakeRangedHit(transform.position, Vector3.zero, dmgData, true);
            }
        }
    }
}
