/*
 * Spins the object each frame about rotateVector, scaled by rotateSpeed per second; a zero vector
 * leaves it still.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateObject : MonoBehaviour
{
    public float rotateSpeed;
    public Vector3 rotateVector;

    public RotateObject()
    {
        this.rotateSpeed = 15f;
    }

    public virtual void Update()
    {
        base.transform.Rotate((this.rotateVector * this.rotateSpeed) * Time.deltaTime);
    }
}
