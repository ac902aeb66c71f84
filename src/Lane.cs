/*
 * The nine lanes that the overlay draws: seven keys and the two scratch directions. The names are
 * also the names of the input state objects.
 */
public enum Lane
{
    KEY1,
    KEY2,
    KEY3,
    KEY4,
    KEY5,
    KEY6,
    KEY7,
    SCRATCH1,
    SCRATCH2,
}
