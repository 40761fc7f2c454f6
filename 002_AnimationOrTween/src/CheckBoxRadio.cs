using UnityEngine;

public class CheckBoxRadio : MonoBehaviour {
	/// <summary>
	/// The ui check box.
	/// 调整checkbox的背景
	/// </summary>
	public MCheckBox uiCheckBox;
	// Use this for initialization
	void Start () {
		// Uses the scene root as the radio group root, so all MCheckBoxes under it behave as one
		// group.
		uiCheckBox.radioButtonRoot=transform.root;
	}
}
