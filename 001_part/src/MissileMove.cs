/*
 * Handles the player's missile hitting something. A UFO gets a tuned explosion and is removed
 * through InvaderControl's coroutine. An invader named by its score value is replaced by a flying
 * wreck or an explosion and is reported to InvaderControl. In every case the missile sparks and
 * destroys itself, and Explode clears PlayerMove.missileInFlight so the player can fire again.
 */
using System;
using UnityEngine;

[Serializable]
public class MissileMove : MonoBehaviour
{
    public GameObject smallSparks;
    public GameObject alienExplosion;
    public GameObject[] destroyedAliens;

    public virtual void OnCollisionEnter(Collision other)
    {
        string name = other.collider.name;
        print(name);
        // This is looked up on every hit, and both the UFO and invader branches assume one exists.
        InvaderControl invaderControl = (InvaderControl) UnityEngine.Object.FindObjectOfType(typeof(InvaderControl));
        if (name == "ufo(Clone)")
        {
            GameObject explosion = (GameObject) UnityEngine.Object.Instantiate(this.alienExplosion, other.collider.transform.position, Quaternion.identity);
            explosion.particleEmitter.maxEmission = 55f;
            explosion.particleEmitter.maxEnergy = 4f;
            explosion.particleEmitter.maxSize = 3f;
            invaderControl.StartCoroutine(invaderControl.DestroyUFO(other.collider.transform));
        }
        else if ((name == "10") || ((name == "20") || (name == "30")))
        {
            // The branch admits only the names 10, 20 and 30, so the parse always yields one of
            // those scores.
            int num = int.Parse(name);
            // About 85% of kills leave a tumbling wreck, and the rest show the explosion instead.
            if (UnityEngine.Random.value < 0.85f)
            {
                // Index 2 is the default and serves 10, while 20 picks index 1 and 30 picks index
                // 0.
                GameObject original = this.destroyedAliens[2];
                if (num == 20)
                {
                    original = this.destroyedAliens[1];
                }
                if (num == 30)
                {
                    original = this.destroyedAliens[0];
                }
                GameObject wreck = (GameObject) UnityEngine.Object.Instantiate(original, other.collider.transform.position, Quaternion.identity);
                Vector3 position = wreck.transform.position;
                position.z = wreck.transform.position.z + 3f;
                wreck.transform.position = position;
                wreck.transform.Rotate(-5f, 0f, UnityEngine.Random.Range(135f, 225f));
                wreck.rigidbody.AddRelativeForce(Vector3.up * 1000f);
                GameObject boundaryLeft = GameObject.Find("BoundaryL");
                GameObject boundaryRight = GameObject.Find("BoundaryR");
                // The wreck passes through the side boundaries instead of colliding with them.
                Physics.IgnoreCollision(boundaryLeft.collider, wreck.collider);
                Physics.IgnoreCollision(boundaryRight.collider, wreck.collider);
            }
            else
            {
                UnityEngine.Object.Instantiate(this.alienExplosion, other.collider.transform.position, Quaternion.identity);
            }
            UnityEngine.Object.Destroy(other.gameObject);
            invaderControl.DestroyInvader(num);
        }
        this.Explode();
    }

    public virtual void Explode()
    {
        UnityEngine.Object.Instantiate(this.smallSparks, base.transform.position - (Vector3.forward * 2f), Quaternion.identity);
        PlayerMove.missileInFlight = false;
        UnityEngine.Object.Destroy(base.gameObject);
    }
}
