using UnityEngine;

public class SetUILabelOutline : MonoBehaviour {
	
	private UILabel activeLabel;
	//used for assigning it in the inspector.
	public Color activationColor;
	
	// Use this for initialization
	void Start () {
		activeLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		// Exact colour comparison, so the outline only appears when the label colour matches
		// activationColor exactly.
		if(activeLabel.color == activationColor){
			activeLabel.effectStyle = UILabel.Effect.Outline;
		}else{
			activeLabel.effectStyle = UILabel.Effect.None;
		}
	}
	
}
