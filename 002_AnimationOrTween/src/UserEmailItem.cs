/*
 * Holds data for one email row: ids, flags, nickname, type values and the UI objects it controls.
 */
using UnityEngine;
using JsonFx.Json;

public class UserEmailItem : MonoBehaviour {

	public int num;
	public int emailID;
	public bool hasAttachment;
	
	public UILabel title;
	public GameObject btn_Delete;
	public GameObject newEmail;

	public bool IsNew;
	/// <summary>
	/// Hides the inherited gameObject property, so through this type the name reads this assigned
	/// field.
	/// </summary>
	public GameObject gameObject;
	public bool accepted = true;
	public StorageItem storageItem;
    public string nickname;
    public EmailType emailType;
    public int marryType;
}
