/*
 * Each physics step, steers a Rigidbody2D toward a velocity of Speed along Input, or brakes it to
 * zero when Input is near zero.
 */
using UnityEngine;

public class AntMove : MonoBehaviour
{
    [SerializeField] private float MaxForce;
    [SerializeField] private float Speed;

    [SerializeField] private Rigidbody2D rb;
    public Vector2 Input;

    private void FixedUpdate()
    {
        // The threshold is 0.1 on the squared magnitude, so inputs shorter than about 0.32 count
        // as no input.
        if (Input.sqrMagnitude > 0.1f)
        {
            Move();
        }
        else
        {
            Stop();
        }
    }

    private void Move()
    {
        // Applies the force that would reach the target velocity in one step (mass × Δv / dt),
        // clamped to MaxForce.
        Vector2 force = Vector2.ClampMagnitude(((Input.normalized * Speed) - rb.linearVelocity) * rb.mass / Time.fixedDeltaTime, MaxForce);
        rb.AddForce(force);
    }

    private void Stop()
    {
        Vector2 force = Vector2.ClampMagnitude((-rb.linearVelocity) * rb.mass / Time.fixedDeltaTime, MaxForce);
        rb.AddForce(force);
    }
}
