using EasyEditor;
using UnityEngine;
using System.Collections;

/// <summary>
/// Gold block that flies to the player once it touches a "BlockMagnet" trigger and banks one coin.
/// It needs a Rigidbody and a BoxCollider on the same object.
/// </summary>
public class ExplosionBlocks : MonoBehaviour
{
    private Rigidbody m_RigidBody;
    private BoxCollider m_Collider;
    public AudioClip GoldSound;
    public SaveMoney bank;
    public FPSPlayer m_Player;
    private Transform myTransform;
    private DatabaseComponents dataComps;

    private float m_LifeTime;

    //When blocks are assigned to explodeblocks.cs
    void Awake ()
    {
        m_Player = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().player_ref;
        bank = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().saveMoney_ref;
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }
    ////////////////////////////

    // When this script is enabled, it gets a reference to both the RigidBody and Collider
    void OnEnable()
    {
        m_RigidBody = GetComponent<Rigidbody>();
        m_Collider = GetComponent<BoxCollider>();
        myTransform = transform;

        // Awake runs only once, so the database component is fetched again here if it is still
        // missing when a pooled block is re-enabled.
        if (!dataComps)
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }
    }
    /////////////

    public Vector3 GetActualCentre()
    {
        // The aim point is one unit above the player's pivot. For example, a player at (2, 0, 5)
        // gives (2, 1, 5).
        return new Vector3(m_Player.transform.position.x, m_Player.transform.position.y + 1.0f, m_Player.transform.position.z);
    }

    //Despawns the gold blocks, if it isn't sucked into a vaccum!
    IEnumerator RemoveBlock()
    {
        yield return new WaitForSeconds(m_LifeTime);
        m_Collider.isTrigger = false;
        gameObject.SetActive(false);
    }
    //////////////////////////
     
     public void FlyTowardsPlayer()
    {
        StartCoroutine(FlyToPlayer());
    }

    IEnumerator FlyToPlayer()
    {
        // Trigger mode lets the block pass through geometry on its way. The "Player" branch turns
        // it back off before disabling the block.
        m_Collider.isTrigger = true;
        Vector3 toVelo = GetActualCentre() - transform.position;
        toVelo.Normalize();
        // Normalizing keeps the speed at 10 units per second at any distance. Velocity is set once
        // and the block is not steered afterwards.
        m_RigidBody.velocity = toVelo * 10.0f;
        yield return 0;
    }


    void OnTriggerEnter(Collider other)
    {
        //When gold blocks enter the trigger collider of the vacuum, they're sucked and added to savemoney
        if (other.CompareTag("BlockMagnet"))
        {
            FlyTowardsPlayer();
            var audioMixer = dataComps.audioHandler_ref.mixer;

            var goldtonesound = PlayAudioAtPos.PlayClipAt (GoldSound, myTransform.position, 0.75f, 1.0f, 1.0f, 1.0f, 500);

            // This assumes the mixer has at least one group matching "Player". The first match is
            // used.
            goldtonesound.outputAudioMixerGroup = audioMixer.FindMatchingGroups ("Player") [0];
            // Each magnet contact banks exactly one unit of money.
            bank.AddMoney(1, true);
        }

        // When hitting something, the block turns off
        if (other.CompareTag("Player"))
        {
            m_Collider.isTrigger = false;
            gameObject.SetActive(false);
        }
    }
}
