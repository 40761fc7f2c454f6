/*
 * Moves the player ship horizontally within fixed bounds and fires one missile at a time. The
 * static missileInFlight flag, cleared by MissileMove.Explode, gates firing, and InvaderControl's
 * static flags gate both moving and firing.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerMove : MonoBehaviour
{
    public float pSpeed;
    public float leftBoundary;
    public float rightBoundary;
    public Rigidbody missile;
    public float missileSpeed;
    public GameObject explosion;
    /// <summary>
    /// Static, so one flag is shared by every PlayerMove, and Start resets it.
    /// </summary>
    [NonSerialized]
    public static bool missileInFlight;

    public PlayerMove()
    {
        this.pSpeed = 12f;
        this.leftBoundary = 5f;
        this.rightBoundary = 70f;
        this.missileSpeed = 10f;
    }

    public virtual void Start()
    {
        missileInFlight = false;
    }

    public virtual void Update()
    {
        if (InvaderControl.playerCanMove)
        {
            Vector3 position = transform.position;
            position.x = transform.position.x + ((Input.GetAxis("Horizontal") * Time.deltaTime) * this.pSpeed);
            // With the defaults, x stays within 5 to 70, and full axis input at speed 12 moves the
            // ship 12 units per second.
            position.x = Mathf.Clamp(position.x, this.leftBoundary, this.rightBoundary);
            this.transform.position = position;
            if (Input.GetButtonDown("Fire1") && (!missileInFlight && !InvaderControl.levelEnded))
            {
                // The missile spawns 3.5 units above the ship, and only its y velocity is set, to
                // missileSpeed.
                Vector3 spawnPosition = transform.position + (Vector3.up * 3.5f);
                Rigidbody missileBody = (Rigidbody) UnityEngine.Object.Instantiate(this.missile, spawnPosition, Quaternion.identity);
                Vector3 velocity = missileBody.velocity;
                velocity.y = this.missileSpeed;
                missileBody.velocity = velocity;
                missileInFlight = true;
            }
        }
    }

    public virtual void Explode()
    {
        UnityEngine.Object.Instantiate(this.explosion, base.transform.position, Quaternion.identity);
    }
}
