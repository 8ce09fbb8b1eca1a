/*
 * On the owning client, takes the player name from the network manager, adds a random bracketed
 * suffix when a scene object already has that name, then applies it and passes it to the manager,
 * the other peers and the player status.
 */
using UnityEngine;

public class UniquePlayerNameScript : MonoBehaviour
{
    private string m_PlayerName;

    // Use this for initialization
    void Start () 
    {
        if(networkView.isMine)
        {
            NetworkScript networkManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkScript>();

            m_PlayerName = networkManager.m_PlayerName;
            
            // Each match appends another suffix from 0 up to fifty times the maximum player count,
            // and later objects are compared against the lengthened name.
            foreach (GameObject sceneObject in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            {
                if (m_PlayerName == sceneObject.name)
                {
                    float random = UnityEngine.Random.Range(0, networkManager.m_MaxPlayerCount * 50);
                    m_PlayerName = m_PlayerName + "[" + random.ToString() + "]";
                }
            }

            gameObject.name = m_PlayerName;
            networkManager.m_PlayerName = m_PlayerName;


            // OthersBuffered keeps the call, so peers that join later also receive the name.
            networkView.RPC("UpdatePlayerName", RPCMode.OthersBuffered, m_PlayerName);

            PlayerStatus playerStatus = GameObject.FindGameObjectWithTag("GameManager").GetComponent<PlayerStatus>();
            playerStatus.updatePlayerName(m_PlayerName);

        }
        else
        {
            // Copies owned by other peers get their name through UpdatePlayerName instead.
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update() 
    {
    }

    [RPC]
    private void UpdatePlayerName(string playerName)
    {
        m_PlayerName = playerName;
        gameObject.name = playerName;
    }
}
