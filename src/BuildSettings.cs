/*
 * Holds build metadata fields on a scene object and exposes the most recently awakened one through
 * the static instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[ExecuteInEditMode]
public class BuildSettings : MonoBehaviour
{
    public static BuildSettings instance;
	public string version;
	public string buildNumber = "";
	public string identifier;
	public string versionWithBuildNumber;

    public static bool isDevelopmentBuild
    {
        get { return Debug.isDebugBuild; }
    }

    /// <summary>
    /// ExecuteInEditMode makes this run in the editor too, so instance is set there as well.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }
}
