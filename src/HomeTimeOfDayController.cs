/*
 * Plays looping day and night ambience as the sky's timeOfDay passes set thresholds. A four-state
 * cycle (DayReady, DayActive, NightReady, NightActive) advances one step when timeOfDay exceeds
 * the next threshold, starting or stopping a loop.
 */
using UnityEngine;

public class HomeTimeOfDayController : MonoBehaviour
{
	public HomeAudioModel audioModel;
	public GradientSky skyModel;

	public float timeDayReady;
	public float timeDayActive;
	public float timeNightReady;
	public float timeNightActive;

	public float fadeTime = 1f;

	public enum TimeOfDayMode { DayReady, DayActive, NightReady, NightActive }
	public TimeOfDayMode timeMode;

	public float lastTimeOfDay;

	void Update()
	{
		lastTimeOfDay = skyModel.timeOfDay;

		switch (timeMode)
		{
		case TimeOfDayMode.DayReady:
			if (skyModel.timeOfDay > timeDayActive)
			{
				audioModel.PlayLoop(audioModel.timeOfDay);
				timeMode = TimeOfDayMode.DayActive;
			}
			break;
		case TimeOfDayMode.DayActive:
			if (skyModel.timeOfDay > timeNightReady)
			{
				audioModel.StopLoop(audioModel.timeOfDay);
				timeMode = TimeOfDayMode.NightReady;
			}
			break;
		case TimeOfDayMode.NightReady:
			if (skyModel.timeOfDay > timeNightActive)
			{
				audioModel.PlayLoop(audioModel.timeOfDayNight);
				timeMode = TimeOfDayMode.NightActive;
			}
			break;
		case TimeOfDayMode.NightActive:
			// Also returns to DayReady when the clock wraps below timeDayActive, e.g. falling from
			// a late value back to 0.
			if (skyModel.timeOfDay > timeDayReady || skyModel.timeOfDay < timeDayActive)
			{
				audioModel.StopLoop(audioModel.timeOfDayNight);
				timeMode = TimeOfDayMode.DayReady;
			}
			break;
		}
	}
}
