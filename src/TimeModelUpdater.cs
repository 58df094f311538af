/*
 * Component that resets every TimeModel total when it awakes, then advances the totals each frame
 * and each fixed step.
 */
using UnityEngine;

public class TimeModelUpdater : MonoBehaviour
{
    private void Awake()
    {
        TimeModel.Instance.resetTimeSinceLoad(TimeModel.Channel.All);
    }

    private void Update()
    {
        TimeModel.Instance.updateTimeSinceLoad();
    }

    private void FixedUpdate()
    {
        TimeModel.Instance.updateFixedCounter();
    }

}
