/*
 * Clears the cache by deleting the thumbnail and the file of each scene in _listCommonScenes whose
 * ID is in neither listCommonScenes nor listDownCommonScene. Paths are built by prefixing
 * outerWritePath. The work runs synchronously between StartLoading and LoadingFinish, and a hint
 * is shown afterwards.
 */
using UnityEngine;
using System.IO;

public class QLHCFuntion : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	//清理缓存
	public void OpenFuntion()
	{
		MasterControl.StartLoading ();
		
		ClearSceneThumbnail ();
		MasterControl.LoadingFinish ();
        MasterControl.OpenHint("CLEAR_DATA", GeneralHint.YESONLY);
	}

	public void ClearSceneThumbnail()
	{
        foreach (FenmeLix.CommonScenesStruct item in FenmeLix.GlobalData._listCommonScenes)
		{
			if(IsHaveCommonScenes(item)== false)
			{
				// Each file is checked for existence before deletion, so files already gone are
				// skipped.
				if (File.Exists(FenmeLix.GlobalData.outerWritePath + item.ScenePic))
				{
					FenmeLix.CommFuns.DeleteFile(FenmeLix.GlobalData.outerWritePath + item.ScenePic);
				}

                if (File.Exists(FenmeLix.GlobalData.outerWritePath + item.Path))
				{
                    FenmeLix.CommFuns.DeleteFile(FenmeLix.GlobalData.outerWritePath + item.Path);
				}
			}
		}
	}

    /// <summary>
    /// Both lists are scanned in a straight line, and the method returns true at the first matching
    /// ID; an ID found in neither list gives false, which marks that scene's files for deletion.
    /// </summary>
    private bool IsHaveCommonScenes(FenmeLix.CommonScenesStruct value)
	{
        foreach (FenmeLix.CommonScenesStruct item in FenmeLix.GlobalData.listCommonScenes)
		{
			if(item.ID == value.ID)
			{
				return true;
			}
		}	


		for(int i = 0; i < FenmeLix.GlobalData.listDownCommonScene.Count; i ++)
		{
			if(FenmeLix.GlobalData.listDownCommonScene[i].ID == value.ID)
			{
				return true;
			}
		}
		return false;
	}
}
