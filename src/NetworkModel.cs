/*
 * Builds server URLs from a base address without a scheme, chosen when the lazily created instance
 * is first accessed. Debug builds select the dev server with plain http; other builds use the main
 * server over https, and toggleServerMode flips both together.
 */
using UnityEngine;

public class NetworkModel
{
	private	bool			serverDev = false;
	private static NetworkModel instance = null;
	public static NetworkModel Instance { get { return instance ?? (instance = new NetworkModel ()); } }

	private NetworkModel()
	{
		setupEndpoints ();
	}

	private string serverURL = "//api.gameserver.example/";

	public void selectServer(bool dev)
	{
		if (dev) {
			serverURL = "//dev.gameserver.example/";
		} else {
			serverURL = "//api.gameserver.example/";
		}
	}

	public string getWebsite(string endpoint = "")
	{
		return "http://www.gamesite.example/" + endpoint;
	}

	/// <summary>
	/// Joins scheme, base, the v1/ prefix and the action, e.g. "https:" + base + "v1/" + "scores";
	/// getRawEndpoint does the same without v1/.
	/// </summary>
	public string getEndpoint(string action, bool https = false)
	{
		if (serverDev) {
			return "http:" + serverURL + "v1/" + action;
		} else {
			return "https:" + serverURL + "v1/" + action;
		}
	}

	public string getRawEndpoint(string action, bool https = false)
	{
		if (serverDev) {
			return "http:" + serverURL + action;
		} else {
			return "https:" + serverURL + action;
		}
	}

	public string getImgEndpoint(string img)
	{
		return "http://media.gameserver.example/" + img;
	}

	public string getProfileEndpoint(string url)
	{
		return "http://media.gameserver.example/" + url;
	}

	public void setupEndpoints()
	{
		serverDev = false;

        if (UnityEngine.Debug.isDebugBuild)
        {
            serverDev = true;
        }

		selectServer(serverDev);
	}

	public void toggleServerMode()
	{
		serverDev = !serverDev;
		selectServer(serverDev);
	}
}
