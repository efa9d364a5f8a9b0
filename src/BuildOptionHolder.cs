/*
 * Keeps the editable list of build configurations as a Unity asset and exposes one lazily created
 * configuration for the running app. Callers look entries up by project and store with
 * GetSpecificData and overwrite them through Save. At runtime the static getters build
 * runtimeBuildOption once from the app's bundle identifier and reuse it afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Build_options are the settings... not the actual player data..
public class BuildOptionHolder : ScriptableObject
{
	public const string BUILD_OPTION_HOLDER_PATH = "Assets/BuildData/BuildOptions.asset";
	public const string BUILD_OPTION_ANDROID_ICON_PATH = "Assets/BuildData/ProjectIcons/Android/";
	public const string BUILD_OPTION_IOS_ICON_PATH = "Assets/BuildData/ProjectIcons/iOS/";
	public static BuildOptionData runtimeBuildOption;
	
	//We make this a list as we can not serialize dictionaries.
	public List<BuildOptionData> data;

	public BuildOptionHolder()
	{
	}

	/// <summary>
	/// Searches linearly and returns the first match; if none exists it appends a new default
	/// entry, so this call can grow data and needs data to be non-null.
	/// </summary>
	public BuildOptionData GetSpecificData(BuildOptionData.Project p, BuildOptionData.SKU sku)
	{
		foreach (BuildOptionData d in data)
		{
			if (d.project == p && d.sku == sku)
			{
				return d;
			}
		}

		BuildOptionData newData = new BuildOptionData(p,sku);
		data.Add(newData);

		return newData;
	}

	public void Save(BuildOptionData newData)
	{
		// GetSpecificData guarantees an entry exists, so IndexOf finds it, and storing a clone
		// keeps the caller's object out of the list.
		BuildOptionData dataToSave = GetSpecificData(newData.project,newData.sku);
		int index = data.IndexOf(dataToSave);
		data[index] = new BuildOptionData(newData);
	}

	public static bool CheckIfPremium()
	{
		if (runtimeBuildOption == null)
		{
			GenerateRunTimeBuildOption(Application.persistentDataPath);
		}
		return runtimeBuildOption.premiumApp;
	}

	public static BuildOptionData.Project GetProject()
	{
		if (runtimeBuildOption == null)
		{
			GenerateRunTimeBuildOption(Application.persistentDataPath);
		}
		return runtimeBuildOption.project;
	}

	private static void GenerateRunTimeBuildOption(string buildpath)
	{
		runtimeBuildOption = new BuildOptionData(GetBundleID.GetAppBundleIdentifier());
	}
}
