/*
 * Provides one lazily created shared instance; recordScore checks whether the local Social user is
 * authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;

public class Leaderboards
{
	private static Leaderboards instance = null;
	public static Leaderboards Instance { get { return instance ?? (instance = new Leaderboards()); } }

	public void recordScore(int score)
	{
        if (Social.localUser.authenticated)
        {
        }
	}
}
