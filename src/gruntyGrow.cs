using UnityEngine;

/// <summary>
/// A pet that moves through growth stages by replacing its own object, then changes texture once
/// fully grown.
/// </summary>
public class gruntyGrow : MonoBehaviour {

	public GameObject[] gruntyStages = new GameObject[3];

	public int gruntyNum;

	public GameObject currentlyActive;

	public Texture[] gruntyTypes;

	public int textureNum;

	public Material gruntyMat;

    public int[] changeValues;

    public int currentChangeValue;

	private void setEqual(gruntyGrow a)
	{
		gruntyStages = a.gruntyStages;
		gruntyNum = a.gruntyNum;
		currentlyActive = a.currentlyActive;
		gruntyTypes = a.gruntyTypes;
		textureNum = a.textureNum;
        currentChangeValue = a.currentChangeValue;
	}

	void Update()
	{
		// Keeps gruntyNum in step with whichever stage object is assigned as active.
		if (gruntyStages[gruntyNum] != currentlyActive)
		{
			for (int i = 0; i < gruntyStages.Length; i++)
			{
				if (gruntyStages[i] == currentlyActive)
				{
					gruntyNum = i;
				}
			}
		}

	}

    public void feed(int amount)
    {

        currentChangeValue += amount;

        // Stages count from 0: the last stage changes texture instead of growing.
        if (gruntyNum >= gruntyStages.Length - 1)
        {
            for (int i = 0; i < changeValues.Length; i++)
            {
                // Each try has about a 1 in 50 chance and only when amount is between 0 and 49;
                // there is one try per entry of changeValues.
                if(Random.Range(0,50) == amount)
                {
                    // The entry that hit picks the texture, so changeValues is as long as gruntyTypes.
                    typeChange(i);

                    GOD.SendSystemMessage("Your grunty has changed!");

                    break;
                    
                }
            }
        }
        //age brings you from baby to kid, kid to adult
        else if(gruntyNum < gruntyStages.Length - 1)
        {

            for (int i = gruntyNum; i < gruntyStages.Length; i++)
            {
                // Only the next stage matters: any threshold met moves up by one stage, however
                // many were passed.
                if (currentChangeValue >= changeValues[i])
                {
                    ageChange(gruntyNum + 1);

                    GOD.SendSystemMessage("Your grunty is growing up. Congratulations!");

                    break;
                }
            }
        }

    }

    //destroys old object, replaces it, then sets attributes for the future old object. bit convoluted.
    public void ageChange(int numChange)
    {
        if (numChange < gruntyStages.Length)
        {
            currentlyActive = gruntyStages[numChange];

            gruntyNum = numChange;

            // Destroy takes effect after this frame, so this object can still be read when copying
            // its state to the new one.
            Destroy(this.gameObject);

            GameObject temp = (GameObject)Instantiate(currentlyActive, transform.position, transform.rotation);


            // Copies this object's state, including the new stage index, onto the spawned
            // replacement.
            temp.GetComponent<gruntyGrow>().setEqual(this);
        }
    }

    public void typeChange(int numChange)
    {
        gruntyMat.mainTexture = gruntyTypes[numChange];

        textureNum = numChange;
    }
}
