/*
 * A projectile that explodes when it hits layer 16, or anything if explodeOnImpact is set, or when
 * lifetime runs out. Explode spawns explosionPrefab, passes it splashRadius and dmgData, then
 * destroys the projectile.
 */
using UnityEngine;

[System.Serializable]
public class FireballPayload : MonoBehaviour
{
    public DmgData              dmgData;
    public float                splashRadius;
    private float               timer;
    private bool                exploded;
    public float                lifetime;
    public bool                 explodeOnImpact;
    public GameObject           explosionPrefab;


    public void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.layer == 16 || explodeOnImpact)
            Explode();
    }

    public void Update()
    {
        timer += Time.deltaTime;
        // A lifetime of 0 explodes on the first Update.
        if(!(timer < lifetime))
            Explode();
    }

    public void Explode()
    {
        // Destroy takes effect only at the end of the frame, so a collision and a timeout in one
        // frame would otherwise explode twice.
        if(exploded)
            return;
        exploded = true;
        GameObject expComp = (GameObject)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        var fball = expComp.GetComponent(typeof(FireballExplosion)) as FireballExplosion;
        fball.radius = splashRadius;
        fball.dmgData = dmgData;
        Destroy(gameObject);
    }
}
