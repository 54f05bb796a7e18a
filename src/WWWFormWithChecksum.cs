/*
 * Builds a POST form while keeping two copies of its text fields: a JSON object for lookups and an
 * ordered name=value string that RSPostObject and GetHeaders hash together with
 * RSPostServer.secret.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class WWWFormWithChecksum
{
	private JSONNode fields;
	public WWWForm wwwForm;
	public string urlParams;
	public string action = "";
	public WWWFormWithChecksum()
	{
		wwwForm = new WWWForm ();
		fields = JSON.Parse ("{}");
		urlParams = "";
    }

	public void AddBindaryData (string fieldName, byte[] bytes, string fileName, string mimeType) {
		// Binary data goes only into wwwForm, so it is in neither the checksum string nor the
		// fields lookup.
		wwwForm.AddBinaryData (fieldName, bytes, fileName, mimeType);
	}

	public void AddField (string fieldName, string value)
	{
		wwwForm.AddField (fieldName, value);
		fields [fieldName] = value;
		if(urlParams.Length > 0) urlParams += "&";
		// Values are appended unencoded in call order, e.g. a=1 then b=2 gives "a=1&b=2"; a
		// repeated name is appended again but overwritten in fields.
		urlParams += fieldName + "=" + value;
	}

	public void AddField (string fieldName, int value)
	{
		wwwForm.AddField (fieldName, value);
		fields [fieldName] = value;
		if(urlParams.Length > 0) urlParams += "&";
		urlParams += fieldName + "=" + value;
	}

    public Dictionary<string, string> GetHeaders()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("RSchksum", MD5Tool.md5(urlParams + RSPostServer.secret));
        return headers;
    }

	string GetFieldsAsParamString () {

		return fields.ToString();
	}

	public byte[] GetData()
	{
		return this.wwwForm.data;
	}
	
	public string GetFieldStringValue(string fieldName)
	{
		return (string)fields[fieldName];
	}

	public int GetFieldIntValue(string fieldName)
	{
		return fields[fieldName].AsInt;
	}

	// 根据fieldName 获得有关值
	object GetFieldValue(string fieldName)
	{
		return fields[fieldName];
	}

	public string GetDebugURL()
	{
		// Returns the checksum string prefixed with "?", which the post objects use in log lines.
		return "?" + urlParams;
	}
}

[System.Serializable]
public class Field {
	public string fieldName;
	public object value;
	public Field (string fieldName, object value) {
		this.fieldName = fieldName;
		this.value = value;
	}
	public override string ToString () {
		return "";
	}
}
