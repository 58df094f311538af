/*
 * Holds the route table and looks routes up by their enum position.
 */
using UnityEngine;

public class FootballRoute : MonoBehaviour
{
	public static FootballRoute instance;
    public RouteDetail[] allRoutes;

    public enum RouteID {
        GO,
        Flat,
        Slant,
        QuickOut,
        Curl,
        Comeback,
        Out,
        Dig,
        Post,
        Corner,
    }

    [System.Serializable]
    public class RouteDetail {
        public string name;
        public Vector2 depth;
        public float turn;
        public bool finishGo;
        public float startWidth;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Entries are indexed by the enum's numeric value, so the order of allRoutes must match
    /// RouteID; an out-of-range id returns null.
    /// </summary>
    public RouteDetail getRoute(RouteID id) {
        int index = (int)id;
        if (index >= 0 && index < allRoutes.Length) {
            return allRoutes[index];
        }
        return null;
    }

    /// <summary>
    /// Draws from the number of entries in allRoutes rather than the enum size, using the
    /// multiplayer random source.
    /// </summary>
    public RouteID randomRoute() {
        return (RouteID)(MultiplayerModel.Random.Range(0, allRoutes.Length));
    }
} //class FootballRoute
