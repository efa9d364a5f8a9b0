/*
 * Describes one build configuration per app variant and store target: naming, versioning, icon and
 * output settings, and the scene list that goes into the build. When built from a path or bundle
 * string, it guesses the project from keywords. It then derives the premium flag and display name
 * from that project, and the store target from a marker in the string. The copy constructor lets a
 * holder keep its own snapshot. DetermineScenes maps each free/premium pair to one shared scene
 * list.
 */
using UnityEngine;

[System.Serializable]
public class BuildOptionData
{
	/// <summary>
	/// premiumApp is read from the value's name suffix, so renaming a value changes whether it
	/// counts as premium; pmTown has no such suffix and counts as free.
	/// </summary>
	public enum Project{pmCatPremium,pmCarPremium,pmMagic3DPremium,pmZooPremium,pmHorsePremium,pmCatFree,pmCarFree,pmMagic3DFree,pmZooFree,pmHorseFree,pmTown};
	public enum SKU{GooglePlay,IOS};

	public Project project;
	public SKU sku;
	public string productName;
	public string bundleId;
	public string versionId;
	public string shortVersionId;
	public string buildLocation;
	public bool autoRun;
    public bool splitOBB;
	public bool premiumApp;
    public bool portrait;
    public string iconName;

	/// <summary>
	/// This is the only field with an initializer; the Project/SKU constructor leaves every other
	/// string null and every flag false.
	/// </summary>
	public string iconLocation = string.Empty;

	public BuildOptionData(string buildPath)
	{
		// Order matters because premiumApp and productName are both derived from project. Example:
		// "Zoo_Free_goo" is lowercased, matches zoo and free to give pmZooFree, so premiumApp is
		// false, and "_goo" gives GooglePlay.
		project = DetermineProjectFromBundle(buildPath);
		premiumApp = project.ToString().EndsWith("Premium");
		productName = DetermineName();
		sku = DetermineSKUFromBundle(project,buildPath);

		Debug.Log("using: " + project.ToString() + ":" + sku.ToString());
	}

	public BuildOptionData(Project project, SKU sku)
	{
		this.project = project;
		this.sku = sku;
	}

	/// <summary>
	/// Copies field by field; the fields are enums, bools and immutable strings, so later edits to
	/// either object do not affect the other.
	/// </summary>
	public BuildOptionData(BuildOptionData toClone)
	{
		project = toClone.project;
		productName = toClone.productName;
		sku = toClone.sku;
		bundleId = toClone.bundleId;
		versionId = toClone.versionId;
		shortVersionId = toClone.shortVersionId;
		buildLocation = toClone.buildLocation;
		splitOBB = toClone.splitOBB;
		autoRun = toClone.autoRun;
		premiumApp = toClone.premiumApp;
		iconLocation = toClone.iconLocation;
        portrait = toClone.portrait;
        iconName = toClone.iconName;
    }

	/// <summary>
	/// Matching ignores case and checks keywords in a fixed order, so the first hit wins: a path
	/// containing both cat and car yields a cat project. Cat, zoo, magic and horse default to
	/// premium unless "free" appears, while car defaults to free unless "premium" appears.
	/// Unrecognized paths log an error and fall back to pmCatFree, and pmTown is never returned
	/// here.
	/// </summary>
	private Project DetermineProjectFromBundle(string buildPath)
	{
		string tempString = buildPath.ToLower();
		if(tempString.ToLower().Contains("cat"))
		{
			if(tempString.ToLower().Contains("free"))
			{
				return Project.pmCatFree;
			}
			else
			{
				return Project.pmCatPremium;
			}
		}
		else if(tempString.ToLower().Contains("car"))
		{
			if(tempString.ToLower().Contains("premium"))
			{
				return Project.pmCarPremium;
			}
			else
			{
				return Project.pmCarFree;
			}
		}
		else if(tempString.ToLower().Contains("zoo"))
		{
			if(tempString.ToLower().Contains("free"))
			{
				return Project.pmZooFree;
			}
			else
			{
				return Project.pmZooPremium;
			}
		}
		else if(tempString.ToLower().Contains("magic"))
		{
			if(tempString.ToLower().Contains("free"))
			{
				return Project.pmMagic3DFree;
			}
			else
			{
				return Project.pmMagic3DPremium;
			}
		}
		else if(tempString.ToLower().Contains("horse"))
		{
			if(tempString.ToLower().Contains("free"))
			{
				return Project.pmHorseFree;
			}
			else
			{
				return Project.pmHorsePremium;
			}
		}
		else
		{
			Debug.LogError("not a recognized build path: " + buildPath);
			return Project.pmCatFree;
		}
	}

	private SKU DetermineSKUFromBundle(Project p, string buildPath)
	{
		// Any path containing "_goo", in any letter case, maps to GooglePlay; everything else,
		// including an empty path, maps to IOS.
		string tempString = buildPath.ToLower();
		if(tempString.Contains("_goo"))
		{
			return SKU.GooglePlay;
		}
		else
		{
			return SKU.IOS;
		}
	}

	/// <summary>
	/// Unlike the detection methods this match is case-sensitive, and a null bundleId makes
	/// string.Contains throw, so bundleId must be set first.
	/// </summary>
	public bool MatchesBuildPath(string buildpath)
	{
		return buildpath.Contains(this.bundleId);
	}

	/// <summary>
	/// Switches on project, so it must run after project is assigned; each free variant returns its
	/// premium name with " Free" appended, and "NO NAME!" is only reached for values outside the
	/// enum.
	/// </summary>
	public string DetermineName()
	{
		switch (project)
		{
			case BuildOptionData.Project.pmCatFree :
				return "Paint My Cat Free";
			case BuildOptionData.Project.pmCatPremium :
				return "Paint My Cat";
			case BuildOptionData.Project.pmCarFree :
				return "Paint My Car Free";
			case BuildOptionData.Project.pmCarPremium :
				return "Paint My Car";
			case BuildOptionData.Project.pmMagic3DFree :
				return "Magic Paint 3D Free";
			case BuildOptionData.Project.pmMagic3DPremium :
				return "Magic Paint 3D";
			case BuildOptionData.Project.pmZooFree :
				return "Paint My Zoo Free";
			case BuildOptionData.Project.pmZooPremium :
				return "Paint My Zoo";
			case BuildOptionData.Project.pmHorseFree :
				return "Paint My Horse Free";
			case BuildOptionData.Project.pmHorsePremium :
				return "Paint My Horse";
			case BuildOptionData.Project.pmTown :
				return "Paint My Town";
			default :
				return "NO NAME!";
		}
	}


	/// <summary>
	/// Free and premium share one list, and pmTown has its own; every list begins with
	/// Assets/Scenes/BootStrap.unity, and an out-of-range value logs an error and returns an empty
	/// array rather than null.
	/// </summary>
	public string[] DetermineScenes()
	{
		switch (project)
		{
			case BuildOptionData.Project.pmCatFree :
			case BuildOptionData.Project.pmCatPremium :
				return GetCatScenes();
			case BuildOptionData.Project.pmCarFree :
			case BuildOptionData.Project.pmCarPremium :
				return GetCarScenes();
			case BuildOptionData.Project.pmMagic3DFree :
			case BuildOptionData.Project.pmMagic3DPremium :
				return GetMagicScenes();
			case BuildOptionData.Project.pmZooFree :
			case BuildOptionData.Project.pmZooPremium :
				return GetZooScenes();
			case BuildOptionData.Project.pmHorseFree :
			case BuildOptionData.Project.pmHorsePremium :
				return GetHorseScenes();
			case BuildOptionData.Project.pmTown :
				return GetTownScenes();
			default :
				Debug.LogError("not a recognized project");
				return new string[]{};
		}
	}

    /// <summary>
    /// Each getter builds a new array per call, so callers may modify the result without affecting
    /// later calls.
    /// </summary>
    private string[] GetCatScenes()
    {
        string[] scenes = { "Assets/Scenes/BootStrap.unity",
            "Assets/Scenes/Home_Cat.unity",
            "Assets/Scenes/Cat_LivingRoom.unity",
            "Assets/Scenes/Cat_DressingRoom.unity",
            "Assets/Scenes/Cat_Lab.unity" };
        return scenes;
    }

    private string[] GetCarScenes()
    {
        string[] scenes = { "Assets/Scenes/BootStrap.unity",
            "Assets/Scenes/Home_Cars.unity",
            "Assets/DrivingCourse.unity" };
        return scenes;
    }

    private string[] GetMagicScenes()
    {
        string[] scenes = { "Assets/Scenes/BootStrap.unity",
            "Assets/Scenes/Home_3D.unity" };
        return scenes;
    }

    private string[] GetZooScenes()
    {
        string[] scenes = { "Assets/Scenes/BootStrap.unity",
            "Assets/Scenes/Home_Zoo.unity",
            "Assets/Scenes/Zoo_Jungle.unity",
            "Assets/Scenes/Zoo_Ocean.unity" };
        return scenes;
    }

    private string[] GetHorseScenes()
    {
        string[] scenes = { "Assets/Scenes/BootStrap.unity",
            "Assets/Scenes/Home_Horse.unity",
            "Assets/Scenes/Horse_Field.unity",
            "Assets/Scenes/Horse_Race.unity" };
        return scenes;
    }

    private string[] GetTownScenes()
    {
		string[] scenes = { "Assets/Scenes/BootStrap.unity",
			"Assets/PMTScenes/PMTMainMenu.unity",
			"Assets/PMTScenes/PMTHome.unity" };
        return scenes;
    }
}
