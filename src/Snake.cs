using DG.Tweening;
using Prime31;
using UnityEngine;

public class Snake : Enemy
{
    public Transform cornerDetector;
    public float cornerDistanceLimit = 1f;

    protected override void Update()
    {
        base.Update();

        if (_controller.isGrounded)
        {
            _velocity.y = 0;
        }

        if (state == EnemyState.DEAD)
        {
            normalizedHorizontalSpeed = -0;
        }

        //Check ahead for hole or object to see if need to turn around
        Vector2 rayOrigin = new Vector2(cornerDetector.position.x, cornerDetector.position.y);
        Vector2 rayDirection = Vector2.right;

        // Negative x scale means facing left, so the probe looks the other way.
        if (scale.x < 0)
        {
            rayDirection = Vector2.left;
        }

        // The short 0.1 probe only catches walls right at the detector.
        var hitResult = Physics2D.Raycast(rayOrigin, rayDirection, 0.1f, _controller.platformMask);

        if (hitResult)
        {
            // The player blocks the ray but must not make the snake turn back.
            if(hitResult.collider.tag != Tags.Player) 
            {
                Flip();           
            }
        }
        else
        {
            // With no wall ahead, a missing floor within cornerDistanceLimit means a ledge, so it
            // turns there too.
            var mapHit = Physics2D.Raycast(rayOrigin, Vector2.down, cornerDistanceLimit, _controller.platformMask);
            if (!mapHit)
            {
                Flip();
            }
        }

        // apply horizontal speed smoothing it. dont really do this with Lerp. Use SmoothDamp or something that provides more control
        var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
        // The lerp fraction is damping × dt. For example, 20 × 0.016 = 0.32 of the gap per frame.
        _velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * runSpeed, smoothedMovementFactor * Time.deltaTime);

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        // Gravity is added before the move, then velocity is read back so collisions zero out
        // blocked axes.
        _controller.move( _velocity * Time.deltaTime );

        // grab our current _velocity to use as a base for all calculations
        _velocity = _controller.velocity;
    }
}
