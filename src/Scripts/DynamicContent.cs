using UnityEngine;

/// <summary>
/// These defaults remain for any field the JSON lacks.
/// </summary>
public class UserContentData
{
	public string fileVersion;
	public string appVersion;
	
	public UserContentData()
	{
		fileVersion = "1.0.0";
		appVersion = "1.3.0";
	}
}

public class JsonContentInfoParser
{
	public JsonContentInfoParser() { }
	
	/// <summary>
	/// Missing fields keep their defaults. {"AppVersion":"2.0"} gives fileVersion 1.0.0 and
	/// appVersion 2.0.
	/// </summary>
	public static UserContentData ParseInfo(string jsonStr)
	{
		var ud = new UserContentData();
	
		JSONObject appInfoObj = new JSONObject(jsonStr);

		// Set file version
		if (appInfoObj.HasField("FileVersion")) 
			ud.fileVersion = appInfoObj["FileVersion"].str;
		// Set application version
		if (appInfoObj.HasField("AppVersion"))
			ud.appVersion = appInfoObj["AppVersion"].str;

		// Return the new application data
		return ud;  
	}

	public static string CreateJsonStr(UserContentData appData)
	{
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);

		// Create a field with the content data file version
		obj.AddField("FileVersion", appData.fileVersion); 
		// Create a field with the content data application version
		obj.AddField("AppVersion", appData.appVersion);
		
		return obj.Print(false);  // It returns the jason object in string format
	}
}

public class DynamicContent : MonoBehaviour
{
	UserContentData appData = new UserContentData();

	void Awake()
	{
		// Always serialises the constructor defaults, never parsed data.
		string objStr = JsonContentInfoParser.CreateJsonStr(appData);
		Debug.Log("ObjStr: "+objStr);
		SaverLoader.SaveData(objStr, "usercontentdata", false);
		Debug.Log(SaverLoader.LoadData("usercontentdata"));
	}
}
