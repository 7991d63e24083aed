/*
 * Serializable record of one language entry (id, label and version), defaulting to English version
 * 1. TranslateUpdater fills an array of these from the downloaded language list.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class LanguageVersionData
{
	public string id;

	public string label;

	public int version;

	public LanguageVersionData()
	{
		id = "EN";
		label = "English";
		version = 1;
	}

	public override string ToString()
	{
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("id=", id), ", label="), label), ", version="), version);
	}
}
