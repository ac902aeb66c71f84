/*
 * One recorded frame of input: its time in seconds from the start and the lanes held in it.
 */
using System.Collections.Generic;

public class InputHistory
{
    public float time { get; set; }
    public List<Lane> lanes { get; set; }
}
