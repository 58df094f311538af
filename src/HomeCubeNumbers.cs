/*
 * Gives a cube face a random number and matching colours on Awake. In three-style, the odds are
 * 30% for 1, 30% for 2, 30% for 3, and 10% for 3 times a power of two, up to 1536. Otherwise, the
 * odds are 60% for 2, 30% for 4, and 10% for a power of two from 4 to 2048.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HomeCubeNumbers : MonoBehaviour
{
	int faceValue = 0;
	public bool useThreeStyle = true;

	public Text faceLabel;
	public Image background;

	void Awake()
	{
		setRandomValue();
	}

	public void setRandomValue()
	{
		Color bg, text;

		if(useThreeStyle)
		{
			int random = UnityEngine.Random.Range(0, 100);
			if (random < 30) 
			{
				bg = Colors.lighter(Colors.blue(1), 1);
				text = Colors.white(1);
				faceValue = 1;
			}
			else if (random < 60) 
			{
				bg = Colors.lighter(Colors.orange(1), 1);
				text = Colors.white(1);
				faceValue = 2;
			}
			else if (random < 90)
			{
				faceValue = 3;
				bg = Colors.white(1);
				text = Colors.gray(1);
			}
			else
			{
				int mult = UnityEngine.Random.Range(0, 10);
				faceValue = 3 * (int)Mathf.Pow(2f, mult);
				bg = Colors.white(1);
				text = Colors.gray(1);
			}
		}
		else
		{

			int random = UnityEngine.Random.Range(0, 100);
			if (random < 60) 
			{
				bg = Colors.white(1);
				text = Colors.gray(1);
				faceValue = 2;
			}
			else if (random < 90) 
			{
				bg = Colors.lighter(Colors.orange(1), 1);
				text = Colors.white(1);
				faceValue = 4;
			}
			else
			{
				int mult = UnityEngine.Random.Range(0, 10);
				faceValue = 1 << (2 + mult);
				// The rare large values get a random background.
				bg = Colors.random(1);
				text = Colors.white(1);
			}
		}

		background.color = bg;
		faceLabel.color = text;
		faceLabel.text = faceValue+"";
	}
}
