/*
 * Runs a spell object whose behaviour depends on spellType. STANDARD, DROP and CONVERGE react to
 * physical collisions, TORNADO and RAISE to trigger entry, and AOE to trigger stay, at most once
 * per aoeDamageRate seconds. A target tagged "People" is damaged through Player.SendTakeDamage
 * only if its Photon owner differs from this object's owner, while "Enemy" targets are damaged
 * through EnemyController.LocalTakeDamage. Every type except AOE ends itself through
 * AugmentedDeath on a hit. Otherwise startDeath destroys the object waitTime seconds after Start.
 * FixedUpdate drives the movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Magic;
using RPGBox.Effects;

public class die : Photon.MonoBehaviour 
{
    public SPELL_TYPE spellType;
	/// <summary>
	/// Lifetime in seconds, counted from Start.
	/// </summary>
	public int waitTime = 1;
	public int push = 2;
	public int damage;
	public ELEMENTS curElement = ELEMENTS.FIRE;
	public bool effectsStatus;
	public STATUS_EFFECTS statusCaused;
	[System.NonSerialized]
	public GameObject target;
	[System.NonSerialized]
    public AudioClip impactSound;
    private AudioSource myAudio;
	[System.NonSerialized]
    public GameObject impactEffect;
	/// <summary>
	/// Only the most recent effect created by a trigger branch is kept here and removed in
	/// OnDestroy. Effects from collisions are not tracked.
	/// </summary>
	private GameObject summonedImpact;
	private bool canCheckAoe = true;
	private int aoeDamageRate = 1;


    // Use this for initialization
    private void Start () 
	{
		// Starts the lifetime countdown.
		StartCoroutine(startDeath());
		// The object survives scene loads until one of the destroy paths removes it.
		DontDestroyOnLoad(gameObject);
       
       
       //	we need to add a new audio source
       // so we can hear this object
       myAudio = this.gameObject.AddComponent<AudioSource>();
       
       myAudio.volume = 0.6f;
       myAudio.loop = false;
       // jam this sucker in!
       myAudio.clip = impactSound;
       myAudio.playOnAwake = false;
	}

    private void OnCollisionEnter(Collision collision) 
    {
		
		if (spellType == SPELL_TYPE.STANDARD ||
			spellType == SPELL_TYPE.DROP ||
			spellType == SPELL_TYPE.CONVERGE)
		{
			if(collision.gameObject.tag == "People") 
			{
				if (myAudio.clip != null)
				{
			        AudioSource.PlayClipAtPoint(myAudio.clip, transform.position, myAudio.volume); // the projectile goes at once
				}
				if (impactEffect != null)
				{
					Instantiate(impactEffect, transform.position, transform.rotation);
				}

			// This check skips damage to players owned by the same client. AugmentedDeath still
			// runs below, so a same-owner player also stops the projectile.
			if(collision.gameObject.GetPhotonView().owner != GetComponent<PhotonView>().owner)
			{
					// The attacker name comes from GOD.mainPlayer's Player component, not from the
					// target.
					collision.gameObject.GetComponent<Player>().SendTakeDamage(damage, GOD.mainPlayer.GetComponent<Player>().Name, 1,0,0, int.MaxValue);
					if (effectsStatus)
					{
						collision.gameObject.GetComponent<Player>().AfflictedWith = statusCaused;
					}
			}
			AugmentedDeath();
		}
			else if (collision.gameObject.tag == "Enemy") 
			{
				if (myAudio.clip != null)
				{
		            AudioSource.PlayClipAtPoint(myAudio.clip, transform.position, myAudio.volume); // the projectile goes at once
				}
				if (impactEffect != null)
				{
					Instantiate(impactEffect, transform.position, transform.rotation);
				}
				// Enemies are damaged with no owner check.
				collision.gameObject.GetComponent<EnemyController>().LocalTakeDamage(damage, 2, curElement);
				if (effectsStatus)
				{
						collision.gameObject.GetComponent<EnemyController>().CurrentAffliction = statusCaused;
				}
				AugmentedDeath();
			}
		}

	
	}
	
	public void OnTriggerStay(Collider collision) 
	{
		
		// canCheckAoe gates damage so an area hits each collider in it at most once per aoeDamageRate seconds.
		if (spellType == SPELL_TYPE.AOE && canCheckAoe == true)
		{
			if(collision.gameObject.tag == "People") 
			{
			if(collision.gameObject.GetPhotonView().owner != GetComponent<PhotonView>().owner)
			{
				if (myAudio.clip != null)
				{
					// AOE plays through its own source, which restarts the clip on each accepted
					// contact.
					myAudio.Play();
				}
				if (impactEffect != null)
				{
					summonedImpact = (GameObject)Instantiate(impactEffect, transform.position, transform.rotation);
				}
				collision.gameObject.GetComponent<Player>().SendTakeDamage(damage, GOD.mainPlayer.GetComponent<Player>().Name, 1,0,0, int.MaxValue);
				if (effectsStatus)
				{
					collision.gameObject.GetComponent<Player>().AfflictedWith = statusCaused;
				}
			}
            }
			else if (collision.gameObject.tag == "Enemy") 
			{
				if (myAudio.clip != null)
				{
					myAudio.Play();
				}
				if (impactEffect != null)
				{
					summonedImpact = (GameObject)Instantiate(impactEffect, transform.position, transform.rotation);
				}
				collision.gameObject.GetComponent<EnemyController>().LocalTakeDamage(damage, 2, curElement);
				if (effectsStatus)
				{
					collision.gameObject.GetComponent<EnemyController>().CurrentAffliction = statusCaused;
				}
			}
			// Each collider processed in this physics step starts its own aoeTime. All of them
			// close the gate after the step and reopen it after aoeDamageRate seconds, so with the
			// default rate of 1 a collider is hit roughly once per second.
			StartCoroutine (aoeTime());
		}

	}

	public void OnTriggerEnter(Collider collision)
	{
		if (spellType == SPELL_TYPE.TORNADO)
		{
			if(collision.gameObject.tag == "People") 
			{
			if(collision.gameObject.GetPhotonView().owner != GetComponent<PhotonView>().owner)
			{
				if (myAudio.clip != null)
				{
					myAudio.Play();
				}
				if (impactEffect != null)
				{
					summonedImpact = (GameObject)Instantiate(impactEffect, transform.position, transform.rotation);
				}
				collision.gameObject.GetComponent<Player>().SendTakeDamage(damage, GOD.mainPlayer.GetComponent<Player>().Name, 1,0,0, int.MaxValue);
				if (effectsStatus)
				{
					collision.gameObject.GetComponent<Player>().AfflictedWith = statusCaused;
				}
			}
					// TORNADO ends on a "People" contact even when the owner check skipped the
					// damage.
					AugmentedDeath();
            }
			else if (collision.gameObject.tag == "Enemy") 
			{
				if (myAudio.clip != null)
				{
					myAudio.Play();
				}
				if (impactEffect != null)
				{
					summonedImpact = (GameObject)Instantiate(impactEffect, transform.position, transform.rotation);
				}
				collision.gameObject.GetComponent<EnemyController>().LocalTakeDamage(damage, 2, curElement);
				if (effectsStatus)
				{
					collision.gameObject.GetComponent<EnemyController>().CurrentAffliction = statusCaused;
				}
				AugmentedDeath();
			}
		}
		else if (spellType == SPELL_TYPE.RAISE)
		{
			// Unlike TORNADO, RAISE plays the sound and effect before the owner check.
			if(collision.gameObject.tag == "People") 
			{
				if (myAudio.clip != null)
				{
					myAudio.Play();
				}
				if (impactEffect != null)
				{
					summonedImpact = (GameObject)Instantiate(impactEffect, transform.position, transform.rotation);

				}
			if(collision.gameObject.GetPhotonView().owner != GetComponent<PhotonView>().owner)
			{
					collision.gameObject.GetComponent<Player>().SendTakeDamage(damage, GOD.mainPlayer.GetComponent<Player>().Name, 1,0,0, int.MaxValue);
					if (effectsStatus)
					{
						collision.gameObject.GetComponent<Player>().AfflictedWith = statusCaused;
					}
			}
			AugmentedDeath();
		}
			else if (collision.gameObject.tag == "Enemy") 
			{
				if (myAudio.clip != null)
				{
					myAudio.Play();
				}
				if (impactEffect != null)
				{
					summonedImpact = (GameObject)Instantiate(impactEffect, transform.position, transform.rotation);
				}
				collision.gameObject.GetComponent<EnemyController>().LocalTakeDamage(damage, 2, curElement);
				if (effectsStatus)
					{
						collision.gameObject.GetComponent<EnemyController>().CurrentAffliction = statusCaused;
					}
				AugmentedDeath();
			}
		}
	}


	/// <summary>
	/// Each physics step adds a relative forward force of 5 for the four projectile types, so they
	/// keep accelerating.
	/// </summary>
	public void FixedUpdate() {
		if(spellType == SPELL_TYPE.STANDARD)
		{
			GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * 5f);
		}
		else if(spellType == SPELL_TYPE.DROP)
		{
			GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * 5f);
		}
		else if(spellType == SPELL_TYPE.CONVERGE)
		{
			GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * 5f);
		}
		else if(spellType == SPELL_TYPE.RAISE)
		{
			GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * 5f);
		}
		else if(spellType == SPELL_TYPE.TORNADO)
		{
			// TORNADO re-aims at target every step before a weaker push of 2.
			transform.LookAt(target.transform);

			GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * 2f);
		}
	}

	/// <summary>
	/// Clears the tracked trigger effect along with the spell.
	/// </summary>
	public void OnDestroy()
	{
		if (summonedImpact != null)
		{
			Destroy(summonedImpact);
		}
	}
	public IEnumerator aoeTime()
	{
		// Closed once this physics step is over, so every collider inside it this step is hit.
		yield return new WaitForFixedUpdate();
		canCheckAoe = false;
		yield return new WaitForSeconds(aoeDamageRate);
		canCheckAoe = true;
	}

	private IEnumerator startDeath() 
    {
		yield return new WaitForSeconds(waitTime);
        // This is a local Destroy, not PhotonNetwork.Destroy, so each client removes its own copy.
        Destroy(gameObject);
	}

    /// <summary>
    /// Only the owner may destroy a Photon object network-wide, so other clients deactivate their
    /// copy instead.
    /// </summary>
    private void AugmentedDeath()
    {
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }


    
}
