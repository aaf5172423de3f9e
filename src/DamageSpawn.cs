/*
 * Fades a floating damage label: each frame two holder renderers lose 0.7 alpha per second and
 * copy this object's TextMesh text. Once DestroyAt seconds have passed since Awake, the owning
 * client destroys it over Photon and other clients only deactivate their copy.
 */
using UnityEngine;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Magic;
using RPGBox.Effects;


public class DamageSpawn : Photon.MonoBehaviour
{
    public float timeOfDeath;
    public GameObject holder;
    public GameObject holder2;
    public float DestroyAt = 3f;


    // Use this for initialization
    void Awake()
    {
        timeOfDeath = Time.time;
    }

	
    // Update is called once per frame
    void Update()
    {
        Color holderColor = holder.GetComponent<Renderer>().material.color;
        Color holder2Color = holder2.GetComponent<Renderer>().material.color;
        // With alpha starting at 1, the holders become invisible after about 1.43 seconds, well
        // before the default 3-second lifetime.
        holderColor.a = holderColor.a - 0.7f * Time.smoothDeltaTime;
        holder2Color.a = holder2Color.a - 0.7f * Time.smoothDeltaTime;
        holder.GetComponent<Renderer>().material.color = holderColor;
        holder2.GetComponent<Renderer>().material.color = holder2Color;
        holder.GetComponent<TextMesh>().text = GetComponent<TextMesh>().text;
        holder2.GetComponent<TextMesh>().text = GetComponent<TextMesh>().text;

        if (Time.time >= timeOfDeath + DestroyAt)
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
}
