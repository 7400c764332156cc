using UnityEngine;
using EasyMobile;
using System.IO;

public class ClearDrawing : CloseUIView
{
    protected override void DoTouch()
    {
        #if UNITY_EDITOR || UNITY_ANDROID
        if (Directory.Exists(Application.persistentDataPath+"/SavedTextures")) { Directory.Delete(Application.persistentDataPath+"/SavedTextures",true);
			Messenger.Broadcast("DoClearMenu"); }

		#endif

		base.DoTouch();

    }
}
