using UnityEngine;

//Layers used for the raycast, not for the physics collision
public class Layers {
	public enum Preset {
		Default = 0,
		TransparentFX = 1,
		IgnoreRaycast = 2,
		Water = 4,
		UI = 5,
		Player = 8,
		Boundary = 9
	}

	/// <summary>
	/// int.MaxValue sets every bit except the sign bit, so layer 31 is not included.
	/// </summary>
	public static int All {
		get { return int.MaxValue; }
	}

	public static int MaskIn(Preset id){
		return 1 << (int)id;
	}

	public static int MaskAdd(int mask, Preset id){
		// Shift binds tighter than |, so this adds the layer's bit to mask.
		return mask | 1 << (int)id;
	}

	public static int MaskOut(int mask, Preset id){
		return mask & ~MaskIn(id);
	}
}
