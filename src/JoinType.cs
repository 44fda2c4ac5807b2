/// <summary>
/// The four seats are 3..6 (seat position + 3: SOUTH 0, EAST 1, NORTH 2, WEST 3); 7 is not a seat.
/// </summary>
public enum JoinType
{
    SOUTH = 3,
    EAST = 4,
    NORTH = 5,
    WEST = 6,
    NONE = 7
}
