using DG.Tweening;
using Prime31;
using UnityEngine;

public class Spider : Enemy
{
    bool jumpDirRight;

    protected override void Update()
    {
        base.Update();

        if (state == EnemyState.DEAD || state == EnemyState.HANG) {
            return;
        }

        // The 0.1 s grace lets the jump leave the ground before the grounded check ends the
        // attack.
        if (state == EnemyState.ATTACK && stateTime > .1f) 
        {
            if (_controller.isGrounded) 
            {
                state = EnemyState.ALIVE;
                _velocity.y = 0;

                stateTime = 0;
            }
        }
        else if (state == EnemyState.ALIVE) 
        {
            if (_controller.isGrounded) {
                _velocity.y = 0;
            }
            // The spider stays still between jumps.
            normalizedHorizontalSpeed = -0;
        }

        if (_controller.isGrounded && state == EnemyState.ATTACK)
        {
            // Solves v² = 2gh for takeoff speed. With jumpHeight 2 and gravity -25, v = √100 = 10.
            // Gravity must be negative.
            _velocity.y = Mathf.Sqrt( 2f * jumpHeight * -gravity );

            if (jumpDirRight) 
            {
                // jumpDirRight true gives -1, which moves left.
                normalizedHorizontalSpeed = -1;    
            }
            else 
            {
                normalizedHorizontalSpeed = 1;
            }
        }

        // apply horizontal speed smoothing it. dont really do this with Lerp. Use SmoothDamp or something that provides more control
        var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
        _velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * runSpeed, smoothedMovementFactor * Time.deltaTime);

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        _controller.move( _velocity * Time.deltaTime );

        // grab our current _velocity to use as a base for all calculations
        _velocity = _controller.velocity;
    }

    public override void Jump(bool jumpDirRight)
    {
        // Only an idle, grounded-cycle spider accepts a jump, so a jump mid-air or when dead is
        // ignored.
        if (state != EnemyState.ALIVE) 
        {
            return;    
        }
        
        base.Jump(jumpDirRight);
        this.jumpDirRight = jumpDirRight;
    }
}
