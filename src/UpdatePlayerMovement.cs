/*
 * Synchronises a networked player's motion: the owner sends position, rotation and velocity every
 * 0.02 seconds, and remote copies glide toward the last received position. On start the owner also
 * sends a buffered orientation so peers that join later place the object first.
 */
using UnityEngine;
using System.Collections;

public class UpdatePlayerMovement : MonoBehaviour
{
    private Transform m_PlayerTransform;
    private Rigidbody m_Rigidbody;

    private Vector3 m_NextPosition;

    private float m_UpdateRate = 0.02f;
    /// <summary>
    /// At 60 frames per second a remote copy covers Time.deltaTime*4 ≈ 0.067 of the remaining gap
    /// each frame, aiming 1% of its velocity past the received position.
    /// </summary>
    private float m_InterpolateFactor = 4f;
    private float m_ExtrapolateFactor = 0.01f;
    /// <summary>
    /// Lets only one send coroutine run at a time; cleared when it starts and set again after the
    /// wait.
    /// </summary>
    bool m_Update = true;

    public bool m_JustConnectedToServer;

    // Use this for initialization
    void Start () 
    {
        m_Rigidbody = rigidbody;
        m_PlayerTransform = transform;

        m_NextPosition = transform.position;
        if (networkView.isMine)
        {
            networkView.RPC("setOrientation", RPCMode.OthersBuffered, m_PlayerTransform.position, m_PlayerTransform.rotation);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (networkView.isMine)
        {
            if (m_Update)
            {
                m_Update = false;
                StartCoroutine(fixedUpdateMovement());
            }
        }
        else
        {
            // Right after connecting, the first position that differs from the rigidbody's is
            // applied as a jump instead of being interpolated.
            if (m_JustConnectedToServer)
            {
                if (m_Rigidbody.position != m_NextPosition)
                {
                    m_PlayerTransform.position = m_NextPosition;
                    m_JustConnectedToServer = false;
                }
                 
            }
            else 
                m_Rigidbody.MovePosition(Vector3.Lerp(m_Rigidbody.position, m_NextPosition + m_Rigidbody.velocity * m_ExtrapolateFactor, Time.deltaTime * m_InterpolateFactor));

        }
    }
    IEnumerator fixedUpdateMovement()
    {
        // Only clients send; on the server the coroutine just waits and rearms the gate.
        if (Network.peerType == NetworkPeerType.Client)
        {
            networkView.RPC("updateMovement", RPCMode.Others, m_PlayerTransform.position, m_PlayerTransform.rotation, m_Rigidbody.velocity);
        }
        yield return new WaitForSeconds(m_UpdateRate);
        m_Update = true;
    }
    [RPC]
    void updateMovement(Vector3 newPosition, Quaternion newRotation, Vector3 vel)
    {
        transform.rotation = newRotation;
        m_NextPosition = newPosition;
        rigidbody.velocity = vel;
    }

    [RPC]
    void setOrientation(Vector3 newPosition, Quaternion newRotation)
    {
        transform.rotation = newRotation;
        transform.position = newPosition;
    }
}
