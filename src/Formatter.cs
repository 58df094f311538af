/*
 * Turns numbers and durations into display strings: abbreviated counts, culture-grouped numbers
 * and vectors, and clock-style or spelled-out times. asTime and two of the game-time variants
 * clear and reuse one lazily created static StringBuilder, then return a new string built from it.
 * The four asGameTime variants produce the same m:ss text by different routes, and
 * asGameTimeLookup reads values up to 120 from a prebuilt table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Formatter generates strings of text from numbers.
/// </summary>
public static class Formatter {
	/// <summary>
	/// The string builder that is used by <para>Formatter</para>
	/// </summary>
	private static StringBuilder _sb;

	/// <summary>
	/// Created on first use with room for 64 characters, and never cleared here, so each caller
	/// empties it before appending.
	/// </summary>
	public static StringBuilder stringBuilder {
		get {
			if (_sb == null){
				_sb = new StringBuilder(64);
			}
			return _sb;
		}
	}

	/// <summary>
	/// Returns string in the form '1200'=='1.2k'
	/// </summary>
	/// <param name="val"></param>
	/// <returns></returns>
	public static string brief(int val, string zero = "0"){
		if (val==0){
			return zero;
		}
		// Scales are tried largest first, so the first one the value reaches picks the suffix. The
		// quoted labels are literals inside the numeric format, which puts a space before the
		// letter.
		int[] values = new int[]{1000000000,1000000,1000};
		string[] labels = new string[]{" 'B'"," 'M'"," 'k'"};
		for (int n=0;n<values.Length;n++){
			int min = values[n];
			if (val>=min){
				float fVal = val;
				float fMin = min;
				float v = fVal/fMin;
				// Below ten units, one decimal is kept unless it is zero. 1200 gives oneDecimal
				// 1.2, which is above whole 1, so the result is "1.2 k". 1000 gives 1.0, which is
				// not above 1, so the result is "1 k". 25000 skips this branch and gives "25 k".
				if (v<10){//only 10 and above drop the '0.'
					float oneDecimal = Mathf.Floor(fVal*10/fMin)/10.0f;
					float whole = Mathf.Floor(v);
					if (oneDecimal > whole){
						return oneDecimal.ToString("0.0"+labels[n]);
					}else{
						return v.ToString("0"+labels[n]);
					}
				}else{
					return v.ToString("0"+labels[n]);
				}
			}
		}

		// Values under 1000, including negatives, are printed in full.
		return val.ToString();
	}

	public static string brief(float valf, string zero = "0"){
		if (valf==0){
			return zero;
		}
		float[] values = new float[]{1000000000,1000000,1000};
		// Same scaling as the int version, but the suffix is appended straight after the number,
		// so 1200f gives "1.2k" with no space.
		string[] labels = new string[]{"B","M","k"};
		for (int n=0;n<values.Length;n++){
			float min = values[n];
			if (valf>=min){
				float v = valf/min;
				if (v<10){//only 10 and above drop the '0.'
					float oneDecimal = Mathf.Floor(valf*10.0f/min)/10.0f;
					float whole = Mathf.Floor(v);
					if (oneDecimal > whole){
						return oneDecimal.ToString("F1")+labels[n];
					}else{
						return v.ToString("#")+labels[n];
					}
				}else{
					return v.ToString("#")+labels[n];
				}
			}
		}
		
		return valf.ToString("#");
	}

	/// <summary>
	/// Groups the digits first, then left-pads the grouped text with '0' up to zeros characters.
	/// Under a comma-grouping culture, 1234 with 7 gives "001,234".
	/// </summary>
	public static string padLeft(int val, int zeros){
		return String.Format("{0:n0}",val).PadLeft(zeros,'0');
	}

	public static string commaSep(this int val){
		return String.Format("{0:n0}",val);
	}
	/// <summary>
	/// Places 0 and 1 use fixed format strings, and any other count builds "{0:nN}" at run time.
	/// </summary>
	public static string commaSep(float val, int places = 0) {
		switch (places){
		case 0:
			return String.Format("{0:n0}",val);
		case 1:
			return String.Format("{0:n1}",val);
		default:
			return String.Format("{0:n"+places+"}",val);
		}
	}
	
	public static string commaSep(Vector2 vec, int places){
		switch(places){
			case 0:
		    	return String.Format("[{0:n0},{1:n0}]",vec.x,vec.y);
			case 1:
		    	return String.Format("[{0:n1},{1:n1}]",vec.x,vec.y);
			default:
		    	return String.Format("[{0:n"+places+"},{1:n"+places+"}]",vec.x,vec.y);
		}
	}	

	public static string commaSep(Vector3 vec, int places){
		switch(places){
			case 0:
		    	return String.Format("[{0:n0},{1:n0},{2:n0}]",vec.x,vec.y,vec.z);
			case 1:
		    	return String.Format("[{0:n1},{1:n1},{2:n1}]",vec.x,vec.y,vec.z);
			default:
		    	return String.Format("[{0:n"+places+"},{1:n"+places+"},{2:n"+places+"}]",vec.x,vec.y,vec.z);
		}
	}	

	public static string asTime(float time, bool forceMins=false, bool verbose=false, int secondsPlaces=0){
		float seconds = time;
		// Splits the seconds into days, hours and minutes by flooring, leaving the fractional
		// remainder in seconds. For example, 3725 gives 0 days, 1 hour, 2 minutes and 5 seconds.
		int days = Mathf.FloorToInt(seconds / (3600*24));
		seconds -= days*(3600*24);
		int hours    = Mathf.FloorToInt(seconds / 3600.0f);
		seconds -= hours*3600.0f;
		int minutes  = Mathf.FloorToInt(seconds / 60.0f);
		seconds -= minutes*60;
  
		string secondsFormat;
		if (secondsPlaces>0){
			secondsFormat = "{0:n"+secondsPlaces+"}";
		}else{
			secondsFormat = "{0:n0}";
		}
		StringBuilder sb = stringBuilder;
		// Empties the shared builder, because earlier calls leave their text in it.
		sb.Remove(0,sb.Length);
		bool hadContent=false;
		// Verbose mode lists only the nonzero parts, adding a plural s, so 3725 gives "1 hour, 2
		// minutes, 5 seconds". hadContent places each comma only between parts.
		if (verbose){
			if(days>0){
				hadContent = true;
				sb.AppendFormat("{0} day",days);
				if(days>1){
					sb.Append("s");
				}
			}

			if (hours>0){
				if(hadContent)sb.Append(", ");
				hadContent = true;
				sb.AppendFormat("{0} hour",hours);
				if(hours>1){
					sb.Append("s");
				}
			}

			if (minutes>0){
				if(hadContent)sb.Append(", ");
				hadContent = true;
				sb.AppendFormat("{0} minute",minutes);
				if(minutes>1){
					sb.Append("s");
				}
			}

			if (seconds>0){
				if(hadContent)sb.Append(", ");
				sb.AppendFormat(secondsFormat,seconds);
				sb.Append(" second");
				if(seconds>1){
					sb.Append("s");
				}
			}
		}else{
			// Clock mode starts at the largest nonzero unit and zero-pads every later unit to two
			// digits, so 3725 gives "1:02:05". forceMins adds "0:" to times that have only
			// seconds.
			if(days>0){
				sb.AppendFormat("{0}:",days);
				if (hours<10) sb.Append("0");
				sb.AppendFormat("{0}:",hours);
				if (minutes<10) sb.Append("0");
				sb.AppendFormat("{0}:",minutes);
				if (seconds<10) sb.Append("0");
				sb.AppendFormat(secondsFormat,seconds);
			}else if (hours>0){
				sb.AppendFormat("{0}:",hours);
				if (minutes<10) sb.Append("0");
				sb.AppendFormat("{0}:",minutes);
				if (seconds<10) sb.Append("0");
				sb.AppendFormat(secondsFormat,seconds);
			}else if (minutes>0){
				sb.AppendFormat("{0}:",minutes);
				if (seconds<10) sb.Append("0");
				sb.AppendFormat(secondsFormat,seconds);
			}else{
				if (forceMins){
					sb.Append("0:");
				}
				if (seconds<10) sb.Append("0");
				sb.AppendFormat(secondsFormat,seconds);
			}
		}

		return sb.ToString();
	}

	/**
	 *	Used to convert seconds into a string
	 */
	public static string asGameTime(int time) {
		// Integer division splits the seconds into minutes and a remainder, so 125 gives "2:05".
		// Times under a minute still get the "0:" prefix.
		int min = time/60;
		int sec = time - min*60;
		if (min>0){
			if(sec<10)return min.ToString()+":0"+sec.ToString();
			return min.ToString()+":"+sec.ToString();
		}
		if(sec<10)return "0:0"+sec.ToString();
		return "0:"+sec.ToString();
	}
	public static string asGameTimeAppend(int time) {
		StringBuilder sb = stringBuilder;
		sb.Remove(0, sb.Length);
		int min = time / 60;
		int sec = time - min*60;
		if (min>0){
			sb.Append(min);
			if(sec<10)sb.Append(":0");
			else sb.Append(":");
			sb.Append(sec);
		}else{
			if(sec<10)sb.Append("0:0");
			else sb.Append("0:");
			sb.Append(sec);
		}
		return sb.ToString();
	}
	public static string asGameTimeAppendFormat(int time) {
		StringBuilder sb = stringBuilder;
		sb.Remove(0, sb.Length);
		int min = time / 60;
		int sec = time - min*60;
		if (min>0){
			if(sec<10)sb.AppendFormat("{0}:0{1}", min, sec);
			else sb.AppendFormat("{0}:{1}", min, sec);
		}else{
			if(sec<10)sb.AppendFormat("0:0{0}", sec);
			else sb.AppendFormat("0:{0}", sec);
		}
		return sb.ToString();
	}
	public static string asGameTimeFormat(int time) {
		int min = time / 60;
		int sec = time - min*60;
		if (min>0){
			if(sec<10)return string.Format("{0}:0{1}", min, sec);
			else return string.Format("{0}:{1}", min, sec);
		}else{
			if(sec<10)return string.Format("0:0{0}", sec);
			else return string.Format("0:{0}", sec);
		}
	}

	/// <summary>
	/// Entry i holds the m:ss text for i seconds, from 0 through 120.
	/// </summary>
	private static string[] timeLUT = new[] {"0:00","0:01","0:02","0:03","0:04","0:05","0:06","0:07","0:08","0:09","0:10","0:11","0:12","0:13","0:14","0:15","0:16","0:17","0:18","0:19","0:20","0:21","0:22","0:23","0:24","0:25","0:26","0:27","0:28","0:29","0:30","0:31","0:32","0:33","0:34","0:35","0:36","0:37","0:38","0:39","0:40","0:41","0:42","0:43","0:44","0:45","0:46","0:47","0:48","0:49","0:50","0:51","0:52","0:53","0:54","0:55","0:56","0:57","0:58","0:59","1:00","1:01","1:02","1:03","1:04","1:05","1:06","1:07","1:08","1:09","1:10","1:11","1:12","1:13","1:14","1:15","1:16","1:17","1:18","1:19","1:20","1:21","1:22","1:23","1:24","1:25","1:26","1:27","1:28","1:29","1:30","1:31","1:32","1:33","1:34","1:35","1:36","1:37","1:38","1:39","1:40","1:41","1:42","1:43","1:44","1:45","1:46","1:47","1:48","1:49","1:50","1:51","1:52","1:53","1:54","1:55","1:56","1:57","1:58","1:59","2:00"};

	public static string asGameTimeLookup(int time) {
		// Times above 120 seconds are formatted rather than looked up.
		if (time>120){
			return asGameTime(time);
		}
		return timeLUT[time];
	}
}
