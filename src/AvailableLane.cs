/*
 * Lists every Lane value once at startup and tells the two scratch lanes apart from the key lanes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AvailableLane
{
    /// <summary>
    /// Holds every member of the Lane enum, and KeyInputScript checks each one of them every frame.
    /// </summary>
    public static readonly List<Lane> LANES = Enum.GetValues(typeof(Lane)).Cast<Lane>().ToList();

    public static bool IsScratch(Lane lane)
    {
        return lane == Lane.SCRATCH1 || lane == Lane.SCRATCH2;
    }
}
