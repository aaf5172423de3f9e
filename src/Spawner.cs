/*
 * Creates player models from GenderModels, where 0 makes a male and any other index a female.
 * SpawnPlayer makes the local player near this spawner, stores it and its components in GOD's
 * shared fields, hooks its network update event, applies and syncs it, grants admin access for a
 * GM login, and sets the camera's depth-of-field focus. SpawnRemotePlayer only builds and returns
 * a model at the given position and rotation. ReloadPlayer swaps the local model for another
 * gender and copies the old Player component's public fields onto the new one.
 */
using System;
using RPGBox;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Items.Properties;
using RPGBox.Items.Instances;
using RPGBox.Items.Types;
using UnityEngine;
using System.Reflection;
public class Spawner : Photon.MonoBehaviour
{
    public int Gender = 0;
    public GameObject[] GenderModels = new GameObject[2];

    //spawn a player
    public void SpawnPlayer()
    {
        // This needs an object tagged loginAuthorized that has a LoginController; if there is
        // none, FindWithTag returns null and this line throws.
        LoginController lInfo = GameObject.FindWithTag("loginAuthorized").GetComponent<LoginController>();
        // Adds a random offset of up to 0.7 units on x and z around the spawner.
        Vector3 pos = transform.position + new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), 0, UnityEngine.Random.Range(-0.7f, 0.7f));

        GOD.mainPlayer = (GameObject)Instantiate(GenderModels[Gender], pos, transform.rotation);
        
        PlayerController pControl = GOD.mainPlayer.GetComponent<PlayerController>();
        pControl.NetworkUpdateNotification += GOD.netController.SynchronizePlayerController;

        if (Gender == 0)
        {
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender = GENDER.MALE;
        }
        else
        {
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender = GENDER.FEMALE;

        }

        GOD.player = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>();
        GOD.customizationIdentifier = GOD.mainPlayer.GetComponent<CustomizationController>();
        GOD.animController = GOD.mainPlayer.GetComponent<AnimationController>();



        //load up the player
        pControl.ApplyPlayer(false);

        //sync to others.
        GOD.netController.SynchronizePlayer();
        
        //give administrator access
        if (lInfo.IsGm)
        {
            pControl.IsAdmin = true;
        }
        // Uses the first Transform tagged Mortality in GetComponentsInChildren order, with the
        // root included; if none is found, the camera focus is left unchanged.
        Transform[] transforms = GOD.mainPlayer.GetComponentsInChildren<Transform>();
        foreach (Transform child in transforms)
        {
            if (child.tag == "Mortality")
            {

                GameObject.FindWithTag("MainCamera").GetComponent<DepthOfFieldScatter>().focalTransform = child;
                break;
            }
        }
    }


    public GameObject SpawnRemotePlayer(Vector3 pos, Quaternion rot)
    {
        // Reads this spawner's Gender field, so callers must set Gender before calling.
        GameObject target = (GameObject)Instantiate(GenderModels[Gender], pos, rot);

        if (Gender == 0)
        {
            target.GetComponent<RPGBox.Beings.Player>().Gender = GENDER.MALE;
        }
        else
        {
            target.GetComponent<RPGBox.Beings.Player>().Gender = GENDER.FEMALE;

        }

        return target;
    }


    public void ReloadPlayer(int isFemale, Vector3 position, Quaternion rotation)
    {
        LoginController lInfo = GameObject.FindWithTag("loginAuthorized").GetComponent<LoginController>();
        // Unequips everything while the old model still exists.
        GOD.mainPlayer.GetComponent<Player>().MyInventory.DequipAll();

        RPGBox.Beings.Player oldPlayer = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>();

        // Destroy is deferred to the end of the frame, so oldPlayer's fields can still be read
        // below.
        Destroy(GOD.mainPlayer);
        GOD.mainPlayer = (GameObject)Instantiate(GenderModels[isFemale], position, rotation);
        GOD.player = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>();
        GOD.customizationIdentifier = GOD.mainPlayer.GetComponent<CustomizationController>();
        GOD.animController = GOD.mainPlayer.GetComponent<AnimationController>();

        PlayerController pControl = GOD.mainPlayer.GetComponent<PlayerController>();
        pControl.NetworkUpdateNotification += GOD.netController.SynchronizePlayerController;



        // Called before the fields are copied over from the old Player component.
        pControl.ApplyPlayer(true);

        // GetFields with no binding flags returns only public fields, so private fields of the old
        // Player are not carried over; the copied Gender is overwritten just below.
        FieldInfo[] fields = GOD.mainPlayer.GetComponent<Player>().GetType().GetFields();

        for (int i = 0; i < fields.Length; i++)
        {
            // Values are copied as they are, so fields of reference type end up pointing at the
            // same objects that the old component used.
            fields[i].SetValue(GOD.mainPlayer.GetComponent<Player>(), fields[i].GetValue(oldPlayer));
        }
      
        if (isFemale == 0)
        {
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender = GENDER.MALE;
        }
        else
        {
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender = GENDER.FEMALE;
        }

        //give administrator access
        if (lInfo.IsGm)
        {
            pControl.IsAdmin = true;
        }

        // The same Mortality search as in SpawnPlayer, run against the new model.
        Transform[] transforms = GOD.mainPlayer.GetComponentsInChildren<Transform>();
        foreach (Transform child in transforms)
        {
            if (child.tag == "Mortality")
            {

                GameObject.FindWithTag("MainCamera").GetComponent<DepthOfFieldScatter>().focalTransform = child;
                break;
            }
        }

        return;
    }
}
