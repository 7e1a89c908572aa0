/*
 * Toggles between a male and a female hair image, leaving the button for the current choice
 * non-interactable. Start sets the buttons as though male were chosen but leaves both images as
 * they are in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HairSelectorForBobble : MonoBehaviour {


	public Image AdmiKeBaal;
	public Image AuratKeBaal;
	public Button MaleButton;
	public Button FemaleButton;
	// Use this for initialization
	void Awake () {
	
	}
	
	void Start(){
		FemaleButton.interactable = true;
		MaleButton.interactable = false;
	}

	public void SelectMale(){
		AdmiKeBaal.gameObject.SetActive (true);
		AuratKeBaal.gameObject.SetActive (false);
		MaleButton.interactable = false;
		FemaleButton.interactable = true;
	}

	public void SelectFemale(){
		AdmiKeBaal.gameObject.SetActive (false);
		AuratKeBaal.gameObject.SetActive (true);
		FemaleButton.interactable = false;
		MaleButton.interactable = true;
	}
}
