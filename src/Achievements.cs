/*
 * A lazily created singleton that exposes achievement calls; every method body here is empty, and
 * the two progress helpers always return false.
 */
using UnityEngine;

public class Achievements
{
    static Achievements instance;
    public static Achievements Instance
    {
        get
        {
            return instance ?? (instance = new Achievements());
        }
    }

    public void checkAuthentication()
    {
    }

    void processAuthentication(bool success)
    {
    }

    bool increment(string label, int steps = 1)
    {
        return false;
    }

    bool reportProgress(string label, float pct = 100f)
    {
        return false;
    }

    public void recordScore(int score, int rounds)
    {
    }
}
