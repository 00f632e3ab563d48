/*
 * Edit form for the shared user info. OpenFuntion copies each non-null field of userShareInfo into
 * its input. Pressing save opens a confirmation hint that names this object and the method IsSave,
 * which receives the answer. On yes, a new struct built from all five inputs goes to
 * SetUserShareInfo, and its return value picks the success or error hint.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class SYXXFuntion : MonoBehaviour 
{
	public Button buttonSave;
	public InputField inputName;
	public InputField inputMobile;
	public InputField inputEmail;
	public InputField inputAddress;
	public InputField inputRemark;

    public GameObject hint;

	void Start () 
	{
		buttonSave.onClick.AddListener (SaveFuntion);

        // The hint shows only when all five fields are empty strings; this check runs once, in
        // Start, and is not redone after a save.
        if (FenmeLix.GlobalData.userShareInfo.Name == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Mobile == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Email == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Address == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Remark == string.Empty) 
        {
            hint.SetActive(true);
        }
        else 
		{
            hint.SetActive(false);
        }
	}

	public void OpenFuntion ()
	{
        this.gameObject.SetActive(true);
		// Null fields are skipped, so those inputs keep their previous text.
		if (FenmeLix.GlobalData.userShareInfo.Name != null) 
			inputName.text = FenmeLix.GlobalData.userShareInfo.Name;
					
		if (FenmeLix.GlobalData.userShareInfo.Mobile != null) 
			inputMobile.text = FenmeLix.GlobalData.userShareInfo.Mobile;
					
		if (FenmeLix.GlobalData.userShareInfo.Email != null)
			inputEmail.text = FenmeLix.GlobalData.userShareInfo.Email;
					
		if (FenmeLix.GlobalData.userShareInfo.Address != null)
			inputAddress.text = FenmeLix.GlobalData.userShareInfo.Address;
					
		if (FenmeLix.GlobalData.userShareInfo.Remark != null)
			inputRemark.text = FenmeLix.GlobalData.userShareInfo.Remark;
				
	}

	public void SaveFuntion()
	{
		// IsSave is reached through this string, so renaming that method breaks the confirmation
		// callback.
		MasterControl.OpenHint ("IS_SAVE",this.gameObject,"IsSave");
	}

	public void IsSave(bool value)
	{
        Debug.Log(value);
        // Answering no saves nothing and shows no further hint.
        if(value)
		{
            // All five inputs are saved as entered, empty ones included.
            if (FenmeLix.GlobalData.SetUserShareInfo(
                new FenmeLix.UserShareInfoStruct { 
                    Name = inputName.text,
                    Mobile = inputMobile.text,
                    Email = inputEmail.text, 
                    Address = inputAddress.text,
                    Remark = inputRemark.text }))
            {
                MasterControl.OpenHint("SAVE_SUCCEED", GeneralHint.YESONLY);
			}
			else
			{
				MasterControl.OpenHint("SAVE_ERROR",GeneralHint.YESONLY);
			} 
		}
	}
}
