/*
 * Bobs a statue up and down while gottChest exists, and once it is gone enables colliders and
 * gravity on the statue and ring so they fall. Start sets the turning heights 0.06 above and below
 * the statue's starting local height. Update moves the statue at Time.deltaTime/50 per frame and
 * flips movePoints[0] each time it passes a turning height.
 */
using UnityEngine;


public class GottScript : MonoBehaviour {

    public GameObject gottChest;
    public Vector3 moveLocationA;
    public Vector3 moveLocationB;
    /// <summary>
    /// Only element 0 is read or written; true means the statue is moving up.
    /// </summary>
    public bool[] movePoints = new bool[] { true, false };
    Vector3 startPosition;

    public Material gateRing;

    public GameObject mainStatue;
    public GameObject mainRing;


	// Use this for initialization
	void Start () {

        

        startPosition = mainStatue.transform.localPosition;

        moveLocationA = startPosition;
        moveLocationA = new Vector3(moveLocationA.x, moveLocationA.y + 0.06f, moveLocationA.z);

        moveLocationB = startPosition;
        moveLocationB = new Vector3(moveLocationB.x, moveLocationB.y - 0.06f, moveLocationB.z);
    
    }
	
	// Update is called once per frame
	void Update () {

       
        // After the chest object is destroyed it compares equal to null, so from then on colliders
        // and gravity are switched on every frame.
        if (gottChest == null)
        {

            mainStatue.GetComponent<CapsuleCollider>().enabled = true;
            mainStatue.GetComponent<Rigidbody>().useGravity = true;

            mainRing.GetComponent<MeshCollider>().enabled = true;
            mainRing.GetComponent<Rigidbody>().useGravity = true;
        }
        else
        {


            //statue movement
            
            if (movePoints[0])
            {
                
                if (mainStatue.transform.localPosition.y < moveLocationA.y)
                {
                    // The speed is 0.02 units a second, so one 0.12 sweep between the turning
                    // heights takes about 6 seconds.
                    mainStatue.transform.Translate(Vector3.up * (Time.deltaTime/50));
                }
                else
                {
                    movePoints[0] = false;
                    mainStatue.transform.Translate(Vector3.down * (Time.deltaTime/50));
                }
            }

            // Not an else: in the frame movePoints[0] turns false, this block also runs and steps
            // the statue down again.
            if (movePoints[0] == false)
            {

                if (mainStatue.transform.localPosition.y > moveLocationB.y)
                {
                    mainStatue.transform.Translate(Vector3.down * (Time.deltaTime/50));
                }
                else
                {
                    movePoints[0] = true;
                    mainStatue.transform.Translate(Vector3.up * (Time.deltaTime/50));
                }

            }



        }
	
	}
}
