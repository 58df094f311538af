/*
 * Names Unity physics layer indices and builds bit masks from them, with layer n as bit 1 << n.
 */
using UnityEngine;

public class LayerModel
{
    public enum Presets
    {
        Default = 0,
        TransparentFX = 1,
        IgnoreRaycast = 2,

        Water = 4,
        UI = 5,

        Player = 8,
        Boundary = 9,
        Sky = 10,
        SkyGlare = 11,
        ThrowPlayers = 12,
        Obstacle = 13,
    }

    /// <summary>
    /// Bits 0 through 27 set.
    /// </summary>
    public static int All { get { return (1 << 28) - 1; } }

    // Mask In (Only This)
    public static int MaskIn(Presets id) { return 1 << ((int)id); }

    // Mask Out
    public static int MaskOut(int mask, Presets id) { return mask & ~(1 << ((int)id)); }
    /// <summary>
    /// Each overload clears the listed layers' bits and keeps all others: MaskOut(All, Player,
    /// Boundary) clears bits 8 and 9 (values 256 and 512).
    /// </summary>
    public static int MaskOut(int mask, Presets id1, Presets id2) { return mask & ~((1 << ((int)id1)) | (1 << ((int)id2))); }
    public static int MaskOut(int mask, Presets id1, Presets id2, Presets id3) { return mask & ~((1 << ((int)id1)) | (1 << ((int)id2)) | (1 << ((int)id3))); }
    public static int MaskOut(int mask, Presets id1, Presets id2, Presets id3, Presets id4) { return mask & ~((1 << ((int)id1)) | (1 << ((int)id2)) | (1 << ((int)id3)) | (1 << ((int)id4))); }
}
