/*
 * Moves the player from axis input each frame: speed is walk or run depending on Left Alt, and the
 * input is turned into the player's local direction. On the ground the velocity is replaced
 * outright and a jump may be added, while in the air it decays and input only nudges it; custom
 * gravity is added every frame.
 */
using UnityEngine;

public class WalkingState : PlayerState
{
    public override void Print()
    {
        Debug.Log("WalkingState Print");
    }

    /// <summary>
    /// Must run before Update, since updateMoving reads the stored transform, rigidbody and
    /// controller.
    /// </summary>
    public override void Init(Rigidbody rigidBody, Transform playerTransform, PlayerController playerController)
    {
        Debug.Log("WalkingState Start");
        m_PlayerTransform = playerTransform;
        m_RigidBody = rigidBody;
        m_PlayerController = playerController;
    }

    public override void Update()
    {
        updateMoving();
    }

    private void updateMoving()
    {
        m_TargetVelocity.x = Input.GetAxis("Horizontal");
        m_TargetVelocity.z = Input.GetAxis("Vertical");

        //Process Alt - Run
        if (Input.GetKey(KeyCode.LeftAlt))
        {
            m_TargetVelocity.x *= m_PlayerController.m_RunSpeed;
            m_TargetVelocity.z *= m_PlayerController.m_RunSpeed;
        }
        //Process normal speed if alt is not pressed.
        else
        {
            m_TargetVelocity.x *= m_PlayerController.m_WalkSpeed;
            m_TargetVelocity.z *= m_PlayerController.m_WalkSpeed;
        }

        //Convert direction into player's local direction
        m_TargetVelocity = m_PlayerTransform.TransformDirection(m_TargetVelocity);
        
        if (m_PlayerController.isGrounded())
        {
            // Zeroing first and then adding a VelocityChange sets the velocity exactly to the
            // target.
            m_RigidBody.velocity = Vector3.zero;
            m_RigidBody.AddForce(m_TargetVelocity, ForceMode.VelocityChange);
            
            //m_Jump
            if (m_PlayerController.m_CanJump && Input.GetButton("Jump"))
            {
                m_RigidBody.AddForce(new Vector3(0, CalculateJumpVerticalSpeed(), 0), ForceMode.VelocityChange);
            }
            
        }
        else
        {
            // Air control: horizontal velocity keeps 96% each frame and input adds a small
            // impulse.
            m_RigidBody.velocity = new Vector3(m_RigidBody.velocity.x * 0.96f, m_RigidBody.velocity.y
                                            , m_RigidBody.velocity.z * 0.96f);
            m_RigidBody.AddForce(m_TargetVelocity * 0.033f, ForceMode.Impulse);
        }

        //Apply gravity
        m_RigidBody.AddForce(new Vector3(0, m_PlayerController.m_Gravity, 0));


    }
    private float CalculateJumpVerticalSpeed()
    {
        // From v² = 2gh, with gravity stored negative: a height of 2 and gravity of -9.81 give
        // sqrt(39.24) ≈ 6.26.
        return Mathf.Sqrt(2 * m_PlayerController.m_JumpHeight * -m_PlayerController.m_Gravity);
    }
}
